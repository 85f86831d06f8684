using jalvetia.x1meta;
using System;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Type describing a float32 parameter.
    /// </summary>
    public class Float32ParameterType : BaseParameterType
    {

        #region ctor

        /// <summary>
        /// Copy ctor
        /// </summary>
        /// <param name="oldType"></param>
        public Float32ParameterType(Float32ParameterType oldType)
            : base(oldType)
        {
            // A null source leaves every value at its default, so a parameter copied without a
            // type gets limits of 0.
            if (oldType != null)
            {
                AbsoluteMaximum = oldType.AbsoluteMaximum;
                AbsoluteMinimum = oldType.AbsoluteMinimum;
                DefaultValue = oldType.DefaultValue;
                Float32Kind = oldType.Float32Kind;
                StepSize = oldType.StepSize;
                TargetScale = oldType.TargetScale;
                // Unit is copied here but not set by ImportFromMetaModel.
                Unit = oldType.Unit;
            }
        }

        /// <summary>
        /// default ctor.
        /// </summary>
        public Float32ParameterType()
            : base()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null meta type leaves all values unchanged.
        /// </summary>
        public void ImportFromMetaModel(X1MetaParamTypeF32 typeF32)
        {
            if (typeF32 != null)
            {
                this.AbsoluteMaximum = typeF32.abs_maximum;
                this.AbsoluteMinimum = typeF32.abs_minimum;
                this.DefaultValue = typeF32.default_val;
                // The kind value is cast directly, so a value not defined in Float32Kind falls
                // back to default formatting in FormatFloat.
                this.Float32Kind = (Float32Kind)typeF32.f32_kind;
                this.StepSize = typeF32.step_size;
                this.TargetScale = typeF32.target_scale;
            }
        }


        #endregion //Methods

        #region Properties

        /// <summary>
        /// Gets or sets the absolute maximum value
        /// </summary>
        public Single AbsoluteMaximum { get; set; }

        /// <summary>
        /// Gets or sets the absolute minimum value.
        /// </summary>
        public Single AbsoluteMinimum { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public Single DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the kind.
        /// </summary>
        public Float32Kind Float32Kind { get; set; }

        /// <summary>
        /// Gets or sets the wanted step size.
        /// </summary>
        public Single StepSize { get; set; }

        /// <summary>
        /// Gets or sets the target scale.
        /// </summary>
        public Single TargetScale { get; set; }

        /// <summary>
        /// Float32Kind selects a fixed number of decimals; an unmatched kind falls back to the
        /// default ToString. Example: 3.14159 with TwoDecimals gives "3.14". The result follows the
        /// current culture.
        /// </summary>
        public static string FormatFloat(Single val, Float32Kind kind)
        {
            string form = null;
            switch (kind)
            {
                case Float32Kind.NoDecimals:
                    form = val.ToString("F0");
                    break;
                case Float32Kind.OneDecimal:
                    form = val.ToString("F1");
                    break;
                case Float32Kind.TwoDecimals:
                    form = val.ToString("F2");
                    break;
                case Float32Kind.ThreeDecimals:
                    form = val.ToString("F3");
                    break;
                case Float32Kind.FourDecimals:
                    form = val.ToString("F4");
                    break;
                default:
                    form = val.ToString(); //Use the default format
                    break;
            }
            return form;
        }
        /// <summary>
        /// Gets or sets the unit 
        /// </summary>
        public UInt32 Unit { get; set; }

        #endregion //Properties
    }
}
