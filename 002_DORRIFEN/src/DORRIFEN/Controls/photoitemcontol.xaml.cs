/*
 * Shows one photo with an editable name, a rotate button and a delete button, working on the
 * ImageData or EconImageData in its DataContext. The Enabled property drives the rotate button and
 * a highlighted header border through a change callback. Name edits set HasChanged, rotation
 * replaces the stored image item, and Disable clears HasChanged. Deletion is only reported through
 * OnDeleteItem together with the control's Index.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using DORRIFEN.Logic;
using System.Windows.Threading;
using jalvetia.x1menutree.v00;
using Jalvetia.Econ.Core.Logic;

namespace DORRIFEN.Controls
{
    public delegate void DeleteEvent(object sender, int index);
    /// <summary>
    /// Interaction logic for PhotoItemContol.xaml
    /// </summary>
    public partial class PhotoItemContol : UserControl
    {
        /// <summary>
        /// The change callback runs whenever the value of Enabled changes and updates the button
        /// and header.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled", typeof (bool), typeof (PhotoItemContol), new PropertyMetadata(IsEnabledItemChanged));

        public event DeleteEvent OnDeleteItem;

        public bool Enabled
        {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        public string InitName { get; set; }
        public int Index
        {
            get;
            set;
        }

        public PhotoItemContol()
        {
            InitializeComponent();

            // Caps the typed name at 32 characters.
            ImageNameBox.MaxLength = 32;
        }

        public void Disable()
        {
            Enabled = false;
            var data = DataContext as ImageData;
            if (data != null)
            {
                data.HasChanged = false;
            }
        }

        /// <summary>
        /// Replaces RawData with a screenshot of ImageContainer as it is currently rendered; a
        /// context that is not ImageData is left alone.
        /// </summary>
        public void ResizeImageData()
        {
            if (DataContext is ImageData)
                {
                    (DataContext as ImageData).RawData = ImageConverter.ScreenShot(ImageContainer);
                }
        }

        /// <summary>
        /// The static callback only forwards to the instance method, which ignores any new value
        /// that is not a bool.
        /// </summary>
        private static void IsEnabledItemChanged(DependencyObject aSender, DependencyPropertyChangedEventArgs aArgs)
        {
            PhotoItemContol tempSender = aSender as PhotoItemContol;
            if (tempSender != null) tempSender.IsEnabledItemChanged(aArgs);
        }

        private void IsEnabledItemChanged(DependencyPropertyChangedEventArgs aArgs)
        {
            if (aArgs.NewValue != null && aArgs.NewValue is bool)
            {
                var newVaule = (bool)aArgs.NewValue;
                btnRotate.IsEnabled = newVaule;
                FocusControl(newVaule);
            }
        }

        private void FocusControl(bool aFocus)
        {
            if (aFocus)
            {
                // The brush is looked up from resources each time the control is enabled; setting
                // it to null removes the highlight.
                Header.BorderBrush =  (Brush)FindResource("ActiveHeadingColor");
            }
            else
            {
                Header.BorderBrush = null;
            }
        }

        private void DoRotate(object sender, RoutedEventArgs e)
        {
            
            
            if ((DataContext as EconImageData).ImageItem == null)
                return;


            // Each click passes the currently stored image to ImageConverter.Rotate with Rotate90
            // and stores the result, so rotations build up on the data object; a null image item
            // skips the rotation.
            var image = ImageConverter.Rotate(Rotation.Rotate90, (DataContext as EconImageData).ImageItem);

            // Failures while storing or displaying the rotated image are logged and not rethrown.
            try
            {
                (DataContext as EconImageData).ImageItem = image;

                Image.Source = image;
            }
            catch (Exception AnyException)
            {
                Jalvetia.Econ.Core.Utilities.Logging.EconLogger.Log.Error(AnyException);
            }
            
        }

        private void DoDelete(object sender, RoutedEventArgs e)
        {
            // The sender is the data object, or null when the context is not an EconImageData.
            if (OnDeleteItem != null)
                OnDeleteItem(DataContext as EconImageData, Index);

        }

        private void DoChangeText(object sender, KeyEventArgs e)
        {
            // Pressing Enter marks the data as changed without comparing the text against
            // InitName.
            if (e.Key == Key.Enter)
            {
                (DataContext as ImageData).HasChanged = true;
            }
        }

        private void DoChange(object sender, RoutedEventArgs e)
        {

            // InitName is updated on each change, so later events with the same text do not mark
            // the data again.
            if (ImageNameBox.Text != InitName)
            {
                InitName = ImageNameBox.Text;
                (DataContext as ImageData).HasChanged = true;
            }
        }
    }
}
