/*
 * Computes CANopen COB-IDs for monitor values. GetCobId picks a table from the value's Guid and
 * CANtype, turns its deviceId into a node id with GetNodeId, and adds that id to the base for its
 * PDO number from GetTransmitCobId or GetReceiveCobId. GetUidType extracts a type field from a
 * guid, and IsStaticMonitorValue tests that field against a fixed set.
 */
#region Using Directives

using Jalvetia.Econ.Core.DataModel;

#endregion

namespace Jalvetia.Econ.Core.Comm.Monitors
{
    public class CanHelper
    {
        #region CobIds

        /// <summary>
        /// Bases for PDOs 1-4 are the predefined CANopen transmit bases. With g=(n-1)/4 and
        /// k=(n-1)%4, the base is 0x180+0x100*k+0x20*g; e.g. n=16 gives 0x180+0x300+0x60=0x4E0. A
        /// pdoId outside 1-16 leaves base 0, so only nodeId is returned. PDO 2 on node 3 gives
        /// 0x283.
        /// </summary>
        public static uint GetTransmitCobId(int pdoId, uint nodeId)
        {
            var cobId = 0u;

            switch (pdoId)
            {
                case 1:
                    cobId = 0x180;
                    break;
                case 2:
                    cobId = 0x280;
                    break;
                case 3:
                    cobId = 0x380;
                    break;
                case 4:
                    cobId = 0x480;
                    break;
                case 5:
                    cobId = 0x1a0 /* 416 */;
                    break;
                case 6:
                    cobId = 0x2a0 /* 672 */;
                    break;
                case 7:
                    cobId = 0x3a0 /* 928 */;
                    break;
                case 8:
                    cobId = 0x4a0 /* 1184 */;
                    break;
                case 9:
                    cobId = 0x1c0 /* 448 */;
                    break;
                case 10:
                    cobId = 0x2c0 /* 704 */;
                    break;
                case 11:
                    cobId = 0x3c0 /* 960 */;
                    break;
                case 12:
                    cobId = 0x4c0 /* 1216 */;
                    break;
                case 13:
                    cobId = 0x1e0 /* 480 */;
                    break;
                case 14:
                    cobId = 0x2e0 /* 736 */;
                    break;
                case 15:
                    cobId = 0x3e0 /* 992 */;
                    break;
                case 16:
                    cobId = 0x4e0 /* 1248 */;
                    break;
            }

            return cobId + nodeId;
        }

        /// <summary>
        /// Same layout as the transmit table from 0x200: base is 0x200+0x100*k+0x20*g, e.g. n=6
        /// gives 0x320. PDO 1 on node 2 gives 0x202, and a pdoId outside 1-16 returns nodeId alone.
        /// </summary>
        public static uint GetReceiveCobId(int pdoId, uint nodeId)
        {
            var cobId = 0u;

            switch (pdoId)
            {
                case 1:
                    cobId = 0x200;
                    break;
                case 2:
                    cobId = 0x300;
                    break;
                case 3:
                    cobId = 0x400;
                    break;
                case 4:
                    cobId = 0x500;
                    break;
                case 5:
                    cobId = 0x220 /* 544 */;
                    break;
                case 6:
                    cobId = 0x320 /* 800 */;
                    break;
                case 7:
                    cobId = 0x420 /* 1056 */;
                    break;
                case 8:
                    cobId = 0x520 /* 1312 */;
                    break;
                case 9:
                    cobId = 0x240 /* 576 */;
                    break;
                case 10:
                    cobId = 0x340 /* 832 */;
                    break;
                case 11:
                    cobId = 0x440 /* 1088 */;
                    break;
                case 12:
                    cobId = 0x540 /* 1344 */;
                    break;
                case 13:
                    cobId = 0x260 /* 608 */;
                    break;
                case 14:
                    cobId = 0x360 /* 864 */;
                    break;
                case 15:
                    cobId = 0x460 /* 1120 */;
                    break;
                case 16:
                    cobId = 0x560 /* 1376 */;
                    break;
            }

            return cobId + nodeId;
        }

        public static uint GetCobId(BaseMonitorValue aBaseMonitorValue)
        {
            bool isReceive;

            // CANtype is compared by its enum name text, not by value.
            var canType = aBaseMonitorValue.CANtype.ToString();

            // Static monitor values always use the transmit table, whatever their CANtype.
            if (IsStaticMonitorValue(aBaseMonitorValue.Guid))
            {
                isReceive = false;
            }
            else if (canType.Equals(ObjectType.OBJECT_TYPE_MRPDO.ToString()) ||
                     canType.Equals(ObjectType.OBJECT_TYPE_RPDO.ToString()))
            {
                isReceive = false;
            }
            else if (canType.Equals(ObjectType.OBJECT_TYPE_MTPDO.ToString()) || canType.Equals(ObjectType.OBJECT_TYPE_TPDO.ToString()))
            {
                isReceive = true;
            }
            else
            {
                // Any other CANtype yields 0 rather than a base plus node id.
                return 0;
            }

            if (isReceive)
            {
                // TPDO kinds go to GetReceiveCobId and RPDO kinds go to GetTransmitCobId, as the
                // flag set above decides.
                return GetReceiveCobId(aBaseMonitorValue.remoteServiceId, GetNodeId(aBaseMonitorValue.deviceId));
            }
            return GetTransmitCobId(aBaseMonitorValue.remoteServiceId, GetNodeId(aBaseMonitorValue.deviceId));
        }

        #endregion

        public static uint GetNodeId(uint deviceId)
        {
            // The unchecked cast is needed because the constant exceeds int.MaxValue; both sides
            // wrap to negative ints, and the difference is the small offset, e.g. deviceId
            // 0x8002000A gives 9 and returns 0xA.
            var deviceType = (int) deviceId - unchecked((int) 0x80020001);

            switch (deviceType)
            {
                case 0:
                    return 0x31;
                case 1:
                    return 0x2;
                case 3:
                    return 0xC;
                case 8:
                    return 0x1;
                case 9:
                    return 0xA;
                case 10:
                    return 0x3;
                case 12:
                    return 0x4;
                case 13:
                    return 0x8;
                case 15:
                    return 0xB;
                case 16:
                    return 0x7;
                case 18:
                    return 0x5;
                case 19:
                    return 0x6;
                case 20:
                case 23:
                    return 0x9;
            }

            // Offsets not listed, including negative ones, return 1000, which GetCobId then adds
            // to the table base.
            return 1000;
        }

        public static uint GetUidType(uint guid)
        {
            // Drops the top bit and the low 16 bits, giving 0-32767; e.g. 0x00DE1234 yields 0xDE,
            // which is 222.
            return (guid & 0x7FFF0000) >> 16;
        }

        public static bool IsStaticMonitorValue(uint guid)
        {
            // True for type fields 220-224 and 420-423.
            if (GetUidType(guid) == 222 || GetUidType(guid) == 220
                || GetUidType(guid) == 224 || GetUidType(guid) == 221
                || GetUidType(guid) == 223 || GetUidType(guid) == 422
                || GetUidType(guid) == 420 || GetUidType(guid) == 421
                || GetUidType(guid) == 423)
            {
                return true;
            }
            return false;
        }

    }
}
