using System;

namespace DORRIFEN.Data
{
    /// <summary>
    /// One row of the change log: a parameter change of an access session, with the values shown
    /// as text.
    /// </summary>
    public class ChangeLogData : BaseViewModel
    {
        private string _userName;

        public uint Guid { get; set; }

        public string OldVal { get; set; }

        public string NewVal { get; set; }

        public string ParamName { get; set; }

        public uint SessionID { get; set; }

        public DateTime Timestamp { get; set; }

        public string UserID { get; set; }

        /// <summary>
        /// Starts as the user id and is replaced once the user's name is resolved.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged();
            }
        }
    }
}
