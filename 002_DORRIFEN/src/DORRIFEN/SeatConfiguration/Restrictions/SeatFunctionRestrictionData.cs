using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using prineNia;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    /// <summary>
    /// Wrapped data for a SeatFunction Verification condition
    /// </summary>
    public class SeatFunctionRestrictionData
    {
        /// <summary>
        /// the actuator restriction model
        /// </summary>
        public SeatFunctionRestriction SeatRestrictionModel { get; set; }

        /// <summary>
        /// Available seat functions based on cluster config valid for this condition type.
        /// </summary>
        private readonly SeatConfig _MainModel;

        /// <summary>
        /// The function restriction enum type
        /// </summary>
        private X1SeatTypeEnum _RestrictionType;

        /// <summary>
        /// Initializes a new instance of the <see cref="SeatFunctionRestrictionData"/> class. 
        /// </summary>
        public SeatFunctionRestrictionData(SeatFunctionRestriction seatRestriction, SeatConfig mainModel)
        {
            // Both arguments are dereferenced later without checks, so neither may be null.
            _MainModel = mainModel;
            SeatRestrictionModel = seatRestriction;
            _RestrictionType = new X1SeatTypeEnum()
            {
                Paramtype = SeatRestrictionModel.RestrictionTypeType,
                ActualValue = SeatRestrictionModel.restrictionType
            };
            _RestrictionType.PropertyChanged += RestrictionTypeOnPropertyChanged;
        }

        /// <summary>
        /// Exposes the function type (number)
        /// </summary>
        public X1SeatTypeEnum FunctionIdType
        {
            // Each read builds a new wrapper with its own handler, so a binding that reads again
            // edits a different object.
            get
            {
                if (SeatRestrictionModel != null)
                {
                    var type = new X1SeatTypeEnum()
                    {
                        Paramtype = SeatRestrictionModel.FunctionIdType,
                        ActualValue = SeatRestrictionModel.functionId
                    };
                    type.PropertyChanged += FunctionIdOnPropertyChanged;
                    return type;
                }
                return null;
            }
            set
            {
                if (SeatRestrictionModel != null)
                {
                    SeatRestrictionModel.functionId = value.ActualValue;
                    SeatRestrictionModel.functionIdSpecified = true;
                }
            }
        }

        /// <summary>
        /// Writes the edited functionId back to the model.
        /// </summary>
        private void FunctionIdOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var s = sender as X1SeatTypeEnum;
            if (s != null && SeatRestrictionModel != null)
            {
                SeatRestrictionModel.functionId = s.ActualValue;
                SeatRestrictionModel.functionIdSpecified = true;
            }
        }

        /// <summary>
        /// This is the index of the list of function IDs (since the plugins are listed
        /// as functionId: 1000000x)
        /// </summary>
        public uint FunctionId
        {
            get
            {
                // Maps the stored id to its position in the dictionary keys, e.g. keys {5, 9, 12}
                // and functionId 9 give 1.
                var function =
                    (uint)
                        AvailableSeatFunctionIds.Keys.ToList()
                            .IndexOf(SeatRestrictionModel.functionId);
                // IndexOf returns -1 for an id not in the list, which the cast turns into
                // uint.MaxValue; that case shows as index 0.
                return function == uint.MaxValue ? 0 : function;
            }
            set
            {
                // An index out of range is ignored, leaving functionId as it was.
                if (value < AvailableSeatFunctionIds.Keys.ToList().Count)
                {
                    SeatRestrictionModel.functionIdSpecified = true;
                    // The index depends on the dictionary's key order, so the key order must be
                    // the same on read and on write.
                    SeatRestrictionModel.functionId = AvailableSeatFunctionIds.Keys.ToList().ElementAt((int) (value));
                }
            }
        }

        /// <summary>
        /// The available FunctionIDs from cluster configuration
        /// </summary>
        public Dictionary<uint, string> AvailableSeatFunctionIds
        {
            get
            {
                // This reads the main model on every call, so the list follows changes to the
                // cluster config; a null main model throws here.
                return _MainModel.AvailableSeatFunctionIds;
            }
        }

        /// <summary>
        /// Type of restriction applied to the Function.
        /// </summary>
        public X1SeatTypeEnum RestrictionType
        {
            get
            {
                if (SeatRestrictionModel != null)
                {
                    return _RestrictionType;
                }
                return null;
            }
            set
            {
                if (SeatRestrictionModel != null)
                {
                    SeatRestrictionModel.restrictionType = value.ActualValue;
                    SeatRestrictionModel.restrictionTypeSpecified = true;
                }
            }
        }

        /// <summary>
        /// Marks restrictionType as specified on every edit so the change is serialized.
        /// </summary>
        private void RestrictionTypeOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var s = sender as X1SeatTypeEnum;
            if (s != null && SeatRestrictionModel != null)
            {
                SeatRestrictionModel.restrictionType = s.ActualValue;
                SeatRestrictionModel.restrictionTypeSpecified = true;
            }
        }
    }
}
