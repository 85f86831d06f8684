using System.Collections.Generic;

namespace DORRIFEN.Logic.EmergencyFwUpload
{
    /// <summary>
    /// The patch-job list (PatchJobs config data); a new one is the empty default.
    /// </summary>
    public class PatchJobs
    {
        public List<PatchJob> AllPatchJobs { get; set; } = new List<PatchJob>();
    }
}
