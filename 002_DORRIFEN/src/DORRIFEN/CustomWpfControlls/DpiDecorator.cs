/*
 * Undoes system DPI scaling for its child: once loaded, it reads the device transform of its
 * presentation source and applies the inverse as a layout transform.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORRIFEN.CustomWpfControlls
{
    class DpiDecorator : Decorator
    {
        public DpiDecorator()
        {
            Loaded += (s, e) =>
            {
                PresentationSource source = PresentationSource.FromVisual(this);
                if (source != null && source.CompositionTarget != null)
                {
                    Matrix matrix = source.CompositionTarget.TransformToDevice;
                    // At 150% scaling M11 is 1.5, so the scale is about 0.667.
                    ScaleTransform dpiTransform = new ScaleTransform(1 / matrix.M11, 1 / matrix.M22);

                    if (dpiTransform.CanFreeze)
                        dpiTransform.Freeze();
                    LayoutTransform = dpiTransform;
                }
            };
        }
    }
}
