/*
 * Builds readable change-log text for a parameter: a display name, extended with the menu path or
 * paths where the parameter sits, and a string form of a raw value chosen by the parameter's data
 * type. GetParameterName takes the parameter's own display text if it has one, or else the display
 * text of its type reference. It then walks the menu tree (roots, categories, hidden sub-nodes,
 * leafs) and appends a bracketed path for each match. GetParameterValue unboxes the value by data
 * type and formats it. Both methods swallow exceptions and return whatever was built so far.
 */
using Jalvetia.Econ.Core.DataModel;
using System;
using System.Collections.Generic;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Client
{
    public class ChangeLogHelper
    {
        /// <summary>
        /// Returns an empty string for every action; only the server-side helper of the same name
        /// maps actions to text.
        /// </summary>
        public static string GetActionName(ActionType action)
        {
            return "";
        }

        /// <summary>
        /// Returns "" for a null parameter or when no name can be found, and only then skips the
        /// tree walk.
        /// </summary>
        internal static string GetParameterName(BaseParameter param, List<MenuModelNode> treeModel)
        {
            if (param == null) return "";

            string paramName = "";

            //first get parameterName
            if(param.DisplayNameTextGuid != 0)
                paramName = param.ActLangDisplayName;
            else
                switch (param.DataType)
                {
                    // Without display text of its own, the name comes from the typed parameter's
                    // type reference; data types other than these four leave the name empty.
                    case ParameterDataType.Enum:
                        paramName = (param as EnumParameter).EnumParamTypeRef.ActLangDisplayName;
                        break;
                    case ParameterDataType.Float:
                        paramName = (param as Float32Parameter).Float32ParamTypeRef.ActLangDisplayName;
                        break;
                    case ParameterDataType.Int32:
                        paramName = (param as Int32Parameter).Int32ParamTypeRef.ActLangDisplayName;
                        break;
                    case ParameterDataType.String:
                        paramName = (param as StringParameter).StringTypeRef.ActLangDisplayName;
                        break;
                }

            // An empty name gets no tree path and is returned as "".
            if (paramName.Length > 0)
            {
                //then check in parameter tree and extend with tree names
                try
                {
                    // A null tree returns the bare name.
                    if (treeModel != null)
                    {
                        // Every root and every category is scanned without stopping at the first
                        // hit. A parameter placed in several categories collects one suffix per
                        // place. For example, a parameter named Speed found under a hidden node
                        // Advanced and also directly under root Setup, category Drive, yields
                        // "Speed [Setup/Drive/Advanced] [Setup/Drive]", because hidden nodes are
                        // checked first.
                        foreach (var rootModel in treeModel)
                        {
                            string rootName = rootModel.Name;
                            string catName = "";
                            if (rootModel.SubEntries != null)
                            {
                                foreach (var catModel in rootModel.SubEntries)
                                {
                                    catName = catModel.Name;
                                    // Only MenuModelNode categories are searched; other sub
                                    // entries are passed over.
                                    if (catModel is MenuModelNode)
                                    {
                                        // check in hidden nodes
                                        if ((catModel as MenuModelNode).HiddenNodes != null)
                                        {
                                            // A match in a hidden node adds a third path segment,
                                            // the hidden node's own name.
                                            foreach (var subModel in (catModel as MenuModelNode).HiddenNodes)
                                            {
                                                if (subModel != null && subModel.Leafs != null)
                                                    foreach (MenuModelParam leaf in subModel.Leafs)
                                                    {
                                                        // As with the direct leafs below, a leaf without
                                                        // Param is skipped.
                                                        if (leaf.Param != null && param.Guid == leaf.Param.Guid)
                                                        {
                                                            paramName += " [" + rootName + "/" + catName + "/" + subModel.Name + "]";
                                                            // The break only leaves this leaf list, so the
                                                            // remaining hidden nodes and the category's direct
                                                            // leafs are still checked.
                                                            break;
                                                        }
                                                    }
                                            }
                                        }

                                        // check in leafs
                                        if ((catModel as MenuModelNode).Leafs != null)
                                        {
                                            foreach (MenuModelParam leaf in (catModel as MenuModelNode).Leafs)
                                            {
                                                if (leaf.Param != null && param.Guid == leaf.Param.Guid)
                                                {
                                                    // A direct leaf match adds a two-segment path of
                                                    // root and category.
                                                    paramName += " [" + rootName + "/" + catName + "]";
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }

            // If an exception stops the walk, the suffixes appended before it are kept.
            return paramName;
        }

        /// <summary>
        /// Turns a raw value into text according to the parameter's data type; returns "" for a
        /// null parameter or value, for an unlisted data type, or when the value is not boxed as
        /// the type the case expects.
        /// </summary>
        public static string GetParameterValue(BaseParameter param, object val)
        {
            string valStr = "";
            if (param == null || val == null) return "";
            try
            {
                switch (param.DataType)
                {
                    case ParameterDataType.Enum:
                        // The unboxing cast needs val boxed exactly as UInt32; any other boxed
                        // type throws InvalidCastException, which the catch turns into "". The
                        // byte round trip returns the same number, which is then looked up as enum
                        // text.
                        UInt32 enumVal = System.BitConverter.ToUInt32(System.BitConverter.GetBytes((UInt32)val), 0);
                        valStr = DataModelHelper.LookupEnumValue((param as EnumParameter).EnumParamTypeRef, enumVal);
                        break;
                    case ParameterDataType.Float:
                        // Formats with the current culture, so the decimal separator depends on
                        // the thread's culture.
                        valStr = System.BitConverter.ToSingle(System.BitConverter.GetBytes((Single)val), 0).ToString();
                        break;
                    case ParameterDataType.Int32:
                        // The Int32 bits are read back as UInt32, so negative values print as
                        // large unsigned numbers: -1 gives "4294967295".
                        valStr = System.BitConverter.ToUInt32(System.BitConverter.GetBytes((Int32)val), 0).ToString();
                        break;
                    case ParameterDataType.String:
                        // String values arrive as a UTF-8 byte array; any other object type throws
                        // and yields "".
                        valStr = System.Text.Encoding.UTF8.GetString((byte[])val);
                        break;
                }
            }
            catch (System.Exception)
            {
            }
            return valStr;
        }

    }
}
