/*
 * Shows two images, an upper and a lower one, whose sources come from the ImageSourceUpper and
 * ImageSourceLower dependency properties. Each property's change callback forwards to an instance
 * handler that copies the property's current value onto the matching Image element, ImageUp or
 * ImageDown.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORRIFEN.Views.ESM
{
    public partial class SimpleFunctionDisplayer
    {
        public static readonly DependencyProperty ImageSourceUpperProperty = DependencyProperty.Register(
            "ImageSourceUpper", typeof(ImageSource), typeof(SimpleFunctionDisplayer), new UIPropertyMetadata(ImageUpChanged));

        /// <summary>
        /// WPF calls this only when the value actually changes, so leaving the default null in
        /// place never touches ImageUp, while setting null after an image clears it.
        /// </summary>
        private static void ImageUpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SimpleFunctionDisplayer displayer)
            {
                displayer.ImageUpChanged(e);
            }
        }

        private void ImageUpChanged(DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var newValue = dependencyPropertyChangedEventArgs.NewValue;
            // Reading the property here already returns the new value because the callback runs
            // after it is stored.
            ImageUp.Source = ImageSourceUpper;
        }

        public ImageSource ImageSourceUpper
        {
            get => (ImageSource)GetValue(ImageSourceUpperProperty);

            set => SetValue(ImageSourceUpperProperty, value);
        }

        public static readonly DependencyProperty ImageSourceLowerProperty = DependencyProperty.Register(
            "ImageSourceLower", typeof(ImageSource), typeof(SimpleFunctionDisplayer), new UIPropertyMetadata(ImageLowChanged));

        private static void ImageLowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SimpleFunctionDisplayer displayer)
            {
                displayer.ImageLowChanged(e);
            }
        }

        /// <summary>
        /// Same pattern as the upper image, writing to ImageDown.
        /// </summary>
        private void ImageLowChanged(DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var newValue = dependencyPropertyChangedEventArgs.NewValue;
            ImageDown.Source = ImageSourceLower;
        }

        public ImageSource ImageSourceLower
        {
            get =>(ImageSource)GetValue(ImageSourceLowerProperty); 
            set => SetValue(ImageSourceLowerProperty, value);
        }



        public SimpleFunctionDisplayer()
        {
            InitializeComponent();
        }
    }
}
