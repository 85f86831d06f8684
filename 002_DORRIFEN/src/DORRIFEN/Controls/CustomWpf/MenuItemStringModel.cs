/*
 * Delegate type carrying the index of a selected menu entry.
 */
namespace DORRIFEN.Controls.CustomWpf
{
    public delegate void MenuItemEvent(int aIndex);
}
