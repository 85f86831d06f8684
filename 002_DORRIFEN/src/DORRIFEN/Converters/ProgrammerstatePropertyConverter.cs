/*
 * Turns the TriggeredState of a bound StateInfo into localized status text. Six states map to
 * their own resource strings, and NotReady shares the Offline text used when the value is null or
 * not a StateInfo. Any other state is returned as the State value itself, so it shows
 * untranslated. ConvertBack throws, so the binding must be one-way.
 */
using System;
using System.Windows.Data;
using Core.Logic.ProgrammerAccess;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Resource.Localization;

namespace DORRIFEN.Converters
{
    public class ProgrammerstatePropertyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var val = value as StateInfo;
                if (val != null)
                {
                    if (val.TriggeredState == State.NotReady)
                    {
                        return AppResources.Txt_PrgState_Offline;
                    }

                    if (val.TriggeredState == State.Normal)
                    {
                        return AppResources.Txt_PrgState_Ready;
                    }

                    if (val.TriggeredState == State.WaitForPowerCycle)
                    {
                        return AppResources.Txt_PrgState_PowerCycle;
                    }

                    if (val.TriggeredState == State.ReadyForSwUpdate)
                    {
                        return AppResources.Txt_PrgState_Programming;
                    }

                    if (val.TriggeredState == State.DriveInhibited)
                    {
                        return AppResources.Txt_PrgState_DriveInhibit;
                    }

                    if (val.TriggeredState == State.OutputInhibited)
                    {
                        return AppResources.Txt_PrgState_OutputInhibit;
                    }

                    // No string conversion happens here; the binding target decides how the raw
                    // enum value is displayed.
                    return val.TriggeredState;
                }
            }

            return AppResources.Txt_PrgState_Offline;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
