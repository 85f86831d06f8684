/*
 * Wraps one enumerated parameter for binding, either as an on/off button or as a selection list.
 * The Parameter setter caches the type's list of enumerator values, and both views map ActualValue
 * to a position in that list. Writing a position stores the matching value as both the actual and
 * the pending write value, saves the previous value in UndoValue and marks the parameter modified.
 */
using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Data
{
    public class EnumParameterDataContext : BaseViewModel
    {
        private EnumParameter _parameter;
        private List<uint> _enumeratorValues;
        private bool _modified;

        public EnumParameter Parameter
        {
            get { return _parameter; }
            set
            {
                _parameter = value;
                if (_parameter != null)
                {
                    // Any missing link in the type chain yields an empty list, so later IndexOf
                    // and Contains calls never see null.
                    _enumeratorValues = _parameter.EnumParamTypeRef?.EnumDispTypeRef?.EnumeratorValues ?? new List<uint>();
                }
                else
                {
                    _enumeratorValues = new List<uint>();
                }
                OnAllPropertiesChanged();
            }
        }

        public uint UndoValue { get; set; }

        public bool Modified
        {
            get { return _modified; }
            set
            {
                _modified = value;
                OnPropertyChanged("Modified");
            }
        }

        public string HelpText { get; set; }

        public bool IsOnButtonActive
        {
            get
            {
                int index = 0;
                if (Parameter != null)
                {
                    index = _enumeratorValues.IndexOf(Parameter.ActualValue);
                }
                // The first enumerator counts as off. IndexOf gives 0 for it and -1 for a value
                // not in the list, and both read as false; any later position reads as true.
                return index > 0;
            }
            set
            {
                // True maps to the second enumerator and false to the first, so the list needs at
                // least two entries and Parameter must be set. Nothing is written when the value
                // already matches.
                int index = value ? 1 : 0;
                if (Parameter.ActualValue != _enumeratorValues[index])
                {
                    UndoValue = Parameter.ActualValue;
                    Parameter.ActualValue = _enumeratorValues[index];
                    Parameter.PendingWriteValue = _enumeratorValues[index];
                    Parameter.WasModified = true;
                }
                OnAllPropertiesChanged();
            }
        }

        public int SelectedIndex
        {
            get
            {
                if (Parameter != null && _enumeratorValues.Contains(Parameter.ActualValue))
                {
                    return _enumeratorValues.IndexOf(Parameter.ActualValue);
                }
                // A missing parameter, or a value outside the list, shows the first entry.
                return 0;
            }
            set
            {
                if (Parameter != null)
                {
                    // Unlike the button setter, this one writes and records UndoValue on every
                    // assignment, and value must be a valid index into the list.
                    UndoValue = Parameter.ActualValue;
                    Parameter.ActualValue = _enumeratorValues[value];
                    Parameter.PendingWriteValue = _enumeratorValues[value];
                    Parameter.WasModified = true;
                    OnPropertyChanged("SelectedIndex");
                }
            }
        }

        public void Update()
        {
            OnAllPropertiesChanged();
        }
    }
}
