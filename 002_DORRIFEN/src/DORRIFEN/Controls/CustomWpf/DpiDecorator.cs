using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORRIFEN.Controls.CustomWpf
{
    /// <summary>
    /// This class is used to use anti aliasing for the printer topography
    /// Used for the printer topography
    /// </summary>
    internal class DpiDecorator : Decorator
    {
        /// <summary>
        /// Cancels the screen DPI scale so content renders at one device pixel per unit.
        /// </summary>
        public DpiDecorator()
        {
            this.Loaded += (s, e) =>
            {
                // Read on Loaded because a visual has no presentation source before it is in a
                // window; without one the transform is left unchanged.
                var source = PresentationSource.FromVisual(this);
                if (source != null && source.CompositionTarget != null)
                {
                    var m = source.CompositionTarget.TransformToDevice;
                    // Inverse of the device transform, e.g. at 144 DPI M11 is 1.5, so the scale is
                    // about 0.667.
                    var dpiTransform = new ScaleTransform(1.0 / m.M11, 1.0 / m.M22);
                    // A frozen transform cannot be changed later and costs less to hold.
                    if (dpiTransform.CanFreeze) { dpiTransform.Freeze(); }
                    this.LayoutTransform = dpiTransform;
                }
            };
        }
    }
}
