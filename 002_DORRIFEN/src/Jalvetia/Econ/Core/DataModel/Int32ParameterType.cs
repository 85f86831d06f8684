using jalvetia.x1meta;
using System;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Type describing a Int32 parameter.
    /// </summary>
    public class Int32ParameterType : BaseParameterType
    {

        #region ctor

        /// <summary>
        /// Copy ctor
        /// </summary>
        /// <param name="oldType"></param>
        public Int32ParameterType(Int32ParameterType oldType)
            : base(oldType)
        {
            // A null source leaves all limits at 0.
            if (oldType != null)
            {
                AbsoluteMaximum = oldType.AbsoluteMaximum;
                AbsoluteMinimum = oldType.AbsoluteMinimum;
                DefaultValue = oldType.DefaultValue;
                StepSize = oldType.StepSize;
                Unit = oldType.Unit;
            }
        }

        /// <summary>
        /// default ctor.
        /// </summary>
        public Int32ParameterType()
            : base()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unit is not imported, and a null argument changes nothing.
        /// </summary>
        public void ImportFromMetaModel(X1MetaParamTypeInt32 typeI32)
        {
            if (typeI32 != null)
            {
                AbsoluteMaximum = typeI32.abs_maximum;
                AbsoluteMinimum = typeI32.abs_minimum;
                DefaultValue = typeI32.default_val;
                StepSize = typeI32.step_size;
            }
        }



        #endregion //Methods

        #region Properties

        /// <summary>
        /// Gets or sets the absolute maximum value
        /// </summary>
        public Int32 AbsoluteMaximum { get; set; }

        /// <summary>
        /// Gets or sets the absolute minimum value.
        /// </summary>
        public Int32 AbsoluteMinimum { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public Int32 DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the wanted step size.
        /// </summary>
        public Int32 StepSize { get; set; }

        /// <summary>
        /// Gets or sets the unit 
        /// </summary>
        public UInt32 Unit { get; set; }


        #endregion //Properties
    }
}
