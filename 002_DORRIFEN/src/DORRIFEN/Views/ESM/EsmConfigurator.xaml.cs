/*
 * Scrolls a list of ESM buttons in steps of eight items so that setting CurrentPage, typically
 * through binding, brings the requested page into view. The CurrentPage change callback forwards
 * each new value to ScrollToPage, which remembers the last page so it can tell a forward move from
 * a backward one.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Jalvetia.Econ.Core.DataModel.Mio;

namespace DORRIFEN.Views.ESM
{
    public partial class EsmConfigurator
    {
        public static readonly DependencyProperty EsmModeProperty = DependencyProperty.Register(
            "EsmMode", typeof (uint), typeof (EsmConfigurator));
        private int _selectedPage;
        public uint EsmMode
        {
            get =>
                (uint)GetValue(EsmModeProperty);

            set =>                    
                SetValue(EsmModeProperty, value);
        }

        public EsmConfigurator()
        {

            InitializeComponent();
        }

        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register(
            "CurrentPage", typeof(int), typeof(EsmConfigurator), new PropertyMetadata(0, CurrentPagePropertyChangedCallback));

        private static void CurrentPagePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EsmConfigurator configurator)
            {
                configurator.ScrollToPage((int)e.NewValue);
            }
        }

        public int CurrentPage
        {
            get => (int)GetValue(CurrentPageProperty);
            set => SetValue(CurrentPageProperty, value);
        }

        /// <summary>
        /// Going forward from _selectedPage, the last item of the page is scrolled to; otherwise
        /// the first item is. Page 2 after page 0 gives 2*8+8-1 = 23, and page 1 after page 2 gives
        /// 8. If the list is null or too short nothing scrolls, but _selectedPage is still updated.
        /// </summary>
        public void ScrollToPage(int page)
        {
            var offset = 1;
            if (_selectedPage < page)
            {
                offset = 8;
            }
            var index = page * 8 + offset - 1;

            if(EsmButtonsList?.Items.Count > index)
            {
                EsmButtonsList.ScrollIntoView(EsmButtonsList?.Items[index]);
            }
            _selectedPage = page;
        }
    }
}
