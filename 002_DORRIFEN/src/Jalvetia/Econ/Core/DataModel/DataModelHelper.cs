/*
 * Maps a raw enum parameter value to its current-language label, giving null without a type
 * definition and a short marker string when the definition's lists disagree or the value is
 * missing.
 */
using System;
using System.Linq;

namespace Jalvetia.Econ.Core.DataModel
{
   internal static class DataModelHelper
    {
        internal static string LookupEnumValue(EnumParameterType enuty, uint value)
        {
            if (enuty == null)
                return null;
            EnumTypeDefinition tydef = enuty.EnumDispTypeRef;

            if (tydef == null)
                return null;

            // Values and name guids are paired by index, so unequal counts leave no reliable
            // label.
            if (tydef.EnumeratorValues == null ||
                tydef.EtorDispNameGuids == null ||
                ( tydef.EnumeratorValues.Count != tydef.EtorDispNameGuids.Count))
            {
                return "?invEtors!";
            }

            if (tydef.ActLangEtors == null)
                return "?noLangTx!";

            if (tydef.ActLangEtors.Length != tydef.EtorDispNameGuids.Count)
                return "?langCount!";

            if (tydef.EnumStyle == EnumStyle.AutoBitSet)
            {
                return "?todoBitS!";
            }
            else
            {
                // First match wins: values [0,5,7] with value 5 stop at index 1 and return
                // ActLangEtors[1].
                for (int idx = 0; idx < tydef.EnumeratorValues.Count; idx++)
                {
                    if (value == tydef.EnumeratorValues[idx])
                    {
                        // label for value
                        return tydef.ActLangEtors[idx];
                    }
                }
            }         

            return "?invVal!";
        }
    }
}
