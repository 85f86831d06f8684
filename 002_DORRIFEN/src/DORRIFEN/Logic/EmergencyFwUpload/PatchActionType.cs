/*
 * One patch action; ActionTypeFlash is also the default value.
 */
namespace DORRIFEN.Logic.EmergencyFwUpload
{
    public enum PatchActionType
    {
        ActionTypeFlash
    }
}
