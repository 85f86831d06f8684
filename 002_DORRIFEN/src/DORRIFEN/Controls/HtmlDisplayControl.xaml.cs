/*
 * Shows an HTML string in a WebView2 control after HtmlStyle wraps it with the control's current
 * background and foreground colours. Each HtmlText change awaits one shared
 * CoreWebView2Environment, which is created on first use in the application's local app data
 * folder. It then makes sure the browser core is initialised and navigates to the formatted
 * markup.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Web.WebView2.Core;

namespace DORRIFEN.Controls
{
    public partial class HtmlDisplayControl : System.Windows.Controls.UserControl
    {
        private CoreWebView2Environment _webView2Environment;

        /// <summary>
        /// The pending creation task is stored so that HtmlText changes arriving before creation
        /// finishes all await the same environment instead of starting a second one.
        /// </summary>
        private Task<CoreWebView2Environment> _webView2EnvironmentTask;

        public static readonly DependencyProperty HtmlTextProperty = DependencyProperty.Register("HtmlText", typeof(string), typeof(HtmlDisplayControl), new PropertyMetadata(new PropertyChangedCallback(HtmlTextChanged)));

        public HtmlDisplayControl()
        {
            InitializeComponent();
        }

        public string HtmlText
        {
            get
            {
                return (string)GetValue(HtmlTextProperty);
            }
            set
            {
                SetValue(HtmlTextProperty, value);
            }
        }

        /// <summary>
        /// PropertyMetadata needs a static callback, so this one passes the change on to the
        /// instance overload.
        /// </summary>
        private static void HtmlTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is HtmlDisplayControl htmlDisplayControl)
            {
                htmlDisplayControl.HtmlTextChanged(args);
            }
        }

        /// <summary>
        /// Declared async void because it is started from a property-changed callback. A null value
        /// skips navigation, so clearing HtmlText leaves the previous page on screen.
        /// </summary>
        private async void HtmlTextChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue != null)
            {
                if (_webView2Environment == null)
                {
                    // A WebView instance can only be associated with a single Microsoft.Web.WebView2.Core.CoreWebView2Environment instance
                    // for its lifetime. Associating more than one Microsoft.Web.WebView2.Core.CoreWebView2Environment instances to the
                    // same web view will result in an exception.
                    if (_webView2EnvironmentTask == null)
                    {
                        _webView2EnvironmentTask = CoreWebView2Environment.CreateAsync(null /* use the installed WebView2 runtime (Evergreen WebView2) */,
                                                                                       EconEnvironment.EconLocalAppDataPath);
                    }
                    _webView2Environment = await _webView2EnvironmentTask;
                }

                if (WebView2 != null)
                {
                    // The core must be initialised before NavigateToString can be called.
                    // Background and Foreground are read only at navigation time, so a later
                    // colour change shows only after the next HtmlText change.
                    await WebView2.EnsureCoreWebView2Async(_webView2Environment);

                    WebView2.NavigateToString(Logic.HtmlStyle.GetFormatedHTMLText((string)args.NewValue,
                                                                                  Background.ToString(), Foreground.ToString()));
                }
            }
        }
    }
}
