/*
 * Wraps an ActuatorRestriction model so that its restriction and actuatorId can be edited through
 * X1SeatTypeEnum objects, each pairing a parameter type with an ActualValue. The constructor that
 * takes a model builds both objects from it and subscribes to their PropertyChanged events. From
 * then on, any change raised by either object is copied back into the model and sets the matching
 * Specified flag. The parameterless constructor leaves the model null, so both properties return
 * null and ignore writes.
 */
using System.ComponentModel;
using prineNia;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    /// <summary>
    /// Wrapped data for a ActuatorRestriction Verification condition
    /// </summary>
    public class ActuatorRestrictionData
    {
        /// <summary>
        /// Actuator restriction type
        /// </summary>
        private X1SeatTypeEnum _ActuatorType;
        
        /// <summary>
        /// the actuator restriction model
        /// </summary>
        public ActuatorRestriction ActuatorRestrictionModel { get; set; }

        /// <summary>
        /// The actuator restriction enum type
        /// </summary>
        private readonly X1SeatTypeEnum _Restriction = new X1SeatTypeEnum();

        /// <summary>
        /// Initializes a new instance of the <see cref="ActuatorRestrictionData"/> class. 
        /// </summary>
        public ActuatorRestrictionData()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActuatorRestrictionData"/> class. 
        /// </summary>
        public ActuatorRestrictionData(ActuatorRestriction model)
        {
            ActuatorRestrictionModel = model;
            // The handler is attached before Paramtype and ActualValue are assigned, so any
            // PropertyChanged raised by these two assignments already writes restriction back and
            // sets restrictionSpecified.
            _Restriction.PropertyChanged += RestrictionIdOnPropertyChanged;
            _Restriction.Paramtype = ActuatorRestrictionModel.RestrictionTypeType;
            _Restriction.ActualValue = ActuatorRestrictionModel.restriction;

            // The actuator id object gets its starting values in the initializer, before its
            // handler is attached, so these values are not written back by that handler.
            _ActuatorType = new X1SeatTypeEnum()
            {
                Paramtype = ActuatorRestrictionModel.ActuatorIdType,
                ActualValue = ActuatorRestrictionModel.actuatorId,
            };

            _ActuatorType.PropertyChanged += ActuatorTypeOnPropertyChanged;
        }

        /// <summary>
        /// Type of restriction applied to the actuator.
        /// </summary>
        public X1SeatTypeEnum Restriction
        {
            get
            {
                // Without a model this returns null, so a binding shows nothing rather than an
                // object that is not tied to any model.
                if (ActuatorRestrictionModel != null)
                {
                    return _Restriction;
                }
                return null;
            }
            set
            {
                if (ActuatorRestrictionModel != null)
                {
                    // Only ActualValue is copied; the stored _Restriction object is kept, so the
                    // getter keeps returning the same instance. A null value throws
                    // NullReferenceException here when a model is present.
                    ActuatorRestrictionModel.restriction = value.ActualValue;
                    ActuatorRestrictionModel.restrictionSpecified = true;
                }
            }
        }

        /// <summary>
        /// Runs for every PropertyChanged from _Restriction, whatever property name the event
        /// carries, and copies ActualValue into the model; senders of other types are ignored.
        /// </summary>
        private void RestrictionIdOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var s = sender as X1SeatTypeEnum;
            if (s != null && ActuatorRestrictionModel != null)
            {
                ActuatorRestrictionModel.restriction = s.ActualValue;
                ActuatorRestrictionModel.restrictionSpecified = true;
            }
        }

        /// <summary>
        /// Exposes the actuator type member (number)
        /// </summary>
        public X1SeatTypeEnum ActuatorId
        {
            get
            {
                if (ActuatorRestrictionModel != null)
                {
                    return _ActuatorType;
                }
                return null;
            }
            set
            {
                if (ActuatorRestrictionModel != null)
                {
                    // As with Restriction, only ActualValue reaches the model, and _ActuatorType
                    // stays the object the getter returns.
                    ActuatorRestrictionModel.actuatorId = value.ActualValue;
                    ActuatorRestrictionModel.actuatorIdSpecified = true;
                }
            }
        }

        private void ActuatorTypeOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var s = sender as X1SeatTypeEnum;
            // The model check keeps the handler from failing if the model property was set to null
            // after construction.
            if (s != null && ActuatorRestrictionModel != null)
            {
                ActuatorRestrictionModel.actuatorId = s.ActualValue;
                ActuatorRestrictionModel.actuatorIdSpecified = true;
            }
        }

    }
}
