/*
 * Adapts the data context to string parameters. It hides Parameter, UndoValue and StringValue with
 * string-specific versions. Text is stored with a trailing NUL character, and it is shown and
 * compared with all NUL characters removed through Filter. The modified state is derived in
 * OnPropertyChanged by comparing the filtered ActualValue with the filtered ConnectValue.
 */
using DORRIFEN.Controls;
using Jalvetia.Econ.Core.DataModel;
using System;
using System.ComponentModel;
using System.Linq;

namespace DORRIFEN.ViewModels.Parameter
{
    public class StringParameterDataContext : ParameterDataContext
    {
        /// <summary>
        /// The display name for the parameter
        /// </summary>
        public override string ParameterName
        {
            get
            {
                if(Parameter != null && Parameter.StringTypeRef != null) {
                  return Parameter.GetText(Parameter.StringTypeRef.DisplayNameTextGuid);
                }
                return string.Empty;
            }
        }

        public StringParameterDataContext()
        {
        }

        /// <summary>
        /// The ECON parameter this data context represents
        /// </summary>
        public new Jalvetia.Econ.Core.DataModel.StringParameter Parameter
        {
            // Assigning to this property goes through the inherited setter, so the ActualValue
            // subscription still applies.
            get { return (Jalvetia.Econ.Core.DataModel.StringParameter)base.Parameter; }
            set { 
                base.Parameter = value; 
                OnAllPropertiesChanged();
                // Takes a snapshot of the filtered text at assignment time. The snapshot is stored
                // in the UndoValue declared in this class, not the inherited one that the base
                // class's undo methods read.
                UndoValue = new global::Jalvetia.Econ.Core.DataModel.StringParameter() {
                    ActualValue = StringValue
                };
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            // Text that differs only by NUL characters does not count as modified. For example,
            // "abc\0" against "abc" is unchanged.
            if (args.PropertyName == "WasModified" || args.PropertyName == String.Empty)
            {
                if (Parameter != null) {
                    WasModified = !string.Equals(Filter(Parameter.ActualValue), Filter(Parameter.ConnectValue));
                    Parameter.WasModified = WasModified;
                    Modified = WasModified ? ValueModifiedState.Modified : ValueModifiedState.UnModified;
                }
            }
            else if (args.PropertyName == "StringValue")
            {
                if (Parameter != null) {
                    WasModified = !string.Equals(Filter(Parameter.ActualValue), Filter(Parameter.ConnectValue));
                    Parameter.WasModified = WasModified;
                }

                // Runs even when Parameter is null, in which case it reuses the last WasModified.
                Modified = WasModified ? ValueModifiedState.Modified : ValueModifiedState.UnModified;
            }
        }

        /// <summary>
        /// The undo value for this parameter.
        /// This parameter can be set to the actual value in order to effectively undo any changes made.
        /// </summary>
        public new BaseParameter UndoValue
        {
            get;
            set;
        }

        /// <summary>
        /// The string version of the actual value for this parameter.
        /// </summary>
        public new string StringValue
        {
            get
            {
                if (Parameter != null) {
                    return Filter(Parameter.ActualValue);
                }
                return string.Empty;
            }
            set
            {
                // Both values get a NUL terminator. For example, "abc" is stored as "abc\0", and
                // the getter filters it back to "abc". Parameter must be set before this is
                // called.
                Parameter.ActualValue = value + '\0';
                Parameter.PendingWriteValue = value + '\0';
                Parameter.WasModified = true;
                // Raising "StringValue" makes the override above recompute WasModified and
                // Modified.
                OnPropertyChanged("StringValue");
            }
        }

        /// <summary>
        /// The max length of the parameter value text
        /// </summary>
        public int MaxLength
        {
            get
            {
                if(Parameter != null)
                {
                    return (int)Parameter.StringTypeRef.MaxLen;
                }
                // Used when no parameter is bound.
                return 32;
            }
        }
        
        public static string Filter(String aValueText) {
            // Removes every NUL character, wherever it appears. For example, "a\0b\0" becomes
            // "ab". Null or empty input is returned unchanged.
            if (!string.IsNullOrEmpty(aValueText)) {
                var filteredVal = aValueText.ToCharArray().Where(chr => chr != 0).Aggregate(String.Empty, (current, chr) => current + chr);
                return filteredVal;
            }
            return aValueText;
        }
    }
}
