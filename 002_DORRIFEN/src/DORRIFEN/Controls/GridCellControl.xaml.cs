/*
 * Keeps one cell's text, editability and selection border in step with its parameter. Setting
 * ParameterData renders the value through ValueText and decides read-only state; IsSelected only
 * recolors the border. ValueText also serves as the baseline in ValueBoxKeyDown, so a Return that
 * leaves the text equal to the current value changes nothing. A number edit goes through a
 * short-lived ParameterDataContext, and afterwards the box is rendered again from the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DORRIFEN.Controls.Interface;
using DORRIFEN.Extensions.Parameter;
using DORRIFEN.Logic;
using DORRIFEN.ViewModels.Parameter;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Controls
{
    /// <summary>
    /// One cell of the parameter table: shows the value of its parameter. Focusing it selects it;
    /// an Int32, Float32 or String value typed into it and confirmed with Return is taken into the
    /// parameter (numbers by the rules of ParameterDataContext: step, range, patch) and reported
    /// as changed. Enum values are edited in the table's detail panel; a value whose write access
    /// level is above the application's stays read-only, as its tile would be disabled.
    /// </summary>
    public partial class GridCellControl : UserControl, ITableItemControl
    {
        private BaseParameter _parameterData;
        private bool _isSelected;

        public GridCellControl(bool readOnly)
        {
            InitializeComponent();
            ReadOnly = readOnly;
        }

        public event Action<GridCellControl> OnSelect;

        public event Action<GridCellControl> OnChange;

        public bool ReadOnly { get; }

        public BaseParameter ParameterData
        {
            get { return _parameterData; }
            set
            {
                _parameterData = value;
                ValueBox.Text = ValueText(value);
                // A write level of UNKNOWN counts as writable. Otherwise the level must not exceed
                // the application's; with no ApplicationSettings the lifted comparison yields
                // false, so the cell stays read-only.
                var writeAccessLevel = value.GetWriteAccessLevel();
                var accessLevelOk = writeAccessLevel == EAccessLevel.UNKNOWN ||
                                    writeAccessLevel <= ApplicationStettingsProvider.ApplicationSettings?.AccessLevel;
                // Enum cells are always read-only here, whatever the access level.
                ValueBox.IsReadOnly = ReadOnly || value is EnumParameter || !accessLevelOk;
                ToolTip = value?.ActLangDisplayName;
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                CellBorder.BorderBrush = value ? Brushes.Blue : Brushes.Gray;
            }
        }

        private static string ValueText(BaseParameter parameter)
        {
            switch (parameter)
            {
                case EnumParameter enumParameter:
                    // The display name is looked up by the position of the actual value among the
                    // enumerators.
                    var index = enumParameter.EnumParamTypeRef.EnumDispTypeRef.FindIndexByEnumeratorValue(enumParameter.ActualValue);
                    var names = enumParameter.EnumParamTypeRef.EnumDispTypeRef.DisplayNames;
                    // With no match (index -1), a missing name list or an index past its end, the
                    // raw number is shown instead, e.g. "3".
                    return index >= 0 && names != null && index < names.Length ? names[index] : enumParameter.ActualValue.ToString(CultureInfo.CurrentCulture);
                case Int32Parameter intParameter:
                    return intParameter.ActualValue.ToString(CultureInfo.CurrentCulture);
                case Float32Parameter floatParameter:
                    return floatParameter.ActualValue.ToString(CultureInfo.CurrentCulture);
                case StringParameter stringParameter:
                    return stringParameter.ActualValue;
                default:
                    return string.Empty;
            }
        }

        private void CellGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            OnSelect?.Invoke(this);
        }

        private void ValueBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return on an editable box with text differing from the rendered value commits
            // an edit.
            if (e.Key != Key.Return || ValueBox.IsReadOnly || ValueBox.Text == ValueText(_parameterData))
            {
                return;
            }

            if (_parameterData is StringParameter stringParameter)
            {
                stringParameter.ActualValue = ValueBox.Text;
                // The pending write value mirrors the new text so the string is written as typed.
                stringParameter.PendingWriteValue = stringParameter.ActualValue;
            }
            else
            {
                var context = new ParameterDataContext { Parameter = _parameterData };
                context.StringValue = ValueBox.Text;
                // The context is only needed to apply the text, so its Parameter is cleared once
                // the value is taken.
                context.Parameter = null;
            }

            _parameterData.WasModified = true;
            // Re-rendering shows the value as stored, which can differ from the typed text after
            // the context applied its rules.
            ValueBox.Text = ValueText(_parameterData);
            OnChange?.Invoke(this);
        }
    }
}
