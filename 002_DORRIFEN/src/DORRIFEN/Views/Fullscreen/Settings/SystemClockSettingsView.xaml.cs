/*
 * Code-behind for a clock settings view. It sets the date picker's language and first day of week
 * from the Windows user locale, and rewrites the picked date as a short date in that locale. It
 * limits the hour and minute boxes to digits that form a value in range, and the Up and Down keys
 * step the value round that range. The view model is read by casting DataContext, so DataContext
 * must be a SystemClockSettingsViewModel before any handler that uses it runs.
 */
namespace DORRIFEN.Views.Fullscreen.Settings
{
	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics.CodeAnalysis;
	using System.Resources;
	using System.Runtime.CompilerServices;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Markup;
	using DORRIFEN.DataTypes.Interfaces.Composite;
	using DORRIFEN.Utilities;
	using DORRIFEN.ViewModels.Fullscreen.Settings;

	/// <summary>
	/// Code behind logic for SystemClockSettingsView.xaml
	/// </summary>
	public partial class SystemClockSettingsView : UserControl, ICompositeView
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SystemClockSettingsView"/> class.
		/// </summary>
		public SystemClockSettingsView()
		{
			InitializeComponent();

			// These calls come after InitializeComponent because ManualDatePicker only exists once
			// the XAML is loaded.
			SetDatePickerLanguageFromWindowsLocale();
			SetDatePickerFirstDayOfWeekFromWindowsLocale();

			Loaded += (_, _) => UpdateDatePickerText();
			// Stops the view model's chair clock reading once the dialog is closed.
			Unloaded += (_, _) => ViewModel.UnloadedDelegateCommand.Execute(null);
		}

		private SystemClockSettingsViewModel ViewModel => (SystemClockSettingsViewModel)DataContext;

		private void ManualDatePickerSelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			UpdateDatePickerText();
		}

		private void UpdateDatePickerText()
		{
			// Queued at Background priority, so the text is written after higher-priority
			// dispatcher work such as layout and input has run.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				if (ManualDatePicker.SelectedDate.HasValue)
				{
					var dtfInfo = WindowsLocaleHelper.GetWindowsUserDateTimeFormat();
					var dateText = ManualDatePicker.SelectedDate.Value.ToString("d", dtfInfo);
					ManualDatePicker.Text = dateText;
					// The template's inner text box is also given the text, because it holds the
					// text shown on screen; if the part is not found, only the picker's Text is
					// set.
					if (ManualDatePicker.Template.FindName("PART_TextBox", ManualDatePicker) is DatePickerTextBox datePickerTextBox)
					{
						datePickerTextBox.Text = dateText;
					}
				}
				else
				{
					ManualDatePicker.Text = string.Empty;
				}
			}), System.Windows.Threading.DispatcherPriority.Background);
		}

		private void SetDatePickerLanguageFromWindowsLocale()
		{
			var culture = WindowsLocaleHelper.GetWindowsUserCulture();
			ManualDatePicker.Language = XmlLanguage.GetLanguage(culture.IetfLanguageTag);
		}

		private void SetDatePickerFirstDayOfWeekFromWindowsLocale()
		{
			ManualDatePicker.FirstDayOfWeek = WindowsLocaleHelper.GetWindowsFirstDayOfWeek();
		}

		private void TextBoxHourPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs eventArgs)
		{
			// The hour range is 0 to 23 in 24-hour format and 1 to 12 otherwise.
			if (ViewModel.Is24HFormat)
			{
				eventArgs.Handled = !IsTextAllowed(eventArgs.Text, 0, 23, sender as TextBox);
			}
			else
			{
				eventArgs.Handled = !IsTextAllowed(eventArgs.Text, 1, 12, sender as TextBox);
			}
		}

		private void TextBoxHourPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			var tb = sender as TextBox;
			if (tb != null)
			{
				if (e.Key == Key.Up || e.Key == Key.Down)
				{
					// An empty or non-numeric box is read as 0; the preview input
					// handlers keep it to digits but do not keep it non-empty.
					int.TryParse(tb.Text, out var val);

					// Stepping wraps round the range. In 24-hour mode, Up from 23 gives 0. In
					// 12-hour mode, Down from 1 gives 12. For example, 07 with Up becomes 08.
					if (e.Key == Key.Up)
					{
						val++;
						if (ViewModel.Is24HFormat)
						{
							if (val > 23)
							{
								val = 0;
							}
						}
						else
						{
							if (val > 12)
							{
								val = 1;
							}
						}
					}
					else
					{
						val--;
						if (ViewModel.Is24HFormat)
						{
							if (val < 0)
							{
								val = 23;
							}
						}
						else
						{
							if (val < 1)
							{
								val = 12;
							}
						}
					}

					// D2 pads to two digits, so 5 becomes "05". Text set here does not go through
					// the preview text-input filter.
					tb.Text = val.ToString("D2");
				}
			}
		}

		private void TextBoxMinutePreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
		{
			e.Handled = !IsTextAllowed(e.Text, 0, 59, sender as TextBox);
		}

		private void TextBoxMinutePreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			var tb = sender as TextBox;
			if (tb != null)
			{
				if (e.Key == Key.Up || e.Key == Key.Down)
				{
					int.TryParse(tb.Text, out var val);

					if (e.Key == Key.Up)
					{
						val++;
						if (val > 59)
						{
							val = 0;
						}
					}
					else
					{
						val--;
						if (val < 0)
						{
							val = 59;
						}
					}

					tb.Text = val.ToString("D2");
				}
			}
		}

		/// <summary>
		/// Checks the text the box would hold after the input. Any selected text is removed and the
		/// new text is appended, and the result must have at most two characters and a value within
		/// min to max. For example, with "2" in the box and a max of 23, typing "5" gives 25, which
		/// is refused.
		/// </summary>
		private static bool IsTextAllowed(string text, int min, int max, TextBox textBox)
		{
			var nonNumberEntryRegex = new Regex("[^0-9]");
			var isAllowed = !nonNumberEntryRegex.IsMatch(text);
			if (isAllowed)
			{
				var resTxt = textBox.Text;
				if (!string.IsNullOrEmpty(textBox.SelectedText))
				{
					resTxt = resTxt.Replace(textBox.SelectedText, string.Empty);
				}

				// Input that would make the text longer than two characters is refused, even if
				// its value is in range.
				if (text.Length + resTxt.Length > 2)
				{
					isAllowed = false;
				}

				var value = int.Parse(resTxt + text);
				if (value < min || value > max)
				{
					isAllowed = false;
				}
			}

			return isAllowed;
		}
	}
}
