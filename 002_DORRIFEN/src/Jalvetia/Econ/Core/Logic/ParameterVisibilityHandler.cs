/*
 * Decides whether menu and monitor items are hidden, using static state shared by all callers.
 * That state holds the hardware versions of the present devices, a switch that turns all hiding
 * off, and a list of parameter guids that visibility rules refer to. While the device list is
 * empty, as before DeviceData is set, every item with a HideIfNotPresentGuid is hidden.
 * AddVisibilityOptionParameterIfExists walks a menu node to register the guids. The IsHidden
 * overloads look up the referenced parameter in a ModelRoot or MonitorRoot and compare its current
 * enum or int value with the item's condition.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Jalvetia.Econ.Core.DataModel;




using System.Collections.Generic;

namespace Jalvetia.Econ.Core.Logic
{
    public static class ParameterVisibilityHandler
    {

        /// <summary>
        /// Holds one HwVersion per device; its DeviceTypeGuid values are what HideIfNotPresentGuid
        /// is compared against.
        /// </summary>
        static List<X1HwVersionInfo> _deviceHwData = new List<X1HwVersionInfo>();
        /// <summary>
        /// While true, every IsHidden overload returns false at once, so nothing is hidden.
        /// </summary>
        static bool _visibilityOptionInactive = false;

        public static bool SetVisibilityOptionInactive
        {
            set
            {
                _visibilityOptionInactive = value;
            }
        }

        public static List<Jalvetia.Econ.Core.DataModel.X1TopoDevice> DeviceData
        {
            set
            {
                // The whole list is replaced on each set, and only each device's HwVersion is
                // kept, not the device objects.
                _deviceHwData = value.Select(device => device.HwVersion).ToList();
            }
        }

        /// <summary>
        /// Duplicates are kept out only by VisibilityOptionParameterAdd; the getter below returns
        /// this same list instance.
        /// </summary>
        public static List<uint> VisibilityOptionParameterGuidList = new List<uint>();

        public static List<uint> GetVisibilityOptionParameterGuidList
        {
            get
            {
                return VisibilityOptionParameterGuidList;
            }
        }

        /// <summary>
        /// Appends the guid only when the list does not yet hold it, so registering the same guid
        /// twice leaves one entry.
        /// </summary>
        public static void VisibilityOptionParameterAdd(uint aVisibilityOptionParameterGuid)
        {
            if (!VisibilityOptionParameterGuidList.Contains(aVisibilityOptionParameterGuid))
            {
                VisibilityOptionParameterGuidList.Add(aVisibilityOptionParameterGuid);
            }
        }

        /// <summary>
        /// Registers the VisibleReference guids found under a menu node, where 0 means no reference
        /// and is skipped. Hidden nodes of aMenuNode add only their own reference. The hidden nodes
        /// and nested sub entries of each sub entry are walked again by this method. A null
        /// argument returns at once, which also covers a nested entry that the as cast finds is not
        /// a MenuModelNode.
        /// </summary>
        internal static void AddVisibilityOptionParameterIfExists(MenuModelNode aMenuNode)
        {
            if (aMenuNode == null)
            {
                return;
            }

            if (aMenuNode.VisibleReference > 0)
            {
                VisibilityOptionParameterAdd(aMenuNode.VisibleReference);
            }
            if (aMenuNode.Leafs != null)
            {
                foreach (MenuModelParam leaf in aMenuNode.Leafs)
                {
                    if (leaf.VisibleReference > 0)
                    {
                        VisibilityOptionParameterAdd(leaf.VisibleReference);
                    }
                }
            }

            if (aMenuNode.HiddenNodes != null)
            {
                foreach (MenuModelNode node in aMenuNode.HiddenNodes)
                {
                    if (node.VisibleReference > 0)
                    {
                        VisibilityOptionParameterAdd(node.VisibleReference);
                    }
                }
            }

            if (aMenuNode.SubEntries != null)
            {
                foreach (MenuModelEntry subEntry in aMenuNode.SubEntries)
                {
                    // check for "visible" elements that define a hide reference other than hide if not present

                    if (subEntry.VisibleReference > 0)
                    {
                        VisibilityOptionParameterAdd(subEntry.VisibleReference);
                    }

                    // Each sub entry is cast directly to MenuModelNode, so a sub entry of any
                    // other type makes the cast throw InvalidCastException.
                    if (((MenuModelNode)subEntry).SubEntries != null)
                    {
                        foreach (MenuModelEntry entry in ((MenuModelNode)subEntry).SubEntries)
                        {
                            AddVisibilityOptionParameterIfExists(entry as MenuModelNode);
                        }
                    }

                    if (((MenuModelNode)subEntry).HiddenNodes != null)
                    {
                        foreach (MenuModelNode hiddenNode in ((MenuModelNode)subEntry).HiddenNodes)
                        {
                            AddVisibilityOptionParameterIfExists(hiddenNode);
                        }
                    }

                    if (((MenuModelNode)subEntry).Leafs != null)
                    {
                        foreach (MenuModelParam leaf in ((MenuModelNode)subEntry).Leafs)
                        {
                            if (leaf.VisibleReference > 0)
                            {
                                VisibilityOptionParameterAdd(leaf.VisibleReference);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in this order: the global switch, then device presence, then the enum
        /// condition. Example: with EqualCondition true and VisibleValue 2, an enum ActualValue of
        /// 3 hides the item and 2 shows it; with EqualCondition false the result is reversed. A
        /// reference that is not an EnumParameter, null included, never hides the item.
        /// </summary>
        internal static bool IsHidden(MenuModelParam aMenuLeafItem, ModelRoot aModelRoot)
        {
            if (_visibilityOptionInactive)
            {
                return false;
            }

            // first check if hide if not present is defined for a parameter or node and if the device is/is not prense as extension

            if (aMenuLeafItem.HideIfNotPresentGuid > 0 && !_deviceHwData.Any(deviceInfo => deviceInfo.DeviceTypeGuid == aMenuLeafItem.HideIfNotPresentGuid))
            {
                return true;
            }

            if (aMenuLeafItem.VisibleReference > 0)
            {
                EntityBase reference = GetParameterReference(aMenuLeafItem.VisibleReference, aModelRoot);

                if (reference is EnumParameter)
                {
                    EnumParameter refEnumParameter = (EnumParameter)reference;
                    if (aMenuLeafItem.EqualCondition && refEnumParameter.ActualValue != (UInt64)aMenuLeafItem.VisibleValue)
                        return true;
                    if (!aMenuLeafItem.EqualCondition && refEnumParameter.ActualValue == (UInt64)aMenuLeafItem.VisibleValue)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rules as the MenuModelParam overload, but the referenced parameter is looked up in
        /// the MonitorRoot.
        /// </summary>
        internal static bool IsHidden(MonitorModelParam aMenuLeafItem, MonitorRoot aModelRoot)
        {
            if (_visibilityOptionInactive)
            {
                return false;
            }

            // first check if hide if not present is defined for a parameter or node and if the device is/is not prense as extension

            if (aMenuLeafItem.HideIfNotPresentGuid > 0 && !_deviceHwData.Any(deviceInfo => deviceInfo.DeviceTypeGuid == aMenuLeafItem.HideIfNotPresentGuid))
            {
                return true;
            }

            if (aMenuLeafItem.VisibleReference > 0)
            {
                EntityBase reference = GetMonitorReference(aMenuLeafItem.VisibleReference, aModelRoot);

                if (reference is EnumParameter)
                {
                    EnumParameter refEnumParameter = (EnumParameter)reference;
                    if (aMenuLeafItem.EqualCondition && refEnumParameter.ActualValue != (UInt64)aMenuLeafItem.VisibleValue)
                        return true;
                    if (!aMenuLeafItem.EqualCondition && refEnumParameter.ActualValue == (UInt64)aMenuLeafItem.VisibleValue)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Int32 form of the rule: aAreEqual true hides when the value differs from aValue, and
        /// false hides when it equals it. Example: aValue 5 and ActualValue 5 hide the item only
        /// when aAreEqual is false. A guid of 0, or a parameter that is not an Int32Parameter,
        /// leaves the item shown.
        /// </summary>
        public static bool IsHidden(uint aParamGuid, int aValue, bool aAreEqual, ModelRoot aModelRoot)
        {
            if (_visibilityOptionInactive)
            {
                return false;
            }

            if (aParamGuid > 0)
            {
                EntityBase reference = GetParameterReference(aParamGuid, aModelRoot);

                if (reference != null && reference is Int32Parameter)
                {
                    if (!aAreEqual)
                        return ((Int32Parameter)reference).ActualValue == aValue;
                    else
                        return ((Int32Parameter)reference).ActualValue != aValue;
                }
            }
            return false;
        }

        /// <summary>
        /// Tests the enum condition before device presence and skips null entries in the device
        /// list; either failing check hides the node.
        /// </summary>
        internal static bool IsHidden(MenuModelNode aNode, ModelRoot aModelRoot)
        {
            // this method is called inside a loop that prepares visibility options fpr a menu structure. 
            // during switching of languages this visibility option is set to false as long as the new menu structure is not set up correctly.

            if (_visibilityOptionInactive)
            {
                return false;
            }

            if (aNode.VisibleReference > 0)
            {
                EntityBase reference = GetParameterReference(aNode.VisibleReference, aModelRoot);

                if (reference is EnumParameter)
                {
                    EnumParameter refEnumParameter = (EnumParameter)reference;
                    if (aNode.EqualCondition && refEnumParameter.ActualValue != (UInt64)aNode.VisibleValue)
                        return true;
                    if (!aNode.EqualCondition && refEnumParameter.ActualValue == (UInt64)aNode.VisibleValue)
                        return true;
                }
            }

            if (aNode.HideIfNotPresentGuid > 0 && !_deviceHwData.Any(deviceInfo => deviceInfo != null && deviceInfo.DeviceTypeGuid == aNode.HideIfNotPresentGuid))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When HideIfNotPresentGuid is set, device presence alone decides, and a present device
        /// shows the node without its VisibleReference being checked.
        /// </summary>
        internal static bool IsHidden(MonitorModelNode aNode, MonitorRoot aModelRoot)
        {
            // this method is called inside a loop that prepares visibility options fpr a menu structure. 
            // during switching of languages this visibility option is set to false as long as the new menu structure is not set up correctly.

            if (_visibilityOptionInactive)
            {
                return false;
            }

            // first check if hide if not present is defined for a parameter or node and if the device is/is not prense as extension

            if (aNode.HideIfNotPresentGuid > 0)
            {
                return !_deviceHwData.Any(deviceInfo => deviceInfo.DeviceTypeGuid == aNode.HideIfNotPresentGuid);

            }

            if (aNode.VisibleReference > 0)
            {
                EntityBase reference = GetMonitorReference(aNode.VisibleReference, aModelRoot);

                if (reference is EnumParameter)
                {
                    EnumParameter refEnumParameter = (EnumParameter)reference;
                    if (aNode.EqualCondition && refEnumParameter.ActualValue != (UInt64)aNode.VisibleValue)
                        return true;
                    if (!aNode.EqualCondition && refEnumParameter.ActualValue == (UInt64)aNode.VisibleValue)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns whatever ModelRoot.GetParameter writes to the out argument; the return value of
        /// GetParameter is not used.
        /// </summary>
        static EntityBase GetParameterReference(uint aParameterGuid, ModelRoot aModelRoot)
        {
            EntityBase parameter;

            aModelRoot.GetParameter(aParameterGuid, out parameter);
            return parameter;
        }

        /// <summary>
        /// MonitorRoot counterpart of GetParameterReference, used by the monitor overloads of
        /// IsHidden.
        /// </summary>
        static EntityBase GetMonitorReference(uint aParameterGuid, MonitorRoot aMonitorRoot)
        {
            EntityBase parameter;

            aMonitorRoot.GetParameter(aParameterGuid, out parameter);
            return parameter;
        }

    }
}
