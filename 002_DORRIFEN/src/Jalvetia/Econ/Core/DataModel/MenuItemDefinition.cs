using Jalvetia.Econ.Core.Logic;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// A hit of the menu search: the entry found, where it sits in the menu tree (levels, and
    /// row and column in a grid) and, for a parameter hit, its parameter
    /// </summary>
    internal class MenuItemDefinition
    {
        public MenuModelEntry MenuEntry { get; set; }

        public BaseParameter ConcerningParameter { get; set; }

        public int MainMenuLevel { get; set; }

        public int SubMenuLevel { get; set; }

        public int CellIndex { get; set; }

        public int ColumnIndex { get; set; }

        public bool AsTable { get; set; }

        public MenuItemDefinitionType DefinitionType { get; set; }
    }
}
