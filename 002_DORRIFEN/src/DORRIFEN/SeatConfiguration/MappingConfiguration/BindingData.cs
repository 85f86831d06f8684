/*
 * Base for rows that tie an item to a module: it keeps the module name, the list of names offered
 * for it, and a numeric type derived from the name through SeatConfig.ModuleNames.
 */
using System.Collections.Generic;
using System.Linq;
using prineNia;
using Prism.Mvvm;

namespace DORRIFEN.SeatConfiguration.MappingConfiguration
{
    public class BindingData : BindableBase
    {
        private string _module;
        private List<string> _modules;

        public string Module
        {
            get { return _module; }
            set
            {
                _module = value;
                RaisePropertyChanged();
            }
        }
        public List<string> Modules
        {
            get { return _modules; }
            set
            {
                _modules = value;
                RaisePropertyChanged();
            }
        }

        public uint ModuleType
        {
            get
            {
                if (string.IsNullOrEmpty(Module))
                    return 0;

                // An unknown name leaves moduleType at 0, the same value that an empty name
                // returns.
                SeatConfig.ModuleNames.TryGetValue(Module, out var moduleType);
                return moduleType;
            }
            set
            {
                // Looks the type up in reverse to get its name; a type with no entry sets Module
                // to null.
                Module = SeatConfig.ModuleNames.FirstOrDefault(x => x.Value == value).Key;
            }
        }
    }
}
