using jalvetia.x1menutree.v00;
using jalvetia.x1meta;


namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Represents the  type of the monitor, i.e. the description and the generic properties of that monitor.
    /// </summary>
    class Float32MonitorType : BaseMonitorType
    {
        /// <summary>
        /// extend copy constructor
        /// </summary>
        /// <param name="oldType"></param>
        public Float32MonitorType(Float32MonitorType oldType)
            : base(oldType)
        {
            if (oldType != null)
            {
                // Unit is copied here, but ImportFromMetaModel never sets it.
                AbsoluteMaximum = oldType.AbsoluteMaximum;
                AbsoluteMinimum = oldType.AbsoluteMinimum;
                DefaultValue = oldType.DefaultValue;
                Float32Kind = oldType.Float32Kind;
                SoftMaximum = oldType.SoftMaximum;
                SoftMinimum = oldType.SoftMinimum;
                StepSize = oldType.StepSize;
                TargetScale = oldType.TargetScale;
                Unit = oldType.Unit;
            }
        }

        public Float32MonitorType()
            : base()
        {
        }

        public void ImportFromMetaModel(X1MetaParamTypeF32 typeF32)
        {
            if (typeF32 != null)
            {
                AbsoluteMaximum = typeF32.abs_maximum;
                AbsoluteMinimum = typeF32.abs_minimum;
                DefaultValue = typeF32.default_val;
                // The raw kind number is cast straight to the enum, with no range check.
                Float32Kind = (Float32Kind)typeF32.f32_kind;
                SoftMaximum = typeF32.soft_maximum;
                SoftMinimum = typeF32.soft_minimum;
                StepSize = typeF32.step_size;
                TargetScale = typeF32.target_scale;
            }
        }


        /// <summary>
        /// getter, setter for  AbsoluteMaximum  property
        /// </summary>
        public float AbsoluteMaximum { get; set; }

        /// <summary>
        /// getter, setter for AbsoluteMinimum property
        /// </summary>
       public float AbsoluteMinimum { get; set; }

        /// <summary>
        /// getter, setter for  DefaultValue  property
        /// </summary>
        public float DefaultValue { get; set; }

        /// <summary>
        /// getter, setter for Float32Kind property
        /// </summary>
        public Float32Kind Float32Kind { get; set; }

        /// <summary>
        /// getter, setter for SoftMaximum property
        /// </summary>
        public float SoftMaximum { get; set; }

        /// <summary>
        /// getter, setter for SoftMinimum property
        /// </summary>
        public float SoftMinimum { get; set; }

        /// <summary>
        /// getter, setter for  StepSize property
        /// </summary>
        public float StepSize { get; set; }

        /// <summary>
        /// getter, setter for  TargetScale  property
        /// </summary>
        public float TargetScale { get; set; }

        /// <summary>
        /// getter, setter for Unit property
        /// </summary>
        public uint Unit { get; set; }

        /// <summary>
        /// Converts a float to a formatted float string.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        public static string FormatFloat(float val, Float32Kind kind)
        {
            string result = null;
            switch (kind)
            {
                case Jalvetia.Econ.Core.DataModel.Float32Kind.NoDecimals:
                    // Uses the current culture, unlike the monitor readers, so the decimal
                    // separator can be a comma: 1.5 in OneDecimal may show as "1,5".
                    result = val.ToString("F0");
                    break;
                case Jalvetia.Econ.Core.DataModel.Float32Kind.OneDecimal:
                    result = val.ToString("F1");
                    break;
                case Jalvetia.Econ.Core.DataModel.Float32Kind.TwoDecimals:
                    result = val.ToString("F2");
                    break;
                case Jalvetia.Econ.Core.DataModel.Float32Kind.ThreeDecimals:
                    result = val.ToString("F3");
                    break;
                case Jalvetia.Econ.Core.DataModel.Float32Kind.FourDecimals:
                    result = val.ToString("F4");
                    break;
                default:
                    // An unknown kind falls back to the default float formatting.
                    result = val.ToString();
                    break;
            }
            return (result);
        }

    }
}
