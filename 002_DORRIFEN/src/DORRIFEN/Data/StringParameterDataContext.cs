/*
 * Wraps a string parameter for an edit box. Values are stored with a trailing NUL character and
 * shown with every NUL removed, so "abc" is written as "abc\0" to both the actual and the pending
 * value and reads back as "abc". MaxLength comes from the string type, or 32 when no parameter is
 * set.
 */
using System.Linq;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Controls;

namespace DORRIFEN.Data
{
    public class StringParameterDataContext : BaseViewModel
    {
        private StringParameter _parameter;
        private ValueModifiedState _modified;
        private bool _isInEditMode;

        public StringParameter Parameter
        {
            get { return _parameter; }
            set
            {
                _parameter = value;
                OnAllPropertiesChanged();
            }
        }

        public string StringValue
        {
            get { return Filter(Parameter.ActualValue); }
            set
            {
                // The terminator is appended on each write, and every assignment marks the
                // parameter modified whether or not the text changed.
                Parameter.ActualValue = value + "\0";
                Parameter.PendingWriteValue = value + "\0";
                Parameter.WasModified = true;
                OnPropertyChanged("StringValue");
            }
        }

        public int MaxLength
        {
            get
            {
                if (Parameter != null)
                {
                    return (int)Parameter.StringTypeRef.MaxLen;
                }
                return 32;
            }
        }

        public string UndoValue { get; set; }

        public ValueModifiedState Modified
        {
            get { return _modified; }
            set
            {
                _modified = value;
                OnPropertyChanged("Modified");
            }
        }

        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                _isInEditMode = value;
                OnPropertyChanged("IsInEditMode");
            }
        }

        public string HelpText { get; set; }

        public void Update()
        {
            OnAllPropertiesChanged();
        }

        public static string Filter(string aValueText)
        {
            // Null and empty input come back unchanged. Otherwise every NUL is dropped, including
            // ones in the middle, so "a\0b\0" becomes "ab".
            if (string.IsNullOrEmpty(aValueText))
            {
                return aValueText;
            }
            return aValueText.Where(chr => chr != '\0')
                .Aggregate(string.Empty, (current, chr) => current + chr);
        }
    }
}
