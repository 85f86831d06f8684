/*
 * Integer up/down spinner: the up and down buttons move NumericValue by NumericValueStep and clamp
 * the result to MaxNumericValue or MinNumericValue. All values are dependency properties so that
 * XAML and callers can bind to them, and NumericUnit has no logic in this class. The registrations
 * supply no metadata, so every integer property starts at 0, and a step has to be set before the
 * buttons change anything.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRIFEN.Controls
{
    public partial class NumericSpinnerControl : UserControl
    {
        /// <summary>
        /// No metadata or coercion callback is registered, so setting NumericValue directly is not
        /// clamped; only the button handler keeps the value in range.
        /// </summary>
        public static readonly DependencyProperty NumericValueProperty = DependencyProperty.Register("NumericValue", typeof(int), typeof(NumericSpinnerControl));
        public static readonly DependencyProperty NumericValueStepProperty = DependencyProperty.Register("NumericValueStep", typeof(int), typeof(NumericSpinnerControl));
        public static readonly DependencyProperty MinNumericValueProperty = DependencyProperty.Register("MinNumericValue", typeof(int), typeof(NumericSpinnerControl));
        public static readonly DependencyProperty MaxNumericValueProperty = DependencyProperty.Register("MaxNumericValue", typeof(int), typeof(NumericSpinnerControl));

        public static readonly DependencyProperty NumericUnitProperty = DependencyProperty.Register("NumericUnit", typeof(string), typeof(NumericSpinnerControl));

        public NumericSpinnerControl()
        {
            InitializeComponent();
        }

        public int NumericValue
        {
            get
            { return (int)GetValue(NumericValueProperty); }
            set
            { SetValue(NumericValueProperty, value); }
        }

        public int NumericValueStep
        {
            get
            { return (int)GetValue(NumericValueStepProperty); }
            set
            { SetValue(NumericValueStepProperty, value); }
        }

        public int MinNumericValue
        {
            get
            { return (int)GetValue(MinNumericValueProperty); }
            set
            { SetValue(MinNumericValueProperty, value); }
        }

        public int MaxNumericValue
        {
            get
            { return (int)GetValue(MaxNumericValueProperty); }
            set
            { SetValue(MaxNumericValueProperty, value); }
        }

        public string NumericUnit
        {
            get
            { return (string)GetValue(NumericUnitProperty); }
            set
            { SetValue(NumericUnitProperty, value); }
        }

        private void SpinButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                if (button == SpinButtonUp)
                {
                    // The clamp runs after the step, so with a value of 8, a step of 5 and a
                    // maximum of 10, the value becomes 13 and then 10, and bindings see both
                    // assignments.
                    NumericValue += NumericValueStep;

                    if (NumericValue > MaxNumericValue)
                    {
                        NumericValue = MaxNumericValue;
                    }
                }
                else if (button == SpinButtonDown)
                {
                    // This mirrors the up case: a value of 2, a step of 5 and a minimum of 0 give
                    // -3 and then 0. Only the bound in the direction of the move is checked.
                    NumericValue -= NumericValueStep;

                    if (NumericValue < MinNumericValue)
                    {
                        NumericValue = MinNumericValue;
                    }
                }
            }
        }
    }
}
