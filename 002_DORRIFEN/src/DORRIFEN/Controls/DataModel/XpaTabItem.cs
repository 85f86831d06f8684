using Prism.Mvvm;

namespace DORRIFEN.Controls.DataModel
{
    /// <summary>
    /// A loaded XPA file as a tab of the main window: its file name, whether it has unsaved
    /// changes, and whether the tab may be closed.
    /// </summary>
    public class XpaTabItem : BindableBase
    {
        private bool _isDirty;

        public string FileName { get; set; }

        public bool IsDirty
        {
            get => _isDirty;
            set => SetProperty(ref _isDirty, value);
        }

        public bool WithoutCloseButton { get; set; }
    }
}
