using Jalvetia.Econ.Core.DataModel;
using prineNia;
using DORRIFEN.Controls.DataModel.Text;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    /// <summary>
    /// Wrapped data for a DriveRestriction Verification condition
    /// </summary>
    public class DriveRestrictionData
    {

        /// <summary>
        /// The context for the text based info in the seat config (ie the headers, names etc) For DriveRestriction Condition Data.
        /// </summary>
        private SeatConfigTextContext _TextContext = new SeatConfigTextContext();

        /// <summary>
        /// Exposes the SeatConfigTextContext object used for the context calls for the text returns.
        /// </summary>
        public SeatConfigTextContext TextContext
        {
            get
            {
                return _TextContext;
            }
            set
            {
                _TextContext = value;
            }
        }

        private SeatConfig _MainModel;

        /// <summary>
        /// Exposes the main ConfigPanel model, used to see what is available and modify data
        /// </summary>
        public SeatConfig MainSeatModel
        {
            get
            {
                return _MainModel;
            }
        }

        /// <summary>
        /// The DriveRestriction data
        /// </summary>
        public DriveRestriction DriveRestrictionModel { get; set; }

        /// <summary>
        /// Speed limit that has details for valuetype etc
        /// </summary>
        private readonly X1SeatTypeInt32 _DriveLimit = new X1SeatTypeInt32();

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveRestrictionData"/> class. 
        /// </summary>
        public DriveRestrictionData()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveRestrictionData"/> class. 
        /// </summary>
        /// <param name="model">Drive Restriction Condition Data model to extend</param>
        /// <param name="mainModel">The main ConfigPanel COnfig data</param>
        public DriveRestrictionData(DriveRestriction model, SeatConfig mainModel)
        {
            // The model must not be null; both lines below dereference it straight away.
            DriveRestrictionModel = model;
            // The uint limit is cast to int for editing; values above int.MaxValue become negative
            // in unchecked code.
            _DriveLimit.ActualValue = (int) DriveRestrictionModel.driveLimit;
            _DriveLimit.Paramtype = DriveRestrictionModel.DriveLimitType;
            // Edits made to the wrapper are pushed straight into the model by this handler.
            _DriveLimit.PropertyChanged += DriveLimitOnPropertyChanged;
            _MainModel = mainModel;
        }

        /// <summary>
        /// Null when there is no model, which is always the case with the parameterless
        /// constructor.
        /// </summary>
        public X1SeatTypeInt32 DriveLimit
        {
            get
            {
                if (DriveRestrictionModel != null)
                {
                    var iVal = _DriveLimit.Paramtype as Int32ParameterType;
                    if (iVal != null)
                    {
                        // A step size of 0 is raised to 1 before the editor sees it, so stepping
                        // always moves the value.
                        iVal.StepSize = iVal.StepSize == 0 ? 1 : iVal.StepSize;
                    }
                    return _DriveLimit;
                }
                return null;
            }
            set
            {
                if (DriveRestrictionModel != null)
                {
                    DriveRestrictionModel.driveLimitSpecified = true;
                    // A negative ActualValue wraps to a large uint when cast.
                    DriveRestrictionModel.driveLimit = (uint) value.ActualValue;
                }
            }
        }

        /// <summary>
        /// Copies every change into the model and marks it specified, so an edited limit is always
        /// serialized.
        /// </summary>
        private void DriveLimitOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var s = sender as X1SeatTypeInt32;
            if (s != null && DriveRestrictionModel != null)
            {
                DriveRestrictionModel.driveLimit = (uint) s.ActualValue;
                DriveRestrictionModel.driveLimitSpecified = true;
            }
        }
    }
}
