/*
 * Child full-screen view model bound to a composite parent. Its close command is always enabled
 * and closes the parent, and it listens for the parent's close request, which it only logs.
 */
using System.Linq;
using DORRIFEN.DataTypes.Interfaces.Composite;
using Jalvetia.Econ.Core.Utilities.Logging;
using Prism.Commands;



namespace DORRIFEN.ViewModels.Fullscreen
{
    public class ChildFullscreenViewModel : BaseViewModel
    {
        protected readonly ICompositeParent Parent;

        public DelegateCommand CloseCommand { get; }

        /// <summary>
        /// The parent the close command closes; a dialog that shows this view closes with it.
        /// </summary>
        public ICompositeParent CompositeParent => Parent;

        public ChildFullscreenViewModel(ICompositeParent parent)
        {
            CloseCommand = new DelegateCommand(CloseAll, CanCloseAll);
            Parent = parent;
            // The handler stays subscribed for as long as the parent holds it; nothing in this
            // class removes it.
            Parent.RequestClose += OnRequestClose;
        }

        protected void CloseAll()
        {
            Parent.Close();
        }

        protected bool CanCloseAll()
        {
            return true;
        }

        protected void OnRequestClose()
        {
            EconLogger.Log.Trace("Close request from parent");
        }
    }
}
