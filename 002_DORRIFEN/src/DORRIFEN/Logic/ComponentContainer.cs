using System.Windows;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// A screen shown in the main window's detail area, kept for the XPA file (container name) it was built for.
    /// </summary>
    public class ComponentContainer
    {
        public FrameworkElement Control { get; set; }

        public string Identifier { get; set; }
    }
}
