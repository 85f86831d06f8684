/*
 * Holds a 32-bit integer parameter value together with a Minimum and Maximum that follow its
 * type's absolute limits and up to three lower and three upper reference parameters. The copy
 * constructor and the OnPropertyChanged override compute the range. PropertyChanged handlers on
 * the references recompute one bound when a referenced ActualValue changes. The hiding ActualValue
 * and PendingWriteValue properties unbox values kept in the base class. Clone and GetValues copy
 * state between instances.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Parameter of data type int32
    /// </summary>
    public class Int32Parameter : BaseParameter
    {

        #region ctor

        /// <summary>
        /// Copy ctor.
        /// </summary>
        /// <param name="oldParam"></param>
        public Int32Parameter(Int32Parameter oldParam) :
            base(oldParam)
        {
            // Values are copied first; ConnectValue keeps the source's ConnectValue, while
            // GetValues resets it from the source's ActualValue.
            PendingWriteValue = oldParam.PendingWriteValue;
            ConnectValue = oldParam.ConnectValue;
            ActualValue = oldParam.ActualValue;
            // The type is copied rather than shared, so limits edited on the copy's type don't
            // reach the source.
            Int32ParamTypeRef = new Int32ParameterType(oldParam.Int32ParamTypeRef);

            // Explicit computation gives the copy a valid range regardless of whether the type
            // setter raised a notification.
            GetMaxRangeValue();
            GetMinRangeValue();

            // Each upper reference present after the base copy gets a handler, so its ActualValue
            // changes move this Maximum.
            if (MaxParRefReal_1 != null)
            {
                MaxParRefReal_1.PropertyChanged += MaxValueReferenceChanged;
            }
            if (MaxParRefReal_2 != null)
            {
                MaxParRefReal_2.PropertyChanged += MaxValueReferenceChanged;
            }
            if (MaxParRefReal_3 != null)
            {
                MaxParRefReal_3.PropertyChanged += MaxValueReferenceChanged;
            }

            // Lower references are handled the same way and feed Minimum.
            if (MinParRefReal_1 != null)
            {
                MinParRefReal_1.PropertyChanged += MinValueReferenceChanged;
            }
            if (MinParRefReal_2 != null)
            {
                MinParRefReal_2.PropertyChanged += MinValueReferenceChanged;
            }
            if (MinParRefReal_3 != null)
            {
                MinParRefReal_3.PropertyChanged += MinValueReferenceChanged;
            }
        }

        #endregion

        public override BaseParameter Clone()
        {
            // The copy constructor makes the clone's own type copy and subscriptions.
            return new Int32Parameter(this);
        }

        public override void Refresh()
        {
            // Re-announces ActualValue without changing it, so listeners re-read it and parameters
            // bounded by this one recompute their range.
            OnPropertyChanged("ActualValue");
        }

        #region Properties



        /// <summary>
        /// backing member
        /// </summary>
        private Int32 _Maximum = Int32.MaxValue;

        /// <summary>
        /// Until a range computation runs, _Minimum is 0 and _Maximum is Int32.MaxValue.
        /// </summary>
        private int _connectValue;
        private int _Minimum;
        /// <summary>
        /// The actual value of the parameter.
        /// </summary>
        [DataMember]
        public new Int32 ActualValue
        {
            // Unboxes the base value, which must be a boxed Int32.
            get { return (Int32)base.ActualValue; }
            set
            {
                // Int32.Equals(object) is false when the base value is null or boxed as another
                // type, so the first assignment passes without a null check; equal values return
                // early and raise no notification.
                if (value.Equals(base.ActualValue))
                    return;
                base.ActualValue = value;
            }
        }

        /// <summary>
        /// The value that will be writen to the funcion tree when connect. 
        /// It is set to ActualValue initially and when the IT has connected. 
        /// The IT can then edit the value of this property without effecting ActualValue.
        /// </summary>
        [DataMember]
        public int ConnectValue
        {
            get { return _connectValue; }
            set
            {
                // Equal values are dropped so listeners only hear real changes.
                if (value.Equals(_connectValue))
                    return;
                _connectValue = value;
                OnPropertyChanged("ConnectValue");
            }
        }

        /// <summary>
        /// Gets or sets the reference to the parameter type.
        /// </summary>
        [DataMember]
        public Int32ParameterType Int32ParamTypeRef
        {
            get { return _int32ParamTypeRef; }
            set
            {
                if (value.Equals(_int32ParamTypeRef))
                    return;
                _int32ParamTypeRef = value;
                OnPropertyChanged("Int32ParamTypeRef");
            }
        }
        #endregion //Properties

        private Int32ParameterType _int32ParamTypeRef;

        /// <summary>
        /// Gets or sets pending write value.
        /// </summary>
        [DataMember]
        public new Int32 PendingWriteValue
        {
            get { return (Int32)base.PendingWriteValue; }
            set
            {
                // Same early return as ActualValue: a null or differently typed base value lets
                // the write through.
                if (value.Equals(base.PendingWriteValue))
                    return;
                base.PendingWriteValue = value;
            }
        }

        // Change the range in case of referenced ActualValue changes.
        void MaxValueReferenceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ActualValue changes on an upper reference matter, and only Maximum is
            // recomputed.
            if (e.PropertyName == "ActualValue")
                GetMaxRangeValue();
        }
        void MinValueReferenceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActualValue")
                GetMinRangeValue();
        }
        void GetMinRangeValue()
        {
            // Lower bound is the largest of AbsoluteMinimum (0 with no type) and each present
            // lower reference; e.g. AbsoluteMinimum -10, MinParRefReal_1 at -4 and MinParRefReal_3
            // at -7 give Minimum -4.
            int tmp = Int32ParamTypeRef != null ? Int32ParamTypeRef.AbsoluteMinimum : 0;
            if (MinParRefReal_1 != null)
                tmp = Math.Max(tmp, (MinParRefReal_1 as Int32Parameter).ActualValue);
            if (MinParRefReal_2 != null)
                tmp = Math.Max(tmp, (MinParRefReal_2 as Int32Parameter).ActualValue);
            if (MinParRefReal_3 != null)
                tmp = Math.Max(tmp, (MinParRefReal_3 as Int32Parameter).ActualValue);
            Minimum = tmp;
        }
        void GetMaxRangeValue()
        {
            // Upper bound is the smallest of AbsoluteMaximum (int.MaxValue with no type) and each
            // present upper reference; e.g. AbsoluteMaximum 1000 with MaxParRefReal_2 at 250 gives
            // 250, and no type and no references leave int.MaxValue.
            int tmp = Int32ParamTypeRef != null ? Int32ParamTypeRef.AbsoluteMaximum : int.MaxValue;
            if (MaxParRefReal_1 != null)
                tmp = Math.Min(tmp, (MaxParRefReal_1 as Int32Parameter).ActualValue);
            if (MaxParRefReal_2 != null)
                tmp = Math.Min(tmp, (MaxParRefReal_2 as Int32Parameter).ActualValue);
            if (MaxParRefReal_3 != null)
                tmp = Math.Min(tmp, (MaxParRefReal_3 as Int32Parameter).ActualValue);
            Maximum = tmp;
        }

        #region Methods
        public Int32 Maximum
        {
            get { return _Maximum; }
            set
            {
                // Notifies on every set; the override passes "Maximum" through without
                // recomputing, so no loop occurs.
                _Maximum = value;
                OnPropertyChanged("Maximum");
            }
        }

        public Int32 Minimum
        {
            get { return _Minimum; }
            set
            {
                _Minimum = value;
                OnPropertyChanged("Minimum");
            }
        }

        /// <summary>
        /// make a copy
        /// </summary>
        /// <param name="param">obj</param>
        public override void GetValues(BaseParameter param)
        {

            // Throws InvalidCastException when param isn't an Int32Parameter.
            Int32Parameter oldParam = (Int32Parameter)param;
            ActualValue = oldParam.ActualValue;
            PendingWriteValue = oldParam.PendingWriteValue;
            // ConnectValue takes the source's ActualValue, not its ConnectValue.
            ConnectValue = oldParam.ActualValue;
        }

        /// <summary>
        /// default ctor
        /// </summary>
        public Int32Parameter()
        {
            // The range is not computed here, so Minimum 0 and Maximum int.MaxValue hold until the
            // type or a reference is set.
            DataType = ParameterDataType.Int32;
            PendingWriteValue = 0;
            ActualValue = 0;
        }
        #endregion //Methods

        public override string ActLangDisplayName { get{ return Int32ParamTypeRef.ActLangDisplayName;} }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Changes to the type or any of the six references recompute both bounds; other names
            // only reach the base.
            if (propertyName == "Int32ParamTypeRef" ||
                propertyName == "MaxParRefReal_1" ||
                propertyName == "MaxParRefReal_2" ||
                propertyName == "MaxParRefReal_3" ||
                propertyName == "MinParRefReal_1" ||
                propertyName == "MinParRefReal_2" ||
                propertyName == "MinParRefReal_3")
            {
                GetMaxRangeValue();
                GetMinRangeValue();

                // Removing first leaves exactly one handler on the newly referenced parameter even
                // if the same reference is announced twice.
                if (propertyName == "MaxParRefReal_1" && MaxParRefReal_1 != null)
                {
                    MaxParRefReal_1.PropertyChanged -= MaxValueReferenceChanged;
                    MaxParRefReal_1.PropertyChanged += MaxValueReferenceChanged;
                }
                if (propertyName == "MaxParRefReal_2" && MaxParRefReal_2 != null)
                {
                    MaxParRefReal_2.PropertyChanged -= MaxValueReferenceChanged;
                    MaxParRefReal_2.PropertyChanged += MaxValueReferenceChanged;
                }
                if (propertyName == "MaxParRefReal_3" && MaxParRefReal_3 != null)
                {
                    MaxParRefReal_3.PropertyChanged -= MaxValueReferenceChanged;
                    MaxParRefReal_3.PropertyChanged += MaxValueReferenceChanged;
                }

                if (propertyName == "MinParRefReal_1" && MinParRefReal_1 != null)
                {
                    MinParRefReal_1.PropertyChanged -= MinValueReferenceChanged;
                    MinParRefReal_1.PropertyChanged += MinValueReferenceChanged;
                }
                if (propertyName == "MinParRefReal_2" && MinParRefReal_2 != null)
                {
                    MinParRefReal_2.PropertyChanged -= MinValueReferenceChanged;
                    MinParRefReal_2.PropertyChanged += MinValueReferenceChanged;
                }
                if (propertyName == "MinParRefReal_3" && MinParRefReal_3 != null)
                {
                    MinParRefReal_3.PropertyChanged -= MinValueReferenceChanged;
                    MinParRefReal_3.PropertyChanged += MinValueReferenceChanged;
                }

            }
        }
    } //class Int32Parameter : BaseParameter
}
