/*
 * Dialog for entering a clock time, with hour and minute text boxes that accept only digits within
 * range and step with the Up and Down keys. The constructor creates a SystemClockDialogPresenter,
 * binds to its data context, and relays the presenter's OnClockSetting event to this window's own
 * event. The window then closes. The hour limits depend on the data context's Is24hFormat: 0–23
 * when it is true, 1–12 otherwise. Typed characters go through IsTextAllowed, which checks the
 * text as it would read after the keystroke.
 */
namespace DORRIFEN.Dialogs
{
    using DORRIFEN.Logic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Text.RegularExpressions;
    using DORRIFEN.Dialogs.Input;

    using DORRIFEN.Data;

    /// <summary>
    /// The SystemClockSetting dialog.
    /// </summary>
    public partial class SystemClockSettingDialog : BaseDialogWindow
    {
        public event ClockSettingEvent OnClockSetting;

        public SystemClockSettingDialog()
        {
            this.InitializeComponent();
            var aPresenter = new SystemClockDialogPresenter();
            aPresenter.OnClockSetting += InvokeClockSettingEvent;
            this.DataContext = aPresenter.GetDataContext;
        }

        /// <summary>
        /// Passes the chosen command to any subscribers, then closes the dialog whether or not
        /// anyone is subscribed.
        /// </summary>
        private void InvokeClockSettingEvent(ClockSettingControlCommandTyps aSettingTyp)
        {
            if (OnClockSetting != null)
            {
                OnClockSetting.Invoke(aSettingTyp);
            }
            this.Close();
        }

        private void TextBoxHour_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only a value of exactly true selects the 0–23 range; anything else selects 1–12.
            if ((DataContext as ClockSettingDataContext).Is24hFormat == true)
            {
                e.Handled = !IsTextAllowed(e.Text, 0, 23, sender as TextBox);
            }
            else
            {
                e.Handled = !IsTextAllowed(e.Text, 1, 12, sender as TextBox);
            }
        }

        private void TextBoxHour_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // The arrow keys do nothing if the box is empty or not numeric.
                int myVal;
                if (!int.TryParse((sender as TextBox).Text, out myVal))
                {
                    return;
                }
                // Stepping wraps around. Up from 23 gives 0 in 24-hour mode, and Up from 12 gives
                // 1 in 12-hour mode. The result is written back padded to two digits, so Down from
                // 10 shows "09".
                if (e.Key == Key.Up)
                {
                    myVal++;

                    if ((DataContext as ClockSettingDataContext).Is24hFormat == true)
                    {
                        if (myVal > 23)
                        {
                            myVal = 0;
                        }
                    }
                    else
                    {
                        if (myVal > 12)
                        {
                            myVal = 1;
                        }
                    }

                }
                else
                {
                    // Down from 0 wraps to 23 in 24-hour mode, and Down from 1 wraps to 12 in
                    // 12-hour mode.
                    myVal--;
                    if ((DataContext as ClockSettingDataContext).Is24hFormat == true)
                    {
                        if (myVal < 0)
                        {
                            myVal = 23;
                        }
                    }
                    else 
                    {
                        if (myVal < 1)
                        {
                            myVal = 12;
                        }
                    }
                }
                (sender as TextBox).Text = myVal.ToString("D2");
            }
        }

        private void TextBoxMinute_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Minutes use the same check with a fixed range of 0–59.
            e.Handled = !IsTextAllowed(e.Text, 0, 59, sender as TextBox);
        }

        private void TextBoxMinute_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                int myVal;
                if (!int.TryParse((sender as TextBox).Text, out myVal))
                {
                    return;
                }
                if (e.Key == Key.Up)
                {
                    myVal++;

                    // Minutes wrap both ways: Up from 59 gives "00" and Down from 00 gives "59".
                    if (myVal > 59)
                    {
                        myVal = 0;
                    }
                }
                else
                {
                    myVal--;
                    if (myVal < 0)
                    {
                        myVal = 59;
                    }
                }
                (sender as TextBox).Text = myVal.ToString("D2");
            }
        }

        /// <summary>
        /// Returns true when the typed text is all digits and, appended to the end of the current
        /// text with any selection removed, gives at most two characters and a number within [min,
        /// max]. Example with hours in 24-hour mode: a box holding "2" accepts "3" (23) but rejects
        /// "5" (25).
        /// </summary>
        private static bool IsTextAllowed(string text, int min, int max, TextBox textBox)
        {
            var regex = new Regex("[^0-9]");
            var aValid = !regex.IsMatch(text);
            if (aValid)
            {
                string aOldText = textBox.Text;
                // Selected characters are about to be overwritten by the input, so they are left
                // out of the text being checked.
                if (!string.IsNullOrEmpty(textBox.SelectedText))
                {
                    aOldText = aOldText.Replace(textBox.SelectedText, string.Empty);
                }

                // A box that already holds two digits with nothing selected rejects any further
                // digit; for example, "12" plus "3" is three characters.
                if (text.Length+aOldText.Length > 2)
                {
                    aValid = false;
                }

                // The range test also runs after a failed length check. It can only leave aValid
                // false and never sets it back to true.
                int aVal = int.Parse(aOldText + text);
                if (aVal < min || aVal > max)
                {
                    aValid = false;
                }              
            }
            return aValid;
        }

    }
}
