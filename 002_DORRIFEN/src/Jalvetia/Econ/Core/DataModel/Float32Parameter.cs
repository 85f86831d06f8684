/*
 * Holds a single-precision parameter value together with a valid range, and recomputes that range
 * whenever its type or any referenced bound parameter changes. The bounds start from the type's
 * absolute minimum and maximum. Up to three lower and three upper reference parameters then narrow
 * them, and this class follows their ActualValue changes through PropertyChanged handlers. Range
 * updates come from the overridden OnPropertyChanged, from those handlers, and once from the copy
 * constructor. Clone and GetValues copy values between instances.
 */
using jalvetia.x1meta;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Parameter of data type float32
    /// </summary>
    public class Float32Parameter : BaseParameter
    {

        #region ctor

        /// <summary>
        /// Copy ctor.
        /// </summary>
        /// <param name="oldParam"></param>
        public Float32Parameter(Float32Parameter oldParam)
            : base(oldParam)
        {
            // Value fields are copied one by one; here ConnectValue keeps the source's own
            // ConnectValue, whereas GetValues sets it from the source's ActualValue.
            ActualValue = oldParam.ActualValue;
            ConnectValue = oldParam.ConnectValue;
            PendingWriteValue = oldParam.PendingWriteValue;
            // The type is copied rather than shared, so editing limits on the copy's type leaves
            // the source untouched; this assignment goes through the setter and may already
            // trigger a range update.
            Float32ParamTypeRef = new Float32ParameterType(oldParam.Float32ParamTypeRef);

            // Both bounds are computed explicitly so the copy has a correct range whatever the
            // type setter did about its change notification.
            GetMaxRangeValue();
            GetMinRangeValue();

            // Subscribes to each upper-bound reference present after the base copy, so a later
            // ActualValue change on it moves Maximum on this copy.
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

            // Lower-bound references are subscribed the same way and feed Minimum.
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

        // Change the range in case of referenced ActualValue changes.
        void MaxValueReferenceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ActualValue matters; other notifications from the referenced parameter, such as
            // its own Maximum changing, are ignored, and only the upper bound is refreshed because
            // this handler is attached to MaxParRefReal references alone.
            if (e.PropertyName == "ActualValue")
                GetMaxRangeValue();
        }
        void MinValueReferenceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActualValue")
                GetMinRangeValue();
        }

        /// <summary>
        /// The lower bound is the largest of the type's AbsoluteMinimum (0 with no type) and the
        /// ActualValue of each present lower reference; e.g. AbsoluteMinimum 0, MinParRefReal_1 at
        /// 5 and MinParRefReal_2 at 3 give Minimum 5.
        /// </summary>
        void GetMinRangeValue()
        {
            Single tmp = Float32ParamTypeRef != null ? Float32ParamTypeRef.AbsoluteMinimum : 0;
            if (MinParRefReal_1 != null)
                tmp = Math.Max(tmp, (MinParRefReal_1 as Float32Parameter).ActualValue);
            if (MinParRefReal_2 != null)
                tmp = Math.Max(tmp, (MinParRefReal_2 as Float32Parameter).ActualValue);
            if (MinParRefReal_3 != null)
                tmp = Math.Max(tmp, (MinParRefReal_3 as Float32Parameter).ActualValue);
            Minimum = tmp;
        }
        /// <summary>
        /// The upper bound is the smallest of the type's AbsoluteMaximum (Single.MaxValue with no
        /// type) and each present upper reference; e.g. AbsoluteMaximum 100 with MaxParRefReal_1 at
        /// 80 gives 80, and if that reference later moves to 120 the handler recomputes it back to
        /// 100.
        /// </summary>
        void GetMaxRangeValue()
        {
            Single tmp = Float32ParamTypeRef != null ? Float32ParamTypeRef.AbsoluteMaximum : Single.MaxValue;
            if (MaxParRefReal_1 != null)
                tmp = Math.Min(tmp, (MaxParRefReal_1 as Float32Parameter).ActualValue);
            if (MaxParRefReal_2 != null)
                tmp = Math.Min(tmp, (MaxParRefReal_2 as Float32Parameter).ActualValue);
            if (MaxParRefReal_3 != null)
                tmp = Math.Min(tmp, (MaxParRefReal_3 as Float32Parameter).ActualValue);
            Maximum = tmp;
        }

        /// <summary>
        /// default ctor.
        /// </summary>
        public Float32Parameter()
        {
            // No range is computed here, so Minimum stays 0 and Maximum stays Single.MaxValue
            // until the type or a reference property is set.
            ActualValue = 0;
            PendingWriteValue = 0;
        }

        #endregion

        #region Properties
        /// <summary>
        /// backing member
        /// </summary>
        private Single _Maximum = Single.MaxValue;

        private float _connectValue;
        private float _Minimum;
        /// <summary>
        /// The actual value of the parameter.
        /// </summary>
        public new Single ActualValue
        {
            // The value lives boxed in the base property and this hiding property unboxes it as
            // Single; code holding the object as BaseParameter sees the base property instead.
            get { return (Single)base.ActualValue; }
            set
            {
                // The null check lets the first assignment through; after that, an equal value
                // returns early so no change notification fires, and because Single.Equals treats
                // two NaN values as equal, repeated NaN writes are skipped too.
                if (base.ActualValue != null && value.Equals((Single)base.ActualValue))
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
        public Single ConnectValue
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
        /// The value that will be written to the function tree during operation.
        /// </summary>
        [DataMember]
        public new UInt32 PendingWriteValue
        {
            // Stored in the base property as a boxed UInt32 and read back by unboxing to UInt32,
            // so the base value must hold exactly that type.
            get { return (UInt32)base.PendingWriteValue; }
            set
            {
                if (base.PendingWriteValue != null && value.Equals((UInt32)base.PendingWriteValue))
                    return;
                base.PendingWriteValue = value;
            }
        }
        /// <summary>
        /// Gets or sets the reference to the parameter type.
        /// </summary>
        [DataMember]
        public Float32ParameterType Float32ParamTypeRef
        {
            get { return _float32ParamTypeRef; }
            set
            {
                if (value.Equals(_float32ParamTypeRef))
                    return;
                _float32ParamTypeRef = value;
                OnPropertyChanged("Float32ParamTypeRef");
            }
        }

        private Float32ParameterType _float32ParamTypeRef;

        public Single Maximum
        {
            get { return _Maximum; }
            set
            {
                // Notifies on every set, even for an equal value; the OnPropertyChanged override
                // passes "Maximum" through without recomputing, so this cannot loop.
                _Maximum = value;
                OnPropertyChanged("Maximum");
            }
        }

        public Single Minimum
        {
            get { return _Minimum; }
            set
            {
                _Minimum = value;
                OnPropertyChanged("Minimum");
            }
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// make a copy
        /// </summary>
        /// <param name="param">obj</param>
        public override void GetValues(BaseParameter param)
        {

            // The direct cast throws InvalidCastException when param is another parameter kind.
            Float32Parameter oldParam = (Float32Parameter)param;
            ActualValue = oldParam.ActualValue;
            PendingWriteValue = oldParam.PendingWriteValue;
            // ConnectValue takes the source's ActualValue, not its ConnectValue.
            ConnectValue = oldParam.ActualValue;
        }

        public override BaseParameter Clone()
        {
            // Goes through the copy constructor, so the clone gets its own type copy and its own
            // handlers on whatever references the base copy holds.
            return new Float32Parameter(this);
        }
        public override void Refresh()
        {
            // Raises an ActualValue change without altering the value, so bound listeners re-read
            // it and any parameter using this one as a bound recomputes its range.
            OnPropertyChanged("ActualValue");
        }

        #endregion //Methods

        public override string ActLangDisplayName { 
            get{ return Float32ParamTypeRef.ActLangDisplayName;} 
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // A change to the type or to any of the six bound references recomputes both bounds;
            // other property names only go to the base.
            if (propertyName == "Float32ParamTypeRef" ||
                propertyName == "MaxParRefReal_1" ||
                propertyName == "MaxParRefReal_2" ||
                propertyName == "MaxParRefReal_3" ||
                propertyName == "MinParRefReal_1" ||
                propertyName == "MinParRefReal_2" ||
                propertyName == "MinParRefReal_3")
            {
                GetMaxRangeValue();
                GetMinRangeValue();

                // Removing before adding leaves exactly one handler on the newly referenced
                // parameter, since removing an unattached handler does nothing; a repeated
                // notification for the same reference therefore cannot double the subscription.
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
    } // class Float32Parameter
}
