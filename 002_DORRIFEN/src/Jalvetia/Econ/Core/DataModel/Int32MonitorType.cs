using jalvetia.x1menutree.v00;
using jalvetia.x1meta;


namespace Jalvetia.Econ.Core.DataModel

{
    /// <summary>
    /// Represents the type of the monitor, i.e. the description and the generic properties of that monitor.
    /// </summary>
    class Int32MonitorType : BaseMonitorType
    {
        /// <summary>
        /// getter, setter for  AbsoluteMaximum  property
        /// </summary>
        public int AbsoluteMaximum { get; set; }

        /// <summary>
        /// getter, setter for AbsoluteMinimum property
        /// </summary>
        public int AbsoluteMinimum { get; set; }

        /// <summary>
        /// getter, setter for  DefaultValue  property
        /// </summary>
        public int DefaultValue { get; set; }

        /// <summary>
        /// getter, setter for SoftMaximum property
        /// </summary>
        public int SoftMaximum { get; set; }

        /// <summary>
        /// getter, setter for SoftMinimum property
        /// </summary>
        public int SoftMinimum { get; set; }

        /// <summary>
        /// getter, setter for  StepSize property
        /// </summary>
        public int StepSize { get; set; }

        /// <summary>
        /// getter, setter for Unit property
        /// </summary>
        public uint Unit { get; set; }


        /// <summary>
        /// extend copy constructor
        /// </summary>
        /// <param name="oldType"></param>
        public Int32MonitorType(Int32MonitorType oldType)
            : base(oldType)
        {
            if (oldType != null)
            {
                AbsoluteMaximum = oldType.AbsoluteMaximum;
                AbsoluteMinimum = oldType.AbsoluteMinimum;
                DefaultValue = oldType.DefaultValue;
                SoftMaximum = oldType.SoftMaximum;
                SoftMinimum = oldType.SoftMinimum;
                StepSize = oldType.StepSize;
                // Unit is copied here, but ImportFromMetaModel does not set it.
                Unit = oldType.Unit;
            }

        }

        public Int32MonitorType()
            : base()
        {
        }

        public void ImportFromMetaModel(X1MetaParamTypeInt32 typeI32)
        {
            if (typeI32 != null)
            {
                AbsoluteMaximum = typeI32.abs_maximum;
                AbsoluteMinimum = typeI32.abs_minimum;
                DefaultValue = typeI32.default_val;
                SoftMaximum = typeI32.soft_maximum;
                SoftMinimum = typeI32.soft_minimum;
                StepSize = typeI32.step_size;
                // pt_common and mon_attr are followed without null checks, unlike the outer
                // argument.
                AllwaysRegistrable = typeI32.pt_common.mon_attr.allwaysregistrable;
            }
        }

    }
}
