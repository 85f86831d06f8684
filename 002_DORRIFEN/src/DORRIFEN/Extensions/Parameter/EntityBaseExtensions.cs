/*
 * Turns parameter entities into readable "name = value unit" text and finds where a parameter sits
 * in a tree of menu nodes. `GetParameterNameAndValue` handles enum, 32-bit float and 32-bit
 * integer parameters, and uses `GetEnumIndexByEnumValue` to map an enum's raw value to its display
 * name. `GetParameterPath` walks the menu tree looking for a leaf whose parameter `Guid` matches.
 * It returns the first matching path, or an empty string when nothing matches or an exception is
 * caught and logged.
 */
namespace DORRIFEN.Extensions.Parameter
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// EntityBase extension methods.
    /// </summary>
    public static class EntityBaseExtensions
    {
        /// <summary>
        /// Gets the parameter name and value.
        /// </summary>
        /// <param name="entityBase">The entity base.</param>
        /// <returns>The combined string of parameter name = value.</returns>
        public static string GetParameterNameAndValue(this Jalvetia.Econ.Core.DataModel.EntityBase entityBase)
        {
            // Any entity that is not one of the three handled parameter types yields an empty
            // string.
            string result = string.Empty;

            if (entityBase is Jalvetia.Econ.Core.DataModel.EnumParameter enumParameter)
            {
                result = enumParameter.EnumParamTypeRef.ActLangDisplayName;

                // Display names are matched by position: with `EnumeratorValues` [0, 5, 9] and
                // actual value 5, the index is 1 and `DisplayNames[1]` is used.
                int indexOfEnum = GetEnumIndexByEnumValue(enumParameter);

                // If the value is not listed, or `DisplayNames` is null or too short, the raw
                // numeric value is shown instead, e.g. "Mode = 5".
                if (indexOfEnum >= 0 && enumParameter.EnumParamTypeRef.EnumDispTypeRef.DisplayNames != null && enumParameter.EnumParamTypeRef.EnumDispTypeRef.DisplayNames.Length > indexOfEnum)
                {
                    result += " = " + enumParameter.EnumParamTypeRef.EnumDispTypeRef.DisplayNames[indexOfEnum];
                }
                else
                {
                    result += " = " + enumParameter.ActualValue.ToString();
                }
            }
            else if (entityBase is Jalvetia.Econ.Core.DataModel.Float32Parameter float32Parameter)
            {
                result = float32Parameter.Float32ParamTypeRef.ActLangDisplayName + " = " + float32Parameter.ActualValue.ToString();

                // A unit of 0 adds no suffix. Any other unit appends its scientific symbol after a
                // space, e.g. "Speed = 12 rpm".
                if (float32Parameter.Float32ParamTypeRef.Unit != 0)
                {
                    result = result + " " + Jalvetia.Econ.Core.DataModel.JalvetiaUnits.LookupUnitScientificSymbol(float32Parameter.Float32ParamTypeRef.Unit);
                }
            }
            else if (entityBase is Jalvetia.Econ.Core.DataModel.Int32Parameter int32Parameter)
            {
                result = int32Parameter.Int32ParamTypeRef.ActLangDisplayName + " = " + int32Parameter.ActualValue.ToString();

                if (int32Parameter.Int32ParamTypeRef.Unit != 0)
                {
                    result = result + " " + Jalvetia.Econ.Core.DataModel.JalvetiaUnits.LookupUnitScientificSymbol(int32Parameter.Int32ParamTypeRef.Unit);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the parameter path.
        /// </summary>
        /// <param name="entityBase">The entity base.</param>
        /// <param name="metaData">The meta data.</param>
        /// <returns>Combined string or String.Empty if not found.</returns>
        internal static string GetParameterPath(this Jalvetia.Econ.Core.DataModel.EntityBase entityBase, List<Jalvetia.Econ.Core.DataModel.MenuModelNode> metaData)
        {
            // Any exception during the walk is logged and turned into an empty result, so callers
            // never see a throw from a malformed tree.
            try
            {
                if (metaData != null)
                {
                    // The tree has three levels: top nodes (taken as the first path segment),
                    // their `SubEntries` (only entries that are `MenuModelNode` are searched), and
                    // those nodes' hidden nodes and leafs.
                    foreach (var file in metaData)
                    {
                        string fileName = file.Name;

                        if (file.SubEntries != null)
                        {
                            foreach (Jalvetia.Econ.Core.DataModel.MenuModelEntry menuEntry in file.SubEntries)
                            {
                                string folderName = menuEntry.Name;

                                if (menuEntry is Jalvetia.Econ.Core.DataModel.MenuModelNode folder)
                                {
                                    if (folder.HiddenNodes != null)
                                    {
                                        // Hidden nodes are searched before the node's own leafs,
                                        // so a parameter present in both places gets the longer
                                        // three-segment path.
                                        foreach (var mainFolder in folder.HiddenNodes)
                                        {
                                            if (mainFolder != null && mainFolder.Leafs != null)
                                            {
                                                foreach (var mainMenuLeaf in mainFolder.Leafs)
                                                {
                                                    // As with the folder leafs below, Param is
                                                    // checked for null here.
                                                    if (mainMenuLeaf.Param != null && entityBase.Guid == mainMenuLeaf.Param.Guid)
                                                    {
                                                        // The first match wins, e.g. "Top/Sub/Hidden"; later
                                                        // occurrences of the same `Guid` are never reached.
                                                        return fileName + "/" + folderName + "/" + mainFolder.Name;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (folder.Leafs != null)
                                    {
                                        foreach (var leafMenu in folder.Leafs)
                                        {
                                            if (leafMenu.Param != null && entityBase.Guid == leafMenu.Param.Guid)
                                            {
                                                // A match directly under the node gives a
                                                // two-segment path, e.g. "Top/Sub".
                                                return fileName + "/" + folderName;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Jalvetia.Econ.Core.Utilities.Logging.EconLogger.Log.Error(ex, $"Exception while getting param path of {entityBase.Guid}");
            }

            return string.Empty;
        }

        private static int GetEnumIndexByEnumValue(Jalvetia.Econ.Core.DataModel.EnumParameter param)
        {
            // The index advances alongside the loop, so it always equals the position of the
            // current value in `EnumeratorValues`.
            int index = 0;

            foreach (uint value in param.EnumParamTypeRef.EnumDispTypeRef.EnumeratorValues)
            {
                if (param.ActualValue == value)
                {
                    return index;
                }

                index++;
            }

            // -1 means the actual value is not in the list; the caller then falls back to printing
            // the raw value.
            return -1;
        }
    }
}
