/*
 * A user control that shows one image with an editable name, a rotate button and a delete button,
 * working on the image object in its DataContext. The Enabled dependency property goes through a
 * static callback to the instance, which switches the rotate button and the header highlight. Name
 * edits mark the data as changed when Return is pressed, or when the text differs from InitName.
 * Disable clears that flag. Delete hands the data and Index to OnDeleteItem subscribers, and
 * ResizeImageData replaces RawData with a capture of the image container.
 */
namespace DORRIFEN.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using Jalvetia.Econ.Core.Logic;
    using DORRIFEN.Logic;

    /// <summary>
    /// Interaction logic for PhotoItemControl.xaml.
    /// </summary>
    public partial class PhotoItemControl : UserControl
    {
        public event DeleteEvent OnDeleteItem;

        public bool Enabled
        {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        /// <summary>
        /// WPF calls IsEnabledItemChanged whenever the Enabled value changes; the static method
        /// forwards to the instance that changed.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register(
            nameof(Enabled),
            typeof(bool),
            typeof(PhotoItemControl),
            new PropertyMetadata(new PropertyChangedCallback(IsEnabledItemChanged)));

        /// <summary>
        /// Holds the last committed name, so DoChange sets HasChanged only when the text really
        /// differs from it.
        /// </summary>
        public string InitName { get; set; }

        public int Index { get; set; }

        public PhotoItemControl()
        {
            this.InitializeComponent();

            // Typed image names are capped at 32 characters.
            this.ImageNameBox.MaxLength = 32;
        }

        /// <summary>
        /// Disables the control and resets the change flag of its image.
        /// </summary>
        public void Disable()
        {
            this.Enabled = false;

            if (this.DataContext is ImageData data)
            {
                data.HasChanged = false;
            }
        }

        public void ResizeImageData()
        {
            // RawData is overwritten with a capture of what ImageContainer currently renders, not
            // with the source bytes.
            if (this.DataContext is ImageData)
            {
                (this.DataContext as ImageData).RawData = DORRIFEN.Logic.ImageConverter.Screenshot(this.ImageContainer);
            }
        }

        /// <summary>
        /// Enable / disable controll
        /// </summary>
        private static void IsEnabledItemChanged(DependencyObject aSender, DependencyPropertyChangedEventArgs aArgs)
        {
            if (aSender is PhotoItemControl control)
            {
                control.IsEnabledItemChanged(aArgs);
            }
        }

        private void IsEnabledItemChanged(DependencyPropertyChangedEventArgs aArgs)
        {
            // Values that are not bool are ignored; true enables rotation and highlights the
            // header, false disables rotation and removes the header border.
            if (aArgs.NewValue != null && aArgs.NewValue is bool value)
            {
                this.btnRotate.IsEnabled = value;

                this.FocusControl(value);
            }
        }

        private void FocusControl(bool aFocus)
        {
            if (aFocus)
            {
                // FindResource throws if ActiveHeadingColor cannot be found in the resource scope.
                this.Header.BorderBrush = (System.Windows.Media.Brush)this.FindResource("ActiveHeadingColor");
            }
            else
            {
                this.Header.BorderBrush = null;
            }
        }

        private void DoRotate(object sender, RoutedEventArgs e)
        {
            if ((this.DataContext as EconImageData).ImageItem == null) return;
            // Each click turns the current ImageItem by 90 degrees, so four clicks restore the
            // first orientation.
            BitmapImage bitmapsource = DORRIFEN.Logic.ImageConverter.Rotate(System.Windows.Media.Imaging.Rotation.Rotate90, (this.DataContext as EconImageData).ImageItem);
            try
            {
                (this.DataContext as EconImageData).ImageItem = bitmapsource;
                // The displayed source is set too, so the view matches the data.
                this.Image.Source = bitmapsource;
            }
            catch
            {
                // ignore
            }
        }

        private void DoDelete(object sender, RoutedEventArgs e)
        {
            // With no subscribers a delete click does nothing.
            if (this.OnDeleteItem != null)
            {
                this.OnDeleteItem(this.DataContext as EconImageData, this.Index);
            }
        }

        private void DoChangeText(object sender, KeyEventArgs e)
        {
            // Only Return marks the data changed, and InitName is not updated here.
            if (e.Key == Key.Return)
            {
                (this.DataContext as ImageData).HasChanged = true;
            }
        }

        private void DoChange(object sender, RoutedEventArgs e)
        {
            if (this.ImageNameBox.Text != this.InitName)
            {
                this.InitName = this.ImageNameBox.Text;
                (this.DataContext as ImageData).HasChanged = true;
            }
        }
    }

    /// <summary>
    /// Delete Event for image item
    /// </summary>
    public delegate void DeleteEvent(EconImageData aImageData, int aIndex);
}
