/*
 * Base class for parameter tiles that links a Selected flag to a ContentBorderThickness dependency
 * property, which templates can bind to. Changing Selected sets the thickness to 2 on all sides
 * when cleared and 4 when set. The thickness change callback does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRIFEN.Controls {
    /// <summary>
    ///     Base control for parameter tiles
    /// </summary>
    public class TileViewBase : UserControl {

        private const double tileWidthNormalThickness = 2;
        private const double tileWidthSelectedThickness = 4;

        public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register(
            "Selected", typeof(bool), typeof(TileViewBase),new PropertyMetadata(false, PropertySelectedCallback));
        
        /// <summary>
        /// The default of 2 on every side matches the normal thickness, so a tile looks unselected
        /// before Selected ever changes; this matters because Selected starts false and the
        /// callback fires only on change.
        /// </summary>
        public static readonly DependencyProperty ContentBorderThicknessProperty = DependencyProperty.Register(
            "ContentBorderThickness", typeof(Thickness), typeof(TileViewBase), new PropertyMetadata(new Thickness(2,2,2,2), ContentBorderThicknessChanged));
        

        public TileViewBase() { }

        

        public Thickness ContentBorderThickness {
            get => (Thickness)GetValue(ContentBorderThicknessProperty);
            set => SetValue(ContentBorderThicknessProperty, value);
        }
        public bool Selected {
            get => (bool)GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }

        private static void PropertySelectedCallback(DependencyObject caller, DependencyPropertyChangedEventArgs e) {
            if (!(caller is TileViewBase tileViewBase))
                return;

            // A thickness set directly by a caller is overwritten the next time Selected changes.
            if (tileViewBase.Selected == false)
                tileViewBase.ContentBorderThickness = new Thickness(tileWidthNormalThickness,
                    tileWidthNormalThickness, tileWidthNormalThickness, tileWidthNormalThickness);
            else if (tileViewBase.Selected)
                tileViewBase.ContentBorderThickness = new Thickness(tileWidthSelectedThickness,
                    tileWidthSelectedThickness, tileWidthSelectedThickness, tileWidthSelectedThickness);
        }


        public static void ContentBorderThicknessChanged(DependencyObject caller, DependencyPropertyChangedEventArgs e) {}
    }
}
