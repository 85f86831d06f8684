using Jalvetia.Econ.Core.Logic;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// A hit of the monitor search: the entry found, where it sits in the monitor tree and,
    /// for a parameter hit, its monitor value
    /// </summary>
    internal class MonitorItemDefinition
    {
        public MonitorModelEntry MenuEntry { get; set; }

        public BaseParameter ConcerningMonitorValue { get; set; }

        public int MainMonitorLevel { get; set; }

        public int SubMenuLevel { get; set; }

        public MenuItemDefinitionType DefinitionType { get; set; }
    }
}
