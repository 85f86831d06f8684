/*
 * Holds a ModuleConfig and four Module slots as WPF dependency properties, so bound views are
 * notified when they change. AddModule is the only code here that fills them. It appends a module
 * to the configuration's modules list once per assignedModuleTypeId and, for four specific ids,
 * also assigns the matching slot. ModuleConfiguration must be set before AddModule is called.
 */
using System.Linq;
using System.Windows;
using prineNia;

namespace DORRIFEN.SeatConfiguration.ModuleConfiguration
{
    public class ModuleViewModel : DependencyObject
    {
        /// <summary>
        /// Registered without metadata, so the value is null until it is assigned, and AddModule
        /// throws NullReferenceException while it is null.
        /// </summary>
        public static readonly DependencyProperty ModuleConfigProperty =
            DependencyProperty.Register("ModuleConfiguration", typeof (ModuleConfig), typeof (ModuleViewModel));

        public ModuleConfig ModuleConfiguration
        {
            get { return (ModuleConfig) GetValue(ModuleConfigProperty); }
            set { SetValue(ModuleConfigProperty, value); }
        }

        /// <summary>
        /// Like the other three slots, this holds only the module that AddModule assigned for one
        /// type id. Setting one slot never touches the others.
        /// </summary>
        public static readonly DependencyProperty AamModuleProperty =
            DependencyProperty.Register("AamModule", typeof (Module), typeof (ModuleViewModel));

        public Module AamModule
        {
            get { return (Module) GetValue(AamModuleProperty); }
            set { SetValue(AamModuleProperty, value); }
        }

        public static readonly DependencyProperty Am1ModuleProperty =
            DependencyProperty.Register("Am1Module", typeof (Module), typeof (ModuleViewModel));

        public Module Am1Module
        {
            get { return (Module) GetValue(Am1ModuleProperty); }
            set { SetValue(Am1ModuleProperty, value); }
        }

        public static readonly DependencyProperty Am2ModuleProperty =
            DependencyProperty.Register("Am2Module", typeof (Module), typeof (ModuleViewModel));

        public Module Am2Module
        {
            get { return (Module) GetValue(Am2ModuleProperty); }
            set { SetValue(Am2ModuleProperty, value); }
        }

        public static readonly DependencyProperty LamModuleProperty =
            DependencyProperty.Register("LamModule", typeof (Module), typeof (ModuleViewModel));

        public Module LamModule
        {
            get { return (Module) GetValue(LamModuleProperty); }
            set { SetValue(LamModuleProperty, value); }
        }

        public void AddModule(Module theModule)
        {
            
            // A second module with a type id already in the list is dropped entirely. Neither the
            // list nor any slot changes, so the first module for an id wins.
            if (ModuleConfiguration.modules.Any(module => module.assignedModuleTypeId == theModule.assignedModuleTypeId)) return;
            ModuleConfiguration.modules.Add(theModule);

            // A module whose type id matches no case stays in the list but fills no slot.
            switch (theModule.assignedModuleTypeId)
            {
                case 0x8001000B: // AAMV
                    AamModule = theModule;
                    break;
                case 0x80010016: // AM1V 
                    Am1Module = theModule;
                    break;
                case 0x80010017: // AM2V
                    Am2Module = theModule;
                    break;
                case 0x80010018: // LAMV
                    LamModule = theModule;
                    break;
            }
        }
    }
}
