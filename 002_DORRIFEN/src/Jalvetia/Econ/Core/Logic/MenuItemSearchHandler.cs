/*
 * Searches a menu tree for entries whose display text matches a search string. There are three
 * modes: substring, equality of the whole text, or regular expression, and each can be
 * case-sensitive or not. FilterMenuItemsBySearchString walks the main menus, and a main menu that
 * matches by its own text is kept whole. Otherwise its sub nodes are tested through TestSubNode,
 * which recurses via TestSubNodes and cuts leaf lists down to the matching leaves in place.
 * Compare holds the three-mode test shared by sub nodes and leaves. ProvideMenuItemsBySearchString
 * is a separate substring search over another menu model that returns a flat list of hits with
 * their positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities;

using jalvetia.x1menutree.v00;


namespace Jalvetia.Econ.Core.Logic
{
    public static class MenuItemSearchHandler
    {
        /// <summary>
        /// Returns the main menus that match, in input order. A main menu is first tested on its
        /// own text with the same three modes as Compare, written out inline. Failing that, the sub
        /// nodes that pass TestSubNode replace its sub_nodes and the main menu is kept. A main menu
        /// with neither kind of match is dropped, and expression takes precedence over wholeWord.
        /// </summary>
        internal static IEnumerable<X1MenuNode> FilterMenuItemsBySearchString(IEnumerable<X1MenuNode> menuTree, string searchItem, Jalvetia.Econ.Core.DataModel.ModelRoot modelRoot, Jalvetia.Econ.Core.DataModel.SystemLanguageStorage textContainer, bool matchCase, bool expression, bool wholeWord)
        {
            int l4Level = 0;
            List<X1MenuNode> newMenutreeNodes = new List<X1MenuNode>();

            foreach (var rootNode in menuTree)
            {
                // Each root is passed to the X1MenuNode constructor, and the rest of the method,
                // including the clearing of sub_nodes and leafs, works on the nodes this returns.
                newMenutreeNodes.Add(new X1MenuNode(rootNode));
            }

            List<X1MenuNode> resultMenuTree = new List<X1MenuNode>();
            if (newMenutreeNodes != null)
            {
                foreach (var mainEntry in newMenutreeNodes) // level 0 - Main Menus
                {
                    // First search W/O regex
                    if (!expression && !wholeWord && StringCompare.ContainSubstring(textContainer.GetTextFromDictionary(mainEntry.textguid), searchItem, matchCase))
                    {
                        resultMenuTree.Add(mainEntry);
                        continue;
                    }

                    // then search by whole text or regex
                    if (!expression && wholeWord)
                    {
                        string itemName = textContainer.GetTextFromDictionary(mainEntry.textguid);
                        itemName = !matchCase ? itemName.ToUpper() : itemName;
                        // searchItem itself is reassigned here. Once one main menu reaches this
                        // branch with matchCase false, later main menus and the sub node tests get
                        // the upper-cased text; Compare upper-cases it again in this mode, so the
                        // outcome is the same. Example: "pump" against "Pump" becomes "PUMP"
                        // against "PUMP" and matches.
                        searchItem = !matchCase ? searchItem.ToUpper() : searchItem;
                        if (itemName.Equals(searchItem))
                        {
                            resultMenuTree.Add(mainEntry);
                            continue;
                        }
                    }
                    else if (expression)
                    {
                        string itemName = textContainer.GetTextFromDictionary(mainEntry.textguid);
                        itemName = !matchCase ? itemName.ToUpper() : itemName;
                        // In pattern mode the pattern keeps its case and case is ignored through
                        // the regex options; an invalid pattern throws
                        // from Regex.IsMatch.
                        if (Regex.IsMatch(itemName, searchItem, !matchCase ? RegexOptions.IgnoreCase : RegexOptions.None))
                        {
                            resultMenuTree.Add(mainEntry);
                            continue;
                        }
                    }

                    if (mainEntry.sub_nodes != null)
                    {
                        // Where calls TestSubNode on every sub node, and TestSubNode cuts the leaf
                        // lists of matching nodes as a side effect, so this call both selects and
                        // trims.
                        List<X1MenuNode> subEntries = mainEntry.sub_nodes.Where(subentry => { return TestSubNode(subentry, textContainer, searchItem, matchCase, expression, wholeWord); }).ToList();

                        if (subEntries.Count() > 0)
                        {
                            // subEntries was materialised with ToList before this, so clearing
                            // sub_nodes does not empty it; the existing list object is refilled
                            // rather than replaced.
                            mainEntry.sub_nodes.Clear();
                            mainEntry.sub_nodes.AddRange(subEntries);
                            resultMenuTree.Add(mainEntry);
                            continue;
                        }
                    }
                    l4Level++;
                }
            }
            return resultMenuTree;
        }

        /// <summary>
        /// True when at least one node passes TestSubNode. The predicate runs for every node rather
        /// than stopping at the first hit, so each matching node gets its leafs trimmed.
        /// </summary>
        private static bool TestSubNodes(List<X1MenuNode> subentries, Jalvetia.Econ.Core.DataModel.SystemLanguageStorage textContainer, string searchItem, bool matchCase = false, bool expression = false, bool wholeWord = false)
        {
            if (subentries.Where(subnode => { return TestSubNode(subnode, textContainer, searchItem, matchCase, expression, wholeWord); }).ToList().Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Decides whether a sub node is kept, in this order: a descendant sub node matches, its
        /// own text matches, or a leaf's parameter display name matches. Only the third case
        /// changes the node, replacing its leafs with the matching ones. In the first two cases its
        /// own leafs stay as they are, and non-matching nested sub nodes are not removed in any
        /// case.
        /// </summary>
        private static bool TestSubNode(X1MenuNode subnode, SystemLanguageStorage textContainer, string searchItem, bool matchCase = false, bool expression = false, bool wholeWord = false)
        {
            // if menu item contains sub nodes. call recursive search function for sub nodes
            if (subnode.sub_nodes.Any() && TestSubNodes(subnode.sub_nodes, textContainer, searchItem, matchCase, expression, wholeWord))
                return true;

            // if aItem contains specific text
            if (Compare(textContainer.GetTextFromDictionary(subnode.textguid), searchItem, matchCase, expression, wholeWord))
            {
                return true;
            }

            // get all leafs by equal string match/ contains string match/ regular expression matching
            if (subnode.leafs.Count > 0)
            {
                // Leaves without a ChildReference never match. Example: leaves "Flow", "Flow
                // limit" and "Pressure" searched for "flow" with wholeWord true and matchCase
                // false keep only "Flow", since both sides are upper-cased and compared for
                // equality.
                List<X1MenuLeaf> resultLeafs = subnode.leafs.Where(leaf =>
                {
                    if (leaf.ChildReference != null)
                    {
                        StringCompare.ContainSubstring(leaf.ChildReference.ActLangDisplayName, searchItem, matchCase);
                        return Compare(leaf.ChildReference.ActLangDisplayName, searchItem, matchCase, expression, wholeWord);
                    }
                    return false;
                }).ToList();

                // if we found any leafs with that text, save it only, all other leafs will be removed
                if (resultLeafs.Any())
                {
                    subnode.leafs.Clear();
                    subnode.leafs.AddRange(resultLeafs);
                    return true;
                }
                else return false;
            }

            // A node with no leaves is kept only through the two earlier checks.
            return false;
        }

        /// <summary>
        /// The flags pick exactly one mode: expression wins over wholeWord, wholeWord alone needs
        /// the full text to be equal, and neither flag gives the substring test. A failed test in
        /// the chosen mode returns false and does not fall through to another mode. Example:
        /// comparer "Temperature", search "temp", matchCase false: whole-word compares
        /// "TEMPERATURE" with "TEMP" and fails, and regex mode matches because of IgnoreCase.
        /// </summary>
        private static bool Compare(string comparer, string searchItem, bool matchCase, bool expression, bool wholeWord)
        {
            if (!expression && !wholeWord && StringCompare.ContainSubstring(comparer, searchItem, matchCase))
            {
                return true;
            }
            else if (!expression && wholeWord)
            {
                comparer = !matchCase ? comparer.ToUpper() : comparer;
                searchItem = !matchCase ? searchItem.ToUpper() : searchItem;

                if (comparer.Equals(searchItem))
                {
                    return true;
                }
            }
            else if (expression)
            {
                comparer = !matchCase ? comparer.ToUpper() : comparer;
                if (Regex.IsMatch(comparer, searchItem, !matchCase ? RegexOptions.IgnoreCase : RegexOptions.None))
                {
                    return true;
                }
            }
            return false;
        }

        #region OLD Search Method

        /// <summary>
        /// Makes one MenuItemDefinition per hit, with matchCase false throughout. It searches main
        /// menus, their sub entries, the hidden nodes of sub entries as grid columns, their leaves
        /// as grid rows, and the direct leaves of sub entries as parameters. One entry can give
        /// several definitions, and MenuEntry is always the main menu that holds the hit. A null
        /// aMenuTree gives an empty list.
        /// </summary>
        internal static List<MenuItemDefinition> ProvideMenuItemsBySearchString(IEnumerable<MenuModelNode> aMenuTree, string aSearchItem, ModelRoot aModelRoot, SystemLanguageStorage textContainer)
        {
            // l4Level counts main menus and l5Level counts sub entries within the current main
            // menu. Both grow for every entry, matching or not, so they are tree positions.
            // Example: a hit on the second leaf of the third hidden node of the first sub entry of
            // the second main menu gets MainMenuLevel 1, SubMenuLevel 0, ColumnIndex 2 and
            // CellIndex 1.
            int l4Level = 0;
            List<MenuItemDefinition> resultItems = new List<MenuItemDefinition>();
            if (aMenuTree != null)
            {
                foreach (MenuModelNode mainEntry in aMenuTree) // level 0 - Main Menus
                {
                    int l5Level = 0;
                    if (StringCompare.ContainSubstring(textContainer.GetTextFromDictionary(mainEntry.TextGuid), aSearchItem, false))
                    {
                        resultItems.Add(new MenuItemDefinition()
                        {
                            MenuEntry = mainEntry,
                            MainMenuLevel = l4Level,
                            DefinitionType = MenuItemDefinitionType.MainMenu
                        });
                    }

                    if (mainEntry.SubEntries != null)
                    {
                        foreach (MenuModelEntry subEntryForGrids in mainEntry.SubEntries) // sub menu
                        {
                            if (StringCompare.ContainSubstring(textContainer.GetTextFromDictionary(subEntryForGrids.TextGuid), aSearchItem, false))
                            {
                                resultItems.Add(new MenuItemDefinition()
                                {
                                    MenuEntry = mainEntry,
                                    MainMenuLevel = l4Level,
                                    SubMenuLevel = l5Level,
                                    DefinitionType = MenuItemDefinitionType.SubMenu
                                });
                            }

                            int columnIndex = 0;

                            // Only sub entries that are MenuModelNode have hidden nodes and leaves
                            // to search; other entry types are matched on their text alone.
                            if (subEntryForGrids is MenuModelNode && ((MenuModelNode)subEntryForGrids).HiddenNodes != null)
                                foreach (MenuModelNode hiddenNode in ((MenuModelNode)subEntryForGrids).HiddenNodes)
                                {
                                    if (StringCompare.ContainSubstring(textContainer.GetTextFromDictionary(hiddenNode.TextGuid), aSearchItem, false))
                                    {
                                        resultItems.Add(new MenuItemDefinition()
                                        {
                                            MenuEntry = mainEntry,
                                            MainMenuLevel = l4Level,
                                            SubMenuLevel = l5Level,
                                            DefinitionType = MenuItemDefinitionType.GridColumn,
                                            AsTable = true
                                        });
                                    }
                                    int cellIndex = 0;

                                    if (hiddenNode != null && hiddenNode.Leafs != null)
                                        foreach (MenuModelParam leaf in hiddenNode.Leafs)
                                        {
                                            BaseParameter param = (BaseParameter)aModelRoot.GetParameterRef(leaf.ChildGuid);

                                            if (StringCompare.ContainSubstring(aModelRoot.GetParameterRef(leaf.ChildGuid).ActLangDisplayName, aSearchItem, false))
                                            {
                                                resultItems.Add(new MenuItemDefinition()
                                                {
                                                    MenuEntry = mainEntry,
                                                    ConcerningParameter = leaf.Param,
                                                    MainMenuLevel = l4Level,
                                                    SubMenuLevel = l5Level,
                                                    CellIndex = cellIndex,
                                                    ColumnIndex = columnIndex,
                                                    DefinitionType = MenuItemDefinitionType.GridRow,
                                                    AsTable = true
                                                });
                                            }
                                            cellIndex++;
                                        }
                                    columnIndex++;
                                }

                            if (subEntryForGrids is MenuModelNode && ((MenuModelNode)subEntryForGrids).Leafs != null)
                                foreach (MenuModelParam leaf in ((MenuModelNode)subEntryForGrids).Leafs) // grid items, columns
                                {
                                    string paramName = leaf.Name;

                                    // A leaf's Name is used when set; otherwise its text is looked
                                    // up by a positive TextGuid.
                                    if (string.IsNullOrEmpty(paramName) && leaf.TextGuid > 0)
                                        paramName = textContainer.GetTextFromDictionary(leaf.TextGuid);

                                    if (StringCompare.ContainSubstring(paramName, aSearchItem, false))
                                    {
                                        resultItems.Add(new MenuItemDefinition()
                                        {
                                            MainMenuLevel = l4Level,
                                            MenuEntry = mainEntry,
                                            ConcerningParameter = leaf.Param,
                                            DefinitionType = MenuItemDefinitionType.Parameter,
                                            SubMenuLevel = l5Level
                                        });
                                    }
                                }
                            l5Level++;
                        }
                    }
                    l4Level++;
                }
            }

            return resultItems;
        }

        /// <summary>
        /// Returns the display name from the type reference of the parameter's concrete kind (enum,
        /// float, int or string), and an empty string for any other kind.
        /// </summary>
        private static string GetParamName(BaseParameter param)
        {
            if (param is EnumParameter)
            {
                return ((EnumParameter)param).EnumParamTypeRef.ActLangDisplayName;
            }
            if (param is Float32Parameter)
            {
                return ((Float32Parameter)param).Float32ParamTypeRef.ActLangDisplayName;
            }
            if (param is Int32Parameter)
            {
                return ((Int32Parameter)param).Int32ParamTypeRef.ActLangDisplayName;
            }
            if (param is StringParameter)
            {
                return ((StringParameter)param).StringTypeRef.ActLangDisplayName;
            }
            else { return string.Empty; }
        }

        #endregion
    }
}
