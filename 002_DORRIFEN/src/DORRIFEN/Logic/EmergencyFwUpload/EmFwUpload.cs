using System;
using System.IO;
using System.Xml.Serialization;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace DORRIFEN.Logic.EmergencyFwUpload
{
    /// <summary>
    /// Reads and stores the patch-job list, an XML file in the program's data folder.
    /// </summary>
    public class EmFwUpload
    {
        public static string PatchJobsFilePath => Path.Combine(EconEnvironment.EconLocalAppDataPath, "PatchJobs.xml");

        /// <summary>
        /// The stored patch-job list; null when it is missing or can't be read.
        /// </summary>
        public PatchJobs ReadPatchJobs()
        {
            try
            {
                using (var stream = File.OpenRead(PatchJobsFilePath))
                {
                    return (PatchJobs)new XmlSerializer(typeof(PatchJobs)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log?.Trace(ex);
                return null;
            }
        }

        public void StorePatchJobs(PatchJobs patchJobs)
        {
            Directory.CreateDirectory(EconEnvironment.EconLocalAppDataPath);
            using (var stream = File.Create(PatchJobsFilePath))
            {
                new XmlSerializer(typeof(PatchJobs)).Serialize(stream, patchJobs);
            }
        }
    }
}
