/*
 * Builds the settings menu model from X1MenuNode and X1MenuLeaf records in the same way as
 * MonitorValueTree. CreateParamDict first fills a static guid-to-parameter dictionary from a
 * ModelRoot; BuildSubNodesList and BuildNode then recurse, keeping only nodes with surviving
 * content and sorting each level by Order. Node names come from a SystemLanguageStorage text
 * lookup, with the text guid in hex as fallback. Unresolved leaves are kept under a hex
 * placeholder name and reported with Debug.WriteLine.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

using jalvetia.x1menutree.v00;

using Jalvetia.Econ.Core.DataModel;

namespace Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic {
    public static class ParameterValueTree {
        
        #region Internal Methods

        /// <summary>
        /// textContainer is dereferenced only when aNodes has entries, and is passed unchanged down
        /// every level of the recursion.
        /// </summary>
        internal static List<MenuModelNode> BuildSubNodesList(List<X1MenuNode> aNodes 
            , SystemLanguageStorage textContainer)
        {
            if (null == aNodes || 0 == aNodes.Count)
            {
                return null;
            }

            List<MenuModelNode> result = new List<MenuModelNode>(aNodes.Count);
            foreach (X1MenuNode node in aNodes)
            {
                MenuModelNode aCurrentNode = new MenuModelNode(node);

                // A blank or whitespace text falls back to TextGuid as eight lowercase hex digits,
                // so text guid 4096 gives the name "00001000".
                string aDefault = textContainer.GetTextFromDictionary(node.textguid);
                if (!string.IsNullOrWhiteSpace(aDefault)) {
                    aCurrentNode.Name = aDefault;
                } else {
                    aCurrentNode.Name = aCurrentNode.TextGuid.ToString("x8");
                }
                //Functional block contain submenu with list or simply list.
                if (BuildNode(aCurrentNode, node.leafs, node.sub_nodes, textContainer)) {
                    // Added only when BuildNode attached at least one parameter or surviving
                    // child.
                    result.Add(aCurrentNode);
                }
            }

            result.Sort(MenuModelEntry.CompareByOrder);
            return result;
        }

        #endregion

        #region Private Methds

        /// <summary>
        /// Same four-way layout as in MonitorValueTree: nothing, parameters only, subnodes only
        /// (HiddenNodes when AsTable, otherwise SubEntries), or a mix whose placement depends on
        /// how often the entry type changes along the Order-sorted list.
        /// </summary>
        private static bool BuildNode(MenuModelNode node, List<X1MenuLeaf> leafs, List<X1MenuNode> sub_nodes
            , SystemLanguageStorage textContainer)
        {
            // No subnodes and no Params
            if ((null == leafs || 0 == leafs.Count) && (null == sub_nodes || 0 == sub_nodes.Count))
            {
                //Node does not has anything.
                return false;
            }

            // Every leaf yields a param, so this is null only when leafs was null or empty.
            List<MenuModelParam> nodeParams = BuildItemsList(leafs);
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

            // sub_nodes is non-empty here, so the recursive result is a list, though it may be
            // empty if every child was dropped.
            List<MenuModelNode> subNodes = BuildSubNodesList(sub_nodes, textContainer);
            if (null == nodeParams || 0 == nodeParams.Count)
            {
                // Only Subnodes
                if (null == subNodes || 0 == subNodes.Count)
                {
                    //Node does not has anything (that we have created).
                    return false;
                }
                // AsTable matters only when there are no parameters; in the mixed case below,
                // children go to SubEntries either way.
                if (node.AsTable)
                {
                    node.HiddenNodes = subNodes;
                }
                else
                {
                    node.SubEntries = new ObservableCollection<MenuModelEntry>(subNodes);
                }
                return true;
            }

            List<MenuModelEntry> allSortedEntries = new List<MenuModelEntry>();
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
            allSortedEntries.Sort(MenuModelEntry.CompareByOrder);

            //Checks if all its contents are only parameters or only subnodes or both.
            Type currentType = null;
            // Counts boundaries where neighbouring entries differ in type; orders param 1, node 2,
            // node 3, param 4 give two boundaries.
            int CountChangedType = 0;
            foreach (MenuModelEntry item in allSortedEntries)
            {
                Type itemType = item.GetType();
                if(currentType != null)
                {
                    if (currentType != itemType)
                    {
                        CountChangedType++;
                    }
                }
                currentType = itemType;                
            }

            // Zero or one boundary means parameters and children sit in separate runs and are
            // stored apart, parameters in Leafs and child nodes in SubEntries.
            if (CountChangedType <= 1)
            {
                // Both Leafs and Subnodes (Mixed list), but all parameters at start and subnodes at end (or viceversa)
                node.Leafs = nodeParams;
                node.SubEntries = new ObservableCollection<MenuModelEntry>(subNodes);
                return true;
            }

            // Params and SubNode sorted and combined.
            node.SubEntries = new ObservableCollection<MenuModelEntry>(allSortedEntries);

            // With two or more boundaries the interleaved sorted list became SubEntries, so the
            // Order sequence is kept across both kinds.
            return true;
        }

        /// <summary>
        /// Shared static lookup from parameter guid to parameter, replaced wholesale by
        /// CreateParamDict; until then it is empty and every leaf falls back to its hex name.
        /// </summary>
        private static Dictionary<uint, BaseParameter> _paramDictionary = new Dictionary<uint, BaseParameter>();
        /// <summary>
        /// Creates one MenuModelParam per leaf, resolves child_guid in the dictionary and sorts the
        /// result by Order; returns null for null or empty input.
        /// </summary>
        private static List<MenuModelParam> BuildItemsList(List<X1MenuLeaf> leafs) {
            if (null == leafs || 0 == leafs.Count) {
                return null;
            }

            Dictionary<uint, BaseParameter> dict = _paramDictionary;
            BaseParameter addpar;
            List<MenuModelParam> result = new List<MenuModelParam>(leafs.Count);
            foreach (X1MenuLeaf currentParamLeaf in leafs) {
                MenuModelParam newParamToAdd = new MenuModelParam(currentParamLeaf);
   
                addpar = null;
                // A missing guid keeps the leaf under a name such as "@P: 0000002a" for guid 42
                // and writes a debug trace, so mismatched menu and parameter definitions stay
                // visible.
                if (dict.TryGetValue(currentParamLeaf.child_guid, out addpar)) {
                    newParamToAdd.Name = GetParamNameWithTypeFallback(addpar);
                    newParamToAdd.Param = addpar;
                } else {
                    // operator has create settingsview and settingsnodes not in sync
                    //trace error
                    newParamToAdd.Name ="@P: " + newParamToAdd.ChildGuid.ToString("x8");
                    Debug.WriteLine("Unable find parameter with guid='" + newParamToAdd.ChildGuid.ToString("x8") + "'");
                }

                result.Add(newParamToAdd);
            }

            result.Sort(MenuModelEntry.CompareByOrder);
            return result;
        }

        /// <summary>
        /// Resolves the name: "-null-" for null, the parameter's own name when DisplayNameTextGuid
        /// is nonzero, otherwise the type reference's name for Int32, Enum, Float or String
        /// parameters.
        /// </summary>
        private static string GetParamNameWithTypeFallback(BaseParameter addpar) {
            if (null == addpar) {
                return "-null-";
            }

            if (0 != addpar.DisplayNameTextGuid) {
                // The parameter does have its own name!!
                return addpar.ActLangDisplayName;
            }

            BaseParameterType aTypeRef = null;
            // Unlike MonitorValueTree, an unhandled DataType sets no reference and raises no
            // assertion; each cast still assumes the concrete class matches DataType.
            switch (addpar.DataType) {
                case ParameterDataType.Int32: {
                        Int32Parameter intAddPar = (Int32Parameter)addpar;
                        aTypeRef = intAddPar.Int32ParamTypeRef;
                        break;
                    }
                case ParameterDataType.Enum: {
                        EnumParameter emumAddPar = (EnumParameter)addpar;
                        aTypeRef = emumAddPar.EnumParamTypeRef;
                        break;
                    }
                case ParameterDataType.Float: {
                        Float32Parameter emumAddPar = (Float32Parameter)addpar;
                        aTypeRef = emumAddPar.Float32ParamTypeRef;
                        break;
                    }
                case ParameterDataType.String: {
                    StringParameter stringPar = (StringParameter) addpar;
                    aTypeRef = stringPar.StringTypeRef;
                        break;
                    }
            }
            // A null type reference, whether from an unhandled DataType or an unset reference,
            // gives the fixed unknown-type text.
            return aTypeRef == null ? "?Param has unkn.type!" : aTypeRef.ActLangDisplayName;
        }

        #endregion

        #region Buffers

        /// <summary>
        /// CreateParamDict used to make a dict from parameters, which is build on init
        /// </summary>
        /// <param name="aModelRoot"></param>
        public static void CreateParamDict(ModelRoot aModelRoot)
        {
            // Returns early, keeping the earlier dictionary, when the root is null or reports no
            // parameters.
            if (null == aModelRoot || 0 == aModelRoot.CountOfParams)
            {
                return;
            }
            
            // Filled locally and assigned at the end, so the previous dictionary stays in effect
            // if building throws.
            Dictionary<uint, BaseParameter> dict = new Dictionary<uint, BaseParameter>();
            
            foreach (var block in aModelRoot.FuncBlocksAndArraysByGuid)
            {
                // A value that is not a FunctionalBlock is cast to FunctionalBlockArray, and its
                // member blocks are flattened into the same dictionary.
                FunctionalBlock fBlocks = block.Value as FunctionalBlock;
                if (fBlocks != null)
                {
                    if (null != fBlocks.ParamsByGuid)
                    {
                        foreach (var item in fBlocks.ParamsByGuid)
                        {
                            BaseParameter p = item.Value;
                            // Add throws on a repeated guid, so a guid shared by two blocks aborts
                            // the whole rebuild.
                            dict.Add(p.Guid, p);
                        }
                    }
                }
                else
                {
                    // in case of FuncionalBlockArray 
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

        #endregion
    }
}
