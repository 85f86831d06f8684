/*
 * Shows two images whose sources come from the ImageSourceUpper and ImageSourceLower dependency
 * properties. Each property's static change callback casts the sender back to
 * SimpleFunctionDisplayer and forwards to an instance method. That method copies the property
 * value into the ImageUp or ImageDown element, so a binding on either property reaches its named
 * image.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORRIFEN.Dialogs.ESM
{
    /// <summary>
    /// Interaction logic for SimpleFunctionDisplayer.xaml
    /// </summary>
    public partial class SimpleFunctionDisplayer : UserControl
    {

        /// <summary>
        /// No default value is given, so the callback runs only after a value is set or bound;
        /// until then ImageUp keeps what the XAML gives it.
        /// </summary>
        public static readonly DependencyProperty ImageSourceUpperProperty =
            DependencyProperty.Register("ImageSourceUpper", typeof(ImageSource),
            typeof(SimpleFunctionDisplayer),
                                      new UIPropertyMetadata(new PropertyChangedCallback(ImageUpChanged)));

        private static void ImageUpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mySelf = d as SimpleFunctionDisplayer;
            if (mySelf!=null)
            {
                mySelf.ImageUpChanged(e);
            }
        }

        /// <summary>
        /// Reads the property again instead of e.NewValue; both hold the same value once the
        /// callback runs.
        /// </summary>
        private void ImageUpChanged(DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ImageUp.Source = ImageSourceUpper;
        }


        /// <summary>
        /// Same pattern as the upper image, feeding ImageDown.
        /// </summary>
        public static readonly DependencyProperty ImageSourceLowerProperty =
            DependencyProperty.Register("ImageSourceLower", typeof(ImageSource),
            typeof(SimpleFunctionDisplayer),
                                      new UIPropertyMetadata(new PropertyChangedCallback(ImageLowChanged)));

        private static void ImageLowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mySelf = d as SimpleFunctionDisplayer;
            if (mySelf != null)
            {
                mySelf.ImageLowChanged(e);
            }
        }

        private void ImageLowChanged(DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ImageDown.Source = ImageSourceLower;
        }
        public ImageSource ImageSourceUpper
        {
            get { return (ImageSource)GetValue(ImageSourceUpperProperty); }
            set {   SetValue(ImageSourceUpperProperty, value); }
        }
        public ImageSource ImageSourceLower
        {
            get { return (ImageSource)GetValue(ImageSourceLowerProperty); }
            set { SetValue(ImageSourceLowerProperty, value); }
        }

        public SimpleFunctionDisplayer()
        {
            InitializeComponent();
        }

    }
}
