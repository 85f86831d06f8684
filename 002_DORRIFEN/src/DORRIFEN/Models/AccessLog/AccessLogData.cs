/*
 * Holds one access-log row for binding: a session number, a time and user details, with each
 * property raising a change notification when its value changes. Setting the user ID, name, email
 * or access level rebuilds a tooltip string from the email, the ID and the access level. The
 * tooltip's own setter raises its notification only if that text differs. A static helper turns a
 * log timestamp structure into a DateTime.
 */
namespace DORRIFEN.Models.AccessLog
{
    using System;
    using System.Windows;
    using DORRIFEN.Controls.DataModel.Text;
    using DORRIFEN.Data;
    using DORRIFEN.ViewModels;
    using Prism.Commands;
    using Prism.Events;
    using Jalvetia.Econ.Core.Utilities;

    /// <summary>
    /// RaisePropertyChanged comes from BaseViewModel; every setter here except UserLink compares
    /// first, so assigning the same value raises nothing.
    /// </summary>
    public class AccessLogData : ViewModels.BaseViewModel
    {
        #region Fields

        private string _email;
        private uint _sessionId;
        private DateTime _timestamp;
        private string _userAccessLevel;
        private string _userId;
        private Uri _userLink;
        private string _userName;
        private string _userTooltip;

        #endregion

        #region Properties

        public uint SessionID
        {
            get => _sessionId;
            set
            {
                if (_sessionId != value)
                {
                    _sessionId = value;
                    RaisePropertyChanged(nameof(SessionID));
                }
            }
        }

        public DateTime Timestamp
        {
            get => _timestamp;
            set
            {
                if (_timestamp != value)
                {
                    _timestamp = value;
                    RaisePropertyChanged(nameof(Timestamp));
                }
            }
        }

        public string UserID
        {
            get => _userId;
            set
            {
                if (_userId != value)
                {
                    _userId = value;
                    // UpdateTooltip runs before this property's notification, so by the time
                    // UserID listeners hear of the change, UserTooltip already holds the new text.
                    UpdateTooltip();
                    RaisePropertyChanged(nameof(UserID));
                }
            }
        }

        public Uri UserLink
        {
            get => _userLink;
            set
            {
                // There is no equality check here, so assigning the same Uri again still raises a
                // notification.
                _userLink = value;
                RaisePropertyChanged(nameof(UserLink));
            }
        }

        public string UserName
        {
            get => _userName;
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    UpdateTooltip();
                    RaisePropertyChanged(nameof(UserName));
                }
            }
        }

        /// <summary>
        /// Also rebuilds the tooltip, which shows the email.
        /// </summary>
        public string UserEmail
        {
            get => _email;
            set
            {
                if (_email != value)
                {
                    _email = value;
                    UpdateTooltip();
                    RaisePropertyChanged(nameof(UserEmail));
                }
            }
        }

        /// <summary>
        /// Like UserEmail, this also refreshes the tooltip.
        /// </summary>
        public string UserAccessLevel
        {
            get => _userAccessLevel;
            set
            {
                if (_userAccessLevel != value)
                {
                    _userAccessLevel = value;
                    UpdateTooltip();
                    RaisePropertyChanged(nameof(UserAccessLevel));
                }
            }
        }

        public string UserTooltip
        {
            get => _userTooltip;
            set
            {
                if (_userTooltip != value)
                {
                    _userTooltip = value;
                    RaisePropertyChanged(nameof(UserTooltip));
                }
            }
        }

        #endregion

        #region Methods

        private void UpdateTooltip()
        {
            // Null parts concatenate as empty text: with only the email "a" set, the result is "a"
            // followed by two line breaks and nothing else.
            UserTooltip = _email + "\n" + UserID + "\n" + _userAccessLevel;
        }

        public static DateTime TimestampConverter(jalvetia.ex1.logicalMaster.accessAndChangeLog.Timestamp ts)
        {
            // The year field is added to 2000, so year 24, month 3, day 5 becomes 5 March 2024.
            // Values the DateTime constructor rejects, such as month 0 or hour 24, throw
            // ArgumentOutOfRangeException. Seconds are the finest unit kept, so milliseconds are
            // always 0.
            return new DateTime((int)ts.date.year + 2000, (int)ts.date.month, (int)ts.date.day, (int)ts.time.hours, (int)ts.time.minutes, (int)ts.time.seconds);
        }

        #endregion
    }
}
