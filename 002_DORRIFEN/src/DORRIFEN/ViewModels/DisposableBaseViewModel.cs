using System;

namespace DORRIFEN.ViewModels
{
    /// <summary>
    /// View model that releases its resources through Dispose(bool), the standard dispose pattern.
    /// </summary>
    public class DisposableBaseViewModel : BaseViewModel, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
