using System.Windows.Input;

using DORRIFEN.Data;

using Prism.Commands;

namespace DORRIFEN.Models.MainWindow
{
    /// <summary>Data which is passed to the button commands used for Cloud-button on MainWindow</summary>
    public class MainWindowCommandParam : BaseModel
    {
        /// <summary> Data which is passed to the button commands used for Cloud-button on MainWindow </summary>
        public MainWindowCommandParam()
        {
            // Starts with the shared singleton so bindings have a value before anyone assigns the
            // property.
            _appFunctionParams = AppFunctionParams.Instance;
        }

        /// <summary>Gets or sets cloudbutton commands.</summary>
        /// <value> The cloudbutton commands. </value>
        public ICommand MainWindowCommand { get; set; }

        /// <summary>Gets or sets open Xpa file command.</summary>
        public DelegateCommand<string> OpenXpaFileCommand { get; set; }
        /// <summary>
        /// Kept as text as handed in; this class does no formatting or unit conversion.
        /// </summary>
        private string _totalMemory;

        private AppFunctionParams _appFunctionParams;

        /// <summary> Gets or sets the appFunctionParams </summary>
        /// <value> The appFunctionParams </value>
        public AppFunctionParams ApplicationFunctionParams
        {
            get { return _appFunctionParams; }
            set { SetProperty(ref _appFunctionParams, value); }
        }

        /// <summary>Gets or sets the total memory.</summary>
        /// <value>The total memory.</value>
        public string TotalMemory
        {
            get { return _totalMemory; }
            set { SetProperty(ref _totalMemory, value); }
        }
    }
}
