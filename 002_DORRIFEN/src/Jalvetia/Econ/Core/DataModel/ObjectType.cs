/*
 * Zero marks an invalid object; values one to six name CANopen communication object kinds.
 */
namespace Jalvetia.Econ.Core.DataModel
{
    public enum ObjectType
    {
        OBJECT_TYPE_INVALID = 0,
        OBJECT_TYPE_RPDO = 1,
        OBJECT_TYPE_TPDO = 2,
        OBJECT_TYPE_CSDO = 3,
        OBJECT_TYPE_SSDO = 4,
        OBJECT_TYPE_MRPDO = 5,
        OBJECT_TYPE_MTPDO = 6
    }
}
