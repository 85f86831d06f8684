/*
 * A code-behind that forwards UI events to outside subscribers through two events, so the error
 * list does no work of its own.
 */
using System;
using System.Windows;

namespace DORRIFEN.Controls
{
    public partial class ErrorListControl
    {
        public event EventHandler OnRefreshActivError;

        public event EventHandler OnRowSelect;

        public ErrorListControl()
        {
            InitializeComponent();
        }

        private void DoRefresh(object sender, RoutedEventArgs e)
        {
            OnRefreshActivError?.Invoke(sender, e);
        }

        /// <summary>
        /// This raises the same refresh event as DoRefresh, so subscribers cannot tell the two
        /// triggers apart except by sender.
        /// </summary>
        private void ShowActiveError(object sender, RoutedEventArgs e)
        {
            OnRefreshActivError?.Invoke(sender, e);
        }

        private void DoSelect(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OnRowSelect?.Invoke(sender, e);
        }
    }
}
