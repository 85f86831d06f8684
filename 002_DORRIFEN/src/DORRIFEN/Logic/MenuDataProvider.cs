using System;
using System.Collections.Generic;
using DORRIFEN.Extensions.Parameter;
using DORRIFEN.Models.ParameterSettings;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;
using jalvetia.x1menutree.v00;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// The parameter menu tree of the open system or file, stored once per access level.
    /// </summary>
    public static class MenuDataProvider
    {
        private static Dictionary<uint, List<X1MenuNode>> _menuData;

        public static Dictionary<uint, List<X1MenuNode>> SetMenuData
        {
            set => _menuData = value;
        }

        /// <summary>
        /// The menu of the access level, built against the active file; null without an active
        /// file or without a tree for that level.
        /// </summary>
        public static List<MenuModelNode> GetMenuNodes(EAccessLevel accessLevel)
        {
            return ParameterSettingsModel.GetMetaData(accessLevel, _menuData);
        }

        /// <summary>
        /// The access levels needed to read and to write the parameter, e.g.
        /// "Read: EE_AL_SERVICE / Write: EE_AL_DEALER".
        /// </summary>
        public static string GetParameterAccessLevel(BaseParameter parameter)
        {
            var type = parameter.GetParameterType();
            if (type == null)
            {
                return string.Empty;
            }
            return $"Read: {LevelName(type.ReadAccessGroup)} / Write: {LevelName(type.WriteAccessGroup)}";
        }

        private static string LevelName(uint accessGroup)
        {
            return Enum.GetName(typeof(EAccessLevel), accessGroup) ?? accessGroup.ToString();
        }
    }
}
