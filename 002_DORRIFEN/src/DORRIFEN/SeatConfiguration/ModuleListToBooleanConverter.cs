using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using prineNia;

namespace DORRIFEN.SeatConfiguration {
    /// <summary>
    /// Converter that checks a module list (ConfigPanel.cs) to see if it has the specified module for the binding
    /// </summary>
    public class ModuleListToBooleanConverter : IValueConverter {
        /// <summary>
        /// Converts Module list to boolean
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // A value that is not a List<Module>, including null, becomes null here and
            // converts to false.
            var modules = value as List<Module>;
            if (modules == null)
                return false;
            // The binding's ConverterParameter names the module; only "LAM", "AAM", "AM-1" and
            // "AM-2" can ever match.
            var moduleString = parameter as string;
            return hasModule(modules, moduleString);
        }

        /// <summary>
        /// Returns true at the first module whose type id belongs to the given name, and false for
        /// an empty list or an unknown name.
        /// </summary>
        private bool hasModule(List<Module> modules, string name) {
            var found = false;
            foreach (var mod in modules) {
                // Modules with no assigned type id are skipped so their default id cannot produce
                // a match.
                if (!mod.assignedModuleTypeIdSpecified)
                    continue;
                if (mod.assignedModuleTypeId == 2147549208u && name == "LAM") {
                    found = true;
                    break;
                }
                if (mod.assignedModuleTypeId == 2147549195u && name == "AAM") {
                    found = true;
                    break;
                }
                if (mod.assignedModuleTypeId == 2147549206u && name == "AM-1") {
                    found = true;
                    break;
                }
                if (mod.assignedModuleTypeId == 2147549207u && name == "AM-2") {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// The convert method is not implemented
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Returning null keeps a TwoWay binding from writing anything back to the module list.
            return null;
        }
    }
}
