/*
 * Describes one patch step: its PatchActionType and a string parameter.
 */
namespace DORRIFEN.Logic.EmergencyFwUpload
{
    public class Action
    {
        public PatchActionType ActionType { get; set; }
        public string Parameter { get; set; }
    }
}
