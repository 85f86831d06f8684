/*
 * Layout choices for a progress indicator; LinearHorizontal is the default value.
 */
namespace DORRIFEN.Dialogs.ProgressDialog
{
    public enum ProgressType
    {
        LinearHorizontal,
        LinearVertical,
        Circle
    }
}
