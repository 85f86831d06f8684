namespace DORRIFEN.Models.MainWindow
{
    /// <summary>This class holds xpa files found and used before by other calls to DORRIFEN</summary>
    public class RecentFileData
    {
        /// <summary>Gets or sets name of recent file.</summary>
        /// <value>Filepath and filename</value>
        public string FileName { get; set; }

        /// <summary>Gets or sets short version of recent file</summary>
        /// <value>Generated filename</value>
        public string Name { get; set; }
    }
}
