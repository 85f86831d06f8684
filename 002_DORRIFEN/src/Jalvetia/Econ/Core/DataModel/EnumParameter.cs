using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Logic;
using System;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// This class contains all properties for an enum field.
    /// </summary>
    /// 

    public class EnumParameter : BaseParameter
    {
        private EnumParameterType _enumParamTypeRef;
        private uint _connectValue;

        /// <summary>
        /// This hides the base ActualValue with a uint view; code that goes through a BaseParameter
        /// reference still sees the object.
        /// </summary>
        public uint ActualValue
        {
            get
            {
                // Throws if the base value is null or holds a boxed type other than uint.
                return (uint)base.ActualValue;
            }

            set
            {
                // A boxed uint is compared, so an equal value skips the base setter and raises no
                // event.
                if (value.Equals(base.ActualValue))
                    return;
                
                base.ActualValue = value;
            }
        }

        /// <summary>
        /// Pending value that shall be written to the controller OR is readback after operation.
        /// </summary>
        public uint ConnectValue
        {
            get
            {
                return _connectValue;
            }
            set
            {
                // No changes, no need for any update
                if (value.Equals(_connectValue))
                    return;

                _connectValue = value;
                OnPropertyChanged("ConnectValue");
            }
        }

        /// <summary>
        /// Reference to the enum param type that stores some general informations
        /// about the enum type
        /// </summary>
        public EnumParameterType EnumParamTypeRef
        {
            get
            {
                return _enumParamTypeRef;
            }
            set
            {
                // No changes, no need for any update
                if (Equals(value, _enumParamTypeRef))
                    return;

                _enumParamTypeRef = value;
                OnPropertyChanged("EnumParamTypeRef");
            }
        }

        public uint PendingWriteValue
        {
            get
            {
                return (uint)base.PendingWriteValue;
            }

            set
            {
                if (value.Equals(base.PendingWriteValue))
                    return;

                base.PendingWriteValue = value;
            }
        }


        // copy ctor
        public EnumParameter(EnumParameter oldParam)
            : base(oldParam)
        {
            if (oldParam != null)
            {
                ActualValue = oldParam.ActualValue;
                ConnectValue = oldParam.ConnectValue;
                // The copy gets its own parameter type, but that type still shares the enum
                // definition with the source.
                EnumParamTypeRef = new EnumParameterType(oldParam.EnumParamTypeRef);
                PendingWriteValue = oldParam.PendingWriteValue;
            }
        }

        public override void GetValues(BaseParameter param)
        {
            // Throws InvalidCastException when param is another parameter type, and
            // NullReferenceException when it is null.
            EnumParameter typedParam = (EnumParameter)param;

            ActualValue = typedParam.ActualValue;
            PendingWriteValue = typedParam.PendingWriteValue;
            // ConnectValue takes the actual value, not the pending one.
            ConnectValue = typedParam.ActualValue;
        }

        public override BaseParameter Clone()
        {
            return new EnumParameter(this);
        }

        // refresh language strings. Instruct UI to recalc the language dependent strings
        // as a result of change of the current language
        public override void Refresh()
        {
            // Raises the event again with no change so bindings call the labels again in the new
            // language.
            OnPropertyChanged("ActualValue");
        }

        public EnumParameter()
        {
            // Sets both base values to a boxed uint so the uint getters do not fail on null.
            PendingWriteValue = 0;
            ActualValue = 0;
        }

        public override string ActLangDisplayName
        {
            get
            {
                // Throws when no parameter type is set.
                return EnumParamTypeRef.ActLangDisplayName;
            }
        }
    }
}
