/*
 * Adds a used ESM module number to a switch definition and raises OnPropertyChanged on each
 * assignment; both constructors copy the base part.
 */
using jalvetia.x1meta;

namespace Jalvetia.Econ.Core.DataModel.Mio
{
    public class EsmSwitchDefinition : SwitchDefinition
    {
        private uint _UsedEsmModule;
        public uint UsedEsmModule
        {
            get { return _UsedEsmModule; }
            set
            {
                _UsedEsmModule = value;
                OnPropertyChanged("UsedEsmModule");
            }
        }
        public EsmSwitchDefinition(EsmSwitchDefinition toCopy) : base(toCopy)
        {
            UsedEsmModule = toCopy.UsedEsmModule;
        }
        /// <summary>
        /// Copying from a plain switch definition leaves UsedEsmModule at its default of 0.
        /// </summary>
        public EsmSwitchDefinition(SwitchDefinition toCopy) : base(toCopy)
        {
        }
    }
}
