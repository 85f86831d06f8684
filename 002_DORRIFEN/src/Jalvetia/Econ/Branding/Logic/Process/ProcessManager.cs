namespace Jalvetia.Econ.Branding.Logic.Process
{
    /// <summary>
    /// Holds the process whose brand rules apply
    /// </summary>
    public class ProcessManager
    {
        public IProcess Process { get; set; } = new StandardProcess();
    }
}
