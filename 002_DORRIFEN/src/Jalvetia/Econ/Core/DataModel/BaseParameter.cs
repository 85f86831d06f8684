using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Logic;
using System;
using System.Linq;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Base class for a parameter
    /// </summary>
    public abstract partial class BaseParameter : EntityBase
    {
        #region Fields

        private bool _connectValid;
        private FunctionalBlock _fbRef;
        private bool _writeValuePending;
        private bool _wasModified;
        private bool _addToPatch;

        private uint _minParRef_1;
        private uint _minParRef_2;
        private uint _minParRef_3;

        private uint _maxParRef_1;
        private uint _maxParRef_2;
        private uint _maxParRef_3;

        private BaseParameter _MinParRefReal_3;
        private BaseParameter _MinParRefReal_2;
        private BaseParameter _MinParRefReal_1;

        private BaseParameter _MaxParRefReal_3;
        private BaseParameter _MaxParRefReal_2;
        private BaseParameter _MaxParRefReal_1;
        private object _ActualValue;
        private object _PendingWriteValue;

        #endregion

        #region Methods

        /// <summary>
        /// Copies the value of the current parameter into the param parameter at run time
        /// </summary>
        /// <param name="param"></param>
        public abstract void GetValues(BaseParameter param);

        #endregion Methods

        #region Properties

        /// <summary>
        /// Value of the parameter read from the controller
        /// </summary>
        public object ActualValue
        {
            // Never null-checks value, so assigning null when a value is set calls Equals(null),
            // which is false, and the field is cleared.
            get { return _ActualValue; }

            set
            {
                // A null current value always takes the new one and raises the event, even when
                // the new value is also null.
                if (_ActualValue == null ||
                    (!_ActualValue.Equals(value)))
                {
                    _ActualValue = value;
                    OnPropertyChanged("ActualValue");

                }
            }
        }

        /// <summary>
        /// Pending value that has to be written to or was just read back from the controller.
        /// Updated always from ActualValue
        /// </summary>
        public object PendingWriteValue
        {
            get
            {
                return _PendingWriteValue;
            }

            set
            {
                // Same rule as ActualValue: compared with the object's Equals, so a boxed uint and
                // a boxed int of equal magnitude count as different.
                if (_PendingWriteValue == null ||
                    (!_PendingWriteValue.Equals(value)))
                {
                    _PendingWriteValue = value;
                    OnPropertyChanged("PendingWriteValue");

                }
            }
        }
        /// <summary>
        /// The value at connect time, taken from the typed ConnectValue of a float or integer
        /// parameter (null for other kinds); for callers that hold only a BaseParameter.
        /// </summary>
        public object ConnectValue => this switch
        {
            Float32Parameter floatParameter => floatParameter.ConnectValue,
            Int32Parameter intParameter => intParameter.ConnectValue,
            _ => null
        };

        /// <summary>
        /// True when a float or integer parameter's value is its type's default value.
        /// </summary>
        public bool IsActualEqualToDefaultValue() => this switch
        {
            Float32Parameter floatParameter => Equals(floatParameter.ActualValue, floatParameter.Float32ParamTypeRef?.DefaultValue),
            Int32Parameter intParameter => Equals(intParameter.ActualValue, intParameter.Int32ParamTypeRef?.DefaultValue),
            _ => false
        };

        /// <summary>
        /// True if the ConnectValue is valid, false otherwise
        /// </summary>
        public bool ConnectValid
        {
            get
            {
                return _connectValid;
            }
            set
            {
                // No changes, no need for any update
                if (value.Equals(_connectValid))
                    return;

                // Always true once the equality check above has passed; kept so the event is
                // raised only on a real change.
                if (_connectValid != value)
                {
                    _connectValid = value;
                    OnPropertyChanged("ConnectValid");
                }
            }
        }

        /// <summary>
        /// Reference to the Functional block to which this Enum is linked
        /// </summary>
        internal FunctionalBlock FbRef
        {
            get
            {
                return _fbRef;
            }
            set
            {
                // No changes, no need for any update
                if (Equals(value, _fbRef))
                    return;

                _fbRef = value;
                OnPropertyChanged("FbRef");
            }
        }


        /// <summary>
        /// True while a value is pending to be written to the controller
        /// </summary>
        public bool WriteValuePending
        {
            get
            {
                return _writeValuePending;
            }
            set
            {
                // No changes, no need for any update
                if (value.Equals(_writeValuePending))
                    return;

                _writeValuePending = value;
                OnPropertyChanged("WriteValuePending");
            }
        }

        /// <summary>
        /// Parameter was modified (very specific modifications are required for
        /// this to be set to true, mostly to support param* patch generation)
        /// </summary>
        public bool WasModified
        {
            get
            {
                return _wasModified;
            }
            set
            {
                // No changes, no need for any update
                if (value.Equals(_wasModified))
                    return;

                _wasModified = value;
                OnPropertyChanged("WasModified");
            }
        }


        /// <summary>
        /// Each setter skips both the assignment and the change event when the value is unchanged;
        /// the three min and three max slots follow the same rule.
        /// </summary>
        public uint MinParRef_1
        {
            get { return _minParRef_1; }
            set
            {
                if (value.Equals(_minParRef_1))
                    return;
                _minParRef_1 = value;
                OnPropertyChanged("MinParRef_1");
            }
        }

        public uint MinParRef_2
        {
            get { return _minParRef_2; }
            set
            {
                if (value.Equals(_minParRef_2))
                    return;
                _minParRef_2 = value;
                OnPropertyChanged("MinParRef_2");
            }
        }

        public uint MinParRef_3
        {
            get { return _minParRef_3; }
            set
            {
                if (value.Equals(_minParRef_3))
                    return;
                _minParRef_3 = value;
                OnPropertyChanged("MinParRef_3");
            }
        }

        public BaseParameter MinParRefReal_3
        {
            get { return _MinParRefReal_3; }
            // These reference setters have no equality check and raise the change event on every
            // assignment, even the same object.
            set { _MinParRefReal_3 = value; OnPropertyChanged("MinParRefReal_3"); }
        }

        public BaseParameter MinParRefReal_2
        {
            get { return _MinParRefReal_2; }
            set { _MinParRefReal_2 = value; OnPropertyChanged("MinParRefReal_2"); }
        }

        public BaseParameter MinParRefReal_1
        {
            get { return _MinParRefReal_1; }
            set { _MinParRefReal_1 = value; OnPropertyChanged("MinParRefReal_1"); }
        }


        public uint MaxParRef_1
        {
            get { return _maxParRef_1; }
            set
            {
                if (value.Equals(_maxParRef_1))
                    return;
                _maxParRef_1 = value;
                OnPropertyChanged("MaxParRef_1");
            }
        }
        public uint MaxParRef_2
        {
            get { return _maxParRef_2; }
            set
            {
                if (value.Equals(_maxParRef_2))
                    return;
                _maxParRef_2 = value;
                OnPropertyChanged("MaxParRef_2");
            }
        }
        public uint MaxParRef_3
        {
            get { return _maxParRef_3; }
            set
            {
                if (value.Equals(_maxParRef_3))
                    return;
                _maxParRef_3 = value;
                OnPropertyChanged("MaxParRef_3");
            }
        }

        public BaseParameter MaxParRefReal_3
        {
            get { return _MaxParRefReal_3; }
            set { _MaxParRefReal_3 = value; OnPropertyChanged("MaxParRefReal_3"); }
        }

        public BaseParameter MaxParRefReal_2
        {
            get { return _MaxParRefReal_2; }
            set { _MaxParRefReal_2 = value; OnPropertyChanged("MaxParRefReal_2"); }
        }

        public BaseParameter MaxParRefReal_1
        {
            get { return _MaxParRefReal_1; }
            set { _MaxParRefReal_1 = value; OnPropertyChanged("MaxParRefReal_1"); }

        }
        /// <summary>
        /// This param should be added to the global patch or not
        /// </summary>
        public bool AddToPatch
        {
            get { return _addToPatch; }
            set
            {
                // No changes, no need for any update
                if (value.Equals(_addToPatch))
                    return;

                _addToPatch = value;
                OnPropertyChanged("AddToPatch");
            }
        }

        /// <summary>
        /// data type for compat to X1Meta
        /// </summary>
        public ParameterDataType DataType { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="oldParam"></param>
        protected BaseParameter(BaseParameter oldParam)
            : base(oldParam)
        {
            // A null source leaves every field at its default, giving the same state as the
            // default constructor.
            if (oldParam != null)
            {
                // Each assignment goes through its setter, so the copy raises change events for
                // the values that differ from the defaults.
                ConnectValid = oldParam.ConnectValid;
                WriteValuePending = oldParam.WriteValuePending;
                WasModified = oldParam.WasModified;
                DataType = oldParam.DataType;
                AddToPatch = oldParam.AddToPatch;

                MaxParRef_1 = oldParam.MaxParRef_1;
                MaxParRef_2 = oldParam.MaxParRef_2;
                MaxParRef_3 = oldParam.MaxParRef_3;

                MinParRef_1 = oldParam.MinParRef_1;
                MinParRef_2 = oldParam.MinParRef_2;
                MinParRef_3 = oldParam.MinParRef_3;

                // Only the references are copied, so the copy and the original point at the same
                // linked min and max parameters.
                MaxParRefReal_1 = oldParam.MaxParRefReal_1;
                MaxParRefReal_2 = oldParam.MaxParRefReal_2;
                MaxParRefReal_3 = oldParam.MaxParRefReal_3;

                MinParRefReal_1 = oldParam.MinParRefReal_1;
                MinParRefReal_2 = oldParam.MinParRefReal_2;
                MinParRefReal_3 = oldParam.MinParRefReal_3;
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        protected BaseParameter()
        {
        }
        #endregion

        /// <summary>
        /// Implementations return a new instance built with the copy constructor.
        /// </summary>
        public abstract BaseParameter Clone();

        public abstract void Refresh();
    }
}
