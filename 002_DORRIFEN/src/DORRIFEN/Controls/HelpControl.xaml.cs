/*
 * A user control with a single string dependency property, HelpText. The registered change
 * callback has an empty body, so setting the value only stores it.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRIFEN.Controls
{
    public partial class HelpControl : UserControl
    {
        /// <summary>
        /// The property is registered under the name HelpText, and bindings and styles use that
        /// name. The field name does not affect it.
        /// </summary>
        public static readonly DependencyProperty XpaFileNameProperty = DependencyProperty.Register
            (nameof(HelpText), typeof(string), typeof(HelpControl), new PropertyMetadata(HelpTextChanged));

        public string HelpText
        {
            get => (string)GetValue(XpaFileNameProperty);
            set => SetValue(XpaFileNameProperty, value);
        }

        public HelpControl()
        {
            InitializeComponent();
        }

        private static void HelpTextChanged(DependencyObject aSender, DependencyPropertyChangedEventArgs aArgs)
        { }
    }
}
