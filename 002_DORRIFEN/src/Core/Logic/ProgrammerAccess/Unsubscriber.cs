using System.Collections.Generic;
using System;

namespace Core.Logic.ProgrammerAccess
{
    /// <summary>
    /// Hands a subscriber back the means to leave the shared observer list; the list is the
    /// provider's own instance, so removal here changes what the provider notifies.
    /// </summary>
    class Unsubscriber<StateInfo> : IDisposable
    {
        // Define a few member fields that allow the class to
        // manage its list of observers.
        private List<IObserver<StateInfo>> _Observers;
        private IObserver<StateInfo> _Observer;

        // Constructor.
        internal Unsubscriber(List<IObserver<StateInfo>> observers, IObserver<StateInfo> observer)
        {
            // Set member fields.
            this._Observers = observers;
            this._Observer = observer;
        }

        // Dispose method when a notification provider determines 
        // that an observer no longer should get updates.  Assume
        // that if an observer is in the list that some other object
        // reference exists that can be used to notify the observer
        // of updates.
        public void Dispose()
        {
            // Remove observer from the observer list.
            if (_Observer != null && _Observers.Contains(_Observer))
                _Observers.Remove(_Observer);

            // Clearing the observer makes a second Dispose call a no-op.
            _Observer = null;
        }
    } 
}
