using System.Collections.Generic;
using System.Linq;
using jalvetia.x1menutree.v00;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// The menu tree of the active XPA file: one list of root nodes per access level (the tree's menu level).
    /// </summary>
    public static class MenuDataProvider
    {
        private static Dictionary<uint, List<X1MenuNode>> _menuData = new Dictionary<uint, List<X1MenuNode>>();

        public static Dictionary<uint, List<X1MenuNode>> SetMenuData
        {
            set { _menuData = value ?? new Dictionary<uint, List<X1MenuNode>>(); }
        }

        /// <summary>
        /// The root nodes of the menu shown at the access level; null when the tree has none for it.
        /// </summary>
        public static List<X1MenuNode> GetMenuNodes(EAccessLevel accessLevel)
        {
            return _menuData.TryGetValue((uint)accessLevel, out var nodes) ? nodes : null;
        }

        /// <summary>
        /// The access levels whose menu shows the parameter, as a line of text.
        /// </summary>
        public static string GetParameterAccessLevel(BaseParameter parameter)
        {
            if (parameter == null)
            {
                return string.Empty;
            }

            var levels = _menuData.Where(level => level.Value.Any(node => Contains(node, parameter.Guid)))
                .Select(level => ((EAccessLevel)level.Key).ToString());
            return $"Access levels: {string.Join(", ", levels)}";
        }

        private static bool Contains(X1MenuNode node, uint parameterGuid)
        {
            return node.leafs.Any(leaf => leaf.child_guid == parameterGuid) || node.sub_nodes.Any(subNode => Contains(subNode, parameterGuid));
        }
    }
}
