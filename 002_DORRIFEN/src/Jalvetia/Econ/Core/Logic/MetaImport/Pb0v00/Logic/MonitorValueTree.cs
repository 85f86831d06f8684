/*
 * Turns a tree of MonitorNode and MonitorLeaf records into MonitorModelNode and MonitorModelParam
 * entries. CreateParamDict must run first: it fills a static guid-to-parameter dictionary from the
 * functional blocks of a MonitorRoot, and each leaf is resolved against that dictionary.
 * BuildSubNodesList and BuildNode recurse into each other, so a node is kept only when something
 * below it survives, and every list built is sorted by Order. A later CreateParamDict replaces the
 * shared dictionary for all further builds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

using jalvetia.monitortree;

using Jalvetia.Econ.Core.DataModel;

namespace Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic
{
    public static class MonitorValueTree
    {
        #region Internal Methods

        /// <summary>
        /// Returns null only for a null or empty input; when nodes exist but every one is dropped
        /// the result is an empty list, which the mixed case in BuildNode relies on.
        /// </summary>
        internal static List<MonitorModelNode> BuildSubNodesList(List<MonitorNode> aNodes)
        {
            if (null == aNodes || 0 == aNodes.Count)
            {
                return null;
            }

            List<MonitorModelNode> result = new List<MonitorModelNode>(aNodes.Count);
            foreach (MonitorNode node in aNodes)
            {
                // Copies the raw node's fields; AsTable becomes true for any nonzero asTable
                // value, and EqualCondition is taken from VisibleConditionSpecified.
                MonitorModelNode currentNode = new MonitorModelNode
                {
                    Guid = node.guid,
                    TextGuid = node.textguid,
                    Order = node.order,
                    IconGuid = node.icon_guid,
                    AsTable = (node.asTable != 0),
                    HideIfNotPresentGuid = node.HideIfDeviceNotPresent,
                    VisibleReference = node.VisibleReference,
                    VisibleValue = node.VisibleValue,
                    EqualCondition = node.VisibleConditionSpecified,
                    Refresh = node.Refresh,
                };

                var text = "Text Unavailable MonitorValueTree!!";
                if (!string.IsNullOrWhiteSpace(text))
                {
                    currentNode.Name = text;
                }
                else
                {
                    currentNode.Name = currentNode.TextGuid.ToString("x8");
                }

                // A node is added only if BuildNode attached parameters or surviving subnodes to
                // it, so empty branches vanish from the result.
                if (BuildNode(currentNode, node.leafs, node.sub_nodes))
                {
                    result.Add(currentNode);
                }
            }

            result.Sort(MonitorModelEntry.CompareByOrder);
            return result;
        }

        #endregion

        #region Private Methds

        /// <summary>
        /// Fills node from its raw leafs and sub_nodes and returns whether anything was attached.
        /// Four cases: nothing at all; parameters only, stored in Leafs; subnodes only, stored in
        /// HiddenNodes for an AsTable node or SubEntries otherwise; or both, where the layout
        /// depends on how the two kinds interleave by Order.
        /// </summary>
        private static bool BuildNode(MonitorModelNode node, List<MonitorLeaf> leafs, List<MonitorNode> sub_nodes)
        {
            // No subnodes and no Params
            if ((null == leafs || 0 == leafs.Count) && (null == sub_nodes || 0 == sub_nodes.Count))
            {
                //Node does not has anything.
                return false;
            }

            // BuildItemsList turns every leaf into a param, found or not, so nodeParams is null or
            // empty here only when leafs was.
            List<MonitorModelParam> nodeParams = BuildItemsList(leafs);
            if (null == sub_nodes || 0 == sub_nodes.Count)
            {
                // Only Params
                if (null == nodeParams || 0 == nodeParams.Count)
                {
                    //Node does not have anything (that we have created).
                    return false;
                }

                node.Leafs = nodeParams;
                return true;
            }

            // Because sub_nodes is non-empty here, the recursive result is a list, possibly empty,
            // but not null.
            List<MonitorModelNode> subNodes = BuildSubNodesList(sub_nodes);
            if (null == nodeParams || 0 == nodeParams.Count)
            {
                // Only Subnodes
                if (null == subNodes || 0 == subNodes.Count)
                {
                    //Node does not has anything (that we have created).
                    return false;
                }

                // AsTable is consulted only in this subnodes-only case; a table node's children go
                // to HiddenNodes instead of SubEntries.
                if (node.AsTable)
                {
                    node.HiddenNodes = subNodes;
                }
                else
                {
                    node.SubEntries = new ObservableCollection<MonitorModelEntry>(subNodes);
                }
                return true;
            }

            // Both parameters and child nodes exist in the input from here on, so both kinds are
            // merged into one list to see how they interleave by Order.
            List<MonitorModelEntry> allSortedEntries = new List<MonitorModelEntry>();
            if (nodeParams != null && nodeParams.Count > 0)
                allSortedEntries.AddRange(nodeParams);
            if (subNodes != null && subNodes.Count > 0)
                allSortedEntries.AddRange(subNodes);

            if (allSortedEntries.Count == 0)
            {
                // No childs node to add.
                Debug.Assert(false, "All sub entries and their parameters are empty!! Unexepcted!!");
                return false;
            }
            allSortedEntries.Sort(MonitorModelEntry.CompareByOrder);

            //Checks if all its contents are only parameters or only subnodes or both.
            Type currentType = null;
            // Counts how often the runtime type switches between neighbours in the sorted list;
            // orders P1, P2, N3 give one switch, while P1, N2, P3 give two.
            int CountChangedType = 0;
            foreach (MonitorModelEntry item in allSortedEntries)
            {
                Type itemType = item.GetType();
                if (currentType != null)
                {
                    if (currentType != itemType)
                    {
                        CountChangedType++;
                    }
                }
                currentType = itemType;
            }

            // At most one switch means parameters and subnodes form two solid runs and are kept
            // apart in Leafs and SubEntries; when every subnode was dropped, subNodes is empty,
            // the count is zero and SubEntries becomes an empty collection.
            if (CountChangedType <= 1)
            {
                // Both Leafs and Subnodes (Mixed list), but all parameters at start and subnodes at end (or viceversa)
                node.Leafs = nodeParams;
                node.SubEntries = new ObservableCollection<MonitorModelEntry>(subNodes);
                return true;
            }

            // Params and SubNode sorted and combined.
            node.SubEntries = new ObservableCollection<MonitorModelEntry>(allSortedEntries);

            // Two or more switches mean the kinds alternate, so the full sorted mix goes into
            // SubEntries and Leafs is not assigned.
            return true;
        }

        /// <summary>
        /// Makes one MonitorModelParam per leaf, never skipping one, resolves each child_guid
        /// against the CreateParamDict dictionary and sorts by Order; returns null for a null or
        /// empty input.
        /// </summary>
        private static List<MonitorModelParam> BuildItemsList(List<MonitorLeaf> leafs)
        {
            if (null == leafs || 0 == leafs.Count)
            {
                return null;
            }

            // The static field is read once, so the whole list is resolved against one dictionary
            // instance.
            Dictionary<uint, BaseParameter> dict = _paramDictionary;
            BaseParameter addpar;
            List<MonitorModelParam> result = new List<MonitorModelParam>(leafs.Count);
            foreach (MonitorLeaf currentParamLeaf in leafs)
            {
                MonitorModelParam newParamToAdd = new MonitorModelParam
                {
                    ChildGuid = currentParamLeaf.child_guid,
                    Order = currentParamLeaf.order
        };
                addpar = null;
                // A found parameter supplies both the name and the Param reference; a missing one
                // leaves Param unset and is named by its guid in eight lowercase hex digits, so
                // guid 255 gives "@P: 000000ff".
                if (dict.TryGetValue(currentParamLeaf.child_guid, out addpar))
                {
                    newParamToAdd.Name = GetParamNameWithTypeFallback(addpar);
                    newParamToAdd.Param = addpar;
                }
                else
                {
                    //cannot find parameter
                    newParamToAdd.Name = "@P: " + newParamToAdd.ChildGuid.ToString("x8");
                }

                result.Add(newParamToAdd);
            }

            result.Sort(MonitorModelEntry.CompareByOrder);
            return result;
        }
   
        /// <summary>
        /// Chooses a name: empty for null, the parameter's own ActLangDisplayName when
        /// DisplayNameTextGuid is nonzero, else the display name of its type reference for Int32,
        /// Enum and Float values; any other DataType trips a debug assertion and yields an empty
        /// string.
        /// </summary>
        private static string GetParamNameWithTypeFallback(BaseParameter addpar)
        {
            if (null == addpar)
            {
                return string.Empty;
            }

            if (0 != addpar.DisplayNameTextGuid)
            {
                // The parameter does have its own name!!
                return addpar.ActLangDisplayName;
            }

            // Each cast assumes DataType matches the concrete monitor value class; a mismatch
            // throws InvalidCastException.
            switch (addpar.DataType)
            {
                case ParameterDataType.Int32:
                    {
                        Int32MonitorValue intAddPar = (Int32MonitorValue)addpar;
                        return intAddPar.Int32ParamTypeRef.ActLangDisplayName;
                    }
                case ParameterDataType.Enum:
                    {
                        EnumMonitorValue emumAddPar = (EnumMonitorValue)addpar;
                        return emumAddPar.EnumParamTypeRef.ActLangDisplayName;
                    }
                case ParameterDataType.Float:
                    {
                        Float32MonitorValue emumAddPar = (Float32MonitorValue)addpar;
                        return emumAddPar.Float32ParamTypeRef.ActLangDisplayName;
                    }
                default:
                    {
                        Debug.Assert(false, "Unkn.Type!!");
                        break;
                    }
            }

            return string.Empty;
        }

        #endregion
        #region Buffers

        /// <summary>
        /// CreateParamDict used to make a dict from parameters, which is build on init
        /// </summary>
        /// <param name="aModelRoot"></param>
        public static void CreateParamDict(MonitorRoot aModelRoot)
        {
            // A null root or null block map returns early and keeps the previous dictionary, so
            // lookups continue against the older data.
            if (null == aModelRoot)
            {
                return;
            }
            if (null == aModelRoot.FuncBlocksAndArraysByGuid)
            {
                return;
            }
            // Built in a local and published only at the end, so an exception midway leaves the
            // old dictionary in place.
            Dictionary<uint, BaseParameter> dict = new Dictionary<uint, BaseParameter>();

            foreach (var block in aModelRoot.FuncBlocksAndArraysByGuid)
            {
                
                // A value that is not a FunctionalBlock is cast to FunctionalBlockArray in the
                // else branch and its member blocks are flattened into the same dictionary.
                FunctionalBlock fBlocks = block.Value as FunctionalBlock;
                if (fBlocks != null)
                {
                    if (null != fBlocks.ParamsByGuid)
                    {
                        foreach (var item in fBlocks.ParamsByGuid)
                        {
                            BaseParameter p = item.Value;
                            // Dictionary.Add throws ArgumentException on a repeated guid, so
                            // parameter guids must be unique across all blocks and arrays.
                            dict.Add(p.Guid, p);
                        }
                    }
                }
                else
                {
                    FunctionalBlockArray arrBlocks = (FunctionalBlockArray)block.Value;

                    foreach (var funcBlock in arrBlocks.FnBlocksByGuid)
                    {
                        FunctionalBlock funcBlocks = funcBlock.Value;
                        if (null != funcBlocks.ParamsByGuid)
                        {
                            foreach (var item in funcBlocks.ParamsByGuid)
                            {
                                BaseParameter p = item.Value;
                                dict.Add(p.Guid, p);
                            }
                        }
                    }
                }
       
            }
            _paramDictionary = dict;
        }

       /// <summary>
       /// Starts empty, so a build run before CreateParamDict resolves no parameter and names every
       /// leaf by its hex guid.
       /// </summary>
       private static Dictionary<uint, BaseParameter> _paramDictionary = new Dictionary<uint, BaseParameter>();

        #endregion
    }
}
