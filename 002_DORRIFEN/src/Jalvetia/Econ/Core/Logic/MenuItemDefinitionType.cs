/*
 * Kinds of menu item: main and sub menus, parameters, and grid parts.
 */
namespace Jalvetia.Econ.Core.Logic
{
    public enum MenuItemDefinitionType
    {
        MainMenu, 
        SubMenu,
        Parameter,
        GridRow,
        GridColumn,
        GridParam
    }
}
