using System.Collections.Generic;
using Core.Logic.WebUpdater;

namespace DORRIFEN.Logic.EmergencyFwUpload
{
    /// <summary>
    /// One patch job of the patch-job list: the devices (model numbers) it patches, the hardware and
    /// start-manager versions it applies to with their relations ("=", ">" or "<", the device against
    /// the job), and the action it runs with its firmware files (.xfw names in Patch.zip).
    /// </summary>
    public class PatchJob
    {
        public enum ActionType
        {
            FwUpdate
        }

        public class JobAction
        {
            public ActionType ActionType { get; set; }
        }

        public List<string> PatchedDevices { get; set; } = new List<string>();

        public VersionsInfoContext HwVersion { get; set; } = new VersionsInfoContext();

        public string HwVersionRelation { get; set; }

        public VersionsInfoContext StMgrSwVersion { get; set; } = new VersionsInfoContext();

        public string StMgrVersionRelation { get; set; }

        public JobAction ExecAction { get; set; } = new JobAction();

        public List<string> FwFiles { get; set; } = new List<string>();
    }
}
