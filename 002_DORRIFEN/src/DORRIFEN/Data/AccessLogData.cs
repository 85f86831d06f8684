/*
 * Holds one access log entry as a bindable object, where each setter stores its value and most
 * raise PropertyChanged only when the value actually changes. Setting UserID, UserName, UserEmail
 * or UserAccessLevel rebuilds UserTooltip, which raises its own notification, so a bound tooltip
 * follows those fields. A static helper turns the remote log's timestamp structure into a
 * DateTime.
 */
using System;

namespace DORRIFEN.Data
{
    public class AccessLogData : BaseViewModel
    {
        private uint _sessionID;
        private DateTime _timestamp;
        private string _userID;
        private string _userName;
        private string _email;
        private string _userAccessLevel;
        private Uri _userLink;
        private string _userTooltip;

        public uint SessionID
        {
            get { return _sessionID; }
            set
            {
                if (_sessionID != value)
                {
                    _sessionID = value;
                    OnPropertyChanged("SessionID");
                }
            }
        }

        public DateTime Timestamp
        {
            get { return _timestamp; }
            set
            {
                if (_timestamp != value)
                {
                    _timestamp = value;
                    OnPropertyChanged("Timestamp");
                }
            }
        }

        public string UserID
        {
            get { return _userID; }
            set
            {
                if (_userID != value)
                {
                    _userID = value;
                    // The tooltip is rebuilt before UserID's own notification, so by the time
                    // listeners hear of UserID the tooltip already reflects it.
                    UpdateTooltip();
                    OnPropertyChanged("UserID");
                }
            }
        }

        public Uri UserLink
        {
            get { return _userLink; }
            set
            {
                // There is no equality check here, so every assignment raises UserLink, even one
                // with the same Uri.
                _userLink = value;
                OnPropertyChanged("UserLink");
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    UpdateTooltip();
                    OnPropertyChanged("UserName");
                }
            }
        }

        public string UserEmail
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    // Only UserTooltip is announced for this change, and no notification names
                    // UserEmail itself; UserAccessLevel below behaves the same way.
                    UpdateTooltip();
                }
            }
        }

        public string UserAccessLevel
        {
            get { return _userAccessLevel; }
            set
            {
                if (_userAccessLevel != value)
                {
                    _userAccessLevel = value;
                    UpdateTooltip();
                }
            }
        }

        public string UserTooltip
        {
            get { return _userTooltip; }
            set
            {
                if (_userTooltip != value)
                {
                    _userTooltip = value;
                    OnPropertyChanged("UserTooltip");
                }
            }
        }

        private void UpdateTooltip()
        {
            // Joins email, user ID and access level with newlines, and a null part concatenates as
            // empty: email "x", ID "7" and a null level give "x\n7\n".
            UserTooltip = _email + "\n" + UserID + "\n" + _userAccessLevel;
        }

        public static DateTime TimestampConverter(jalvetia.ex1.logicalMaster.accessAndChangeLog.Timestamp ts)
        {
            // The stored year counts from 2000, so it is offset before the DateTime is built. Each
            // field is cast to int, and the DateTime constructor throws
            // ArgumentOutOfRangeException for an out-of-range part such as month 0 or hour 24.
            return new DateTime((int)ts.date.year + 2000, (int)ts.date.month, (int)ts.date.day,
                (int)ts.time.hours, (int)ts.time.minutes, (int)ts.time.seconds);
        }
    }
}
