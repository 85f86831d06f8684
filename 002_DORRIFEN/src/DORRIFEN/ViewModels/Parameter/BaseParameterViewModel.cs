/*
 * Common base for parameter view models. It holds the wrapped parameter and a modification flag,
 * both raising change notifications through SetProperty. It also reports whether a read or write
 * of the parameter is still outstanding, and subclasses supply the display name.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.ViewModels.Parameter
{
    public abstract class BaseParameterViewModel : BaseViewModel
    {
        private bool _wasModified;
        private BaseParameter _parameter;
        
        
        #region Properties

        public virtual BaseParameter Parameter
        {
            get => _parameter;
            set => SetProperty(ref _parameter, value);
        }

        /// <summary>
        /// The display name of the parameter
        /// </summary>
        public abstract string ParameterName { get; }

        public virtual bool WasModified
        {
            get => _wasModified;
            set => SetProperty(ref _wasModified, value);
        }

        /// <summary>
        /// Computed on each read and not notified, so a bound view sees changes only on re-read. A
        /// null parameter counts as nothing pending.
        /// </summary>
        public virtual bool IsReadOrWriteValuePending
        {
            get
            {
                bool result = _parameter?.ReadValuePending ?? false;
                return result || (_parameter?.WriteValuePending ?? false);
            }
        }
        #endregion

        #region Constructor

        protected BaseParameterViewModel()
        {
        }

        #endregion
    }
}
