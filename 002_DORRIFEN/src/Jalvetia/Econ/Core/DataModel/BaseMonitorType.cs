/*
 * Describes a monitor type shared by the int, float and enum monitor types. It adds the
 * AllwaysRegistrable flag to the parameter type and copies the access and reference fields when a
 * type is cloned.
 */
using jalvetia.x1menutree.v00;
using jalvetia.x1meta;


namespace Jalvetia.Econ.Core.DataModel
{
    public class BaseMonitorType : BaseParameterType
    {
        /// <summary>
        /// get or set flag AllwaysRegistrable
        /// </summary>
        public bool AllwaysRegistrable { get; set; }

        /// <summary>
        /// extend copy constructor
        /// </summary>
        /// <param name="aBaseMonitorType"></param>
        public BaseMonitorType(BaseMonitorType aBaseMonitorType) : base(aBaseMonitorType)
        {
            // A null source keeps the defaults set by the base constructor. Otherwise the access
            // mode, parent, access groups and flag are carried over, so the copy describes the
            // same monitor.
            if (aBaseMonitorType != null)
            {
                AccessMode = aBaseMonitorType.AccessMode;
                BaseParentRef = aBaseMonitorType.BaseParentRef;
                FbtRef = aBaseMonitorType.FbtRef;
                ReadAccessGroup = aBaseMonitorType.ReadAccessGroup;
                WriteAccessGroup = aBaseMonitorType.WriteAccessGroup;
                AllwaysRegistrable = aBaseMonitorType.AllwaysRegistrable;
            }
        }

        public BaseMonitorType()
            : base()
        {

        }
    }
}
