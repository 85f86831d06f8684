using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DORRIFEN.Controls.Interface;
using DORRIFEN.ViewModels.Parameter;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Controls
{
    /// <summary>
    ///     Interaction logic for BoolParameterItemControl.xaml
    /// </summary>
    public partial class BoolParameterItemControl : BaseParameterControl, IParameterControl, IDisposable, IParameterTileControl
    {
        #region constructors

        public BoolParameterItemControl()
        {
            InitializeComponent();
        }
        #endregion

        #region properties

        /// <summary>
        /// Null when the DataContext is not an EnumParameterDataContext. Callers then fail on
        /// member access.
        /// </summary>
        private BaseParameter ParameterDefinition => GetDataContext.Parameter;
        #endregion

        #region events

        public event ParameterControlEvent OnParameterHasChanged;
        public event CloseControlEvent OnCloseParameterScreen;
        public event GetHelpTextEvent OnGetHelpText;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Runs for both a null and a non-null DataContext. InitializeControls guards against
            // null.
            if (e.Property.Name == "DataContext")
            {
                // The old context no longer drives this control.
                if (e.OldValue is INotifyPropertyChanged oldContext)
                {
                    oldContext.PropertyChanged -= OnPropertyOfDataContextChanged;
                    oldContext.PropertyChanged -= ParameterPropertyChanged;
                }
                if (DataContext != null)
                {
                    (DataContext as INotifyPropertyChanged).PropertyChanged += OnPropertyOfDataContextChanged;
                }
                InitializeControls();
            }
        }
                
        private void OnPropertyOfDataContextChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Parameter")
            {
                InitializeControls();
            }
        }
        
        /// <summary>
        ///     Indicate the actual index, used for spools
        /// </summary>
        public int ControlIndex { get; set; }

        /// <summary>
        ///     Specific remark on this parameter which complement the tooltip
        /// </summary>
        public string SetHelpText
        {
            set => GetDataContext.HelpText = value;
        }

        /// <summary>
        ///     Show the tooltip
        /// </summary>
        public string DefaultTooltip
        {
            set { }
        }

        /// <summary>
        ///     Set the undo value
        /// </summary>
        public object SetUndoValue
        {
            set { }
        }

        /// <summary>
        ///     Indicate if the control need to trigger the event to call for a refresh
        /// </summary>
        public bool RefreshTrigger { get; set; }

        /// <summary>
        ///     Property to access the EnumParameterDataContext
        /// </summary>
        private EnumParameterDataContext GetDataContext => DataContext as EnumParameterDataContext;
        #endregion

        #region control actions

        /// <summary>
        ///     Focus/unfocus a control when this one is focus by the UI
        /// </summary>
        /// <param name="focus"></param>
        public void FocusControl(bool focus)
        {
            if (focus)
                OnGetHelpText?.Invoke(GetDataContext.HelpText);
            else
                Background = null;
        }

        /// <summary>
        ///     Handle the ModifiedState through the icon
        /// </summary>
        /// <param name="sender">Event from the sender</param>
        /// <param name="e">Event arguments</param>
        public void Undo(object sender, ExecutedRoutedEventArgs e)
        {
            UndoToConnectVal();
        }

        private void UndoToConnectVal()
        {
            // Restores the connect-time value, writes it as pending, clears the modified flag and
            // reports the change to the host.
            var localParameter = GetDataContext.Parameter;
            var resetValue = localParameter.ConnectValue;
            localParameter.ActualValue = resetValue;
            localParameter.PendingWriteValue = localParameter.ActualValue;
            localParameter.WasModified = false;
            GetDataContext.Modified = ValueModifiedState.AsConnect;
            InvokeParameterChanged();
            // Update runs after the host is notified. It is called here so that the displayed
            // switch state follows the restored value.
            GetDataContext.Update();
        }

        public void Undo()
        {
            // Restores the stored undo value without touching the pending write value or the
            // modified state.
            GetDataContext.Parameter.ActualValue = GetDataContext.UndoValue;
            GetDataContext.Update();
        }

        public void SetDefaultSetting(object sender, ExecutedRoutedEventArgs e)
        {
            // Compares object-typed values with !=, so this is a reference comparison on boxed
            // values.
            if (GetDataContext.Parameter.ActualValue != GetDataContext.Parameter.EnumParamTypeRef.DefaultValue)
                {
                    var localParameter = GetDataContext.Parameter;
                    localParameter.ActualValue = localParameter.EnumParamTypeRef.DefaultValue;
                    localParameter.PendingWriteValue = localParameter.EnumParamTypeRef.DefaultValue;
                    localParameter.WasModified = true;
                    InvokeParameterChanged();
                    GetDataContext.Update();
                }
            
        }
        #endregion

        #region event management and initialization methods

        /// <summary>
        ///     Gets the index of the enum parameter by enum value.
        /// </summary>
        /// <param name="value">The value of the enum as an unsigned integer.</param>
        /// <returns>The display index corresponding to the enum value.</returns>
        private int GetEnumIndexByEnumValue(uint value)
        {
            // Returns the position in the display list of the first matching enum value, or -1
            // when none matches.
            var i = 0;
            foreach (var enumValue in GetDataContext.Parameter.EnumParamTypeRef.EnumDispTypeRef.EnumeratorValues)
            {
                if (value == enumValue)
                    return i;
                i++;
            }
            return -1;
        }
        
        private void InitializeControls()
        {
            if (GetDataContext != null)
            {
                var enumDefinition = GetDataContext.Parameter.EnumParamTypeRef;
                var displayNames = enumDefinition.EnumDispTypeRef.DisplayNames;
                // If the default value is not in the list, the index is -1 and the indexer throws.
                DefaultTooltip = displayNames[GetEnumIndexByEnumValue(enumDefinition.DefaultValue)];

                // Captions are set only for exactly two names. Other counts leave the switch
                // labels as they were.
                if (displayNames.Length == 2)
                {
                    SwitchOn.Text = displayNames[1];
                    SwitchOff.Text = displayNames[0];
                }

                // Removing before adding keeps one handler when initialisation runs more than once
                // for the same context.
                GetDataContext.PropertyChanged -= ParameterPropertyChanged;
                GetDataContext.PropertyChanged += ParameterPropertyChanged;
            }
        }

        private void ParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A switch press is reported only through the IsOnButtonActive property change.
            if (e.PropertyName == "IsOnButtonActive")
                InvokeParameterChanged();
        }

        private void SwitchOffPressed(object sender, MouseButtonEventArgs e)
        {
            GetDataContext.IsOnButtonActive = false;
        }

        private void SwitchOnPressed(object sender, MouseButtonEventArgs e)
        {
            GetDataContext.IsOnButtonActive = true;
        }

        private void DoClose(object sender, MouseButtonEventArgs e)
        {
            OnCloseParameterScreen?.Invoke(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The handler added by InitializeControls is removed here; clearing the DataContext
            // below also detaches OnPropertyOfDataContextChanged.
            if (GetDataContext != null)
                GetDataContext.PropertyChanged -= ParameterPropertyChanged;

            if (OnParameterHasChanged != null)
            {
                foreach (var d in OnParameterHasChanged.GetInvocationList())
                {
                    OnParameterHasChanged -= (ParameterControlEvent) d;
                }
            }

            if (OnCloseParameterScreen != null)
            {
                foreach (var d in OnCloseParameterScreen.GetInvocationList())
                {
                    OnCloseParameterScreen -= (CloseControlEvent) d;
                }
            }

            if (OnGetHelpText != null)
            {
                foreach (var d in OnGetHelpText.GetInvocationList())
                {
                    OnGetHelpText -= (GetHelpTextEvent) d;
                }
            }

            DataContext = null;
        }

        /// <summary>
        ///     Invokes the parameter change, when push the on/off switch
        /// </summary>
        /// <param name="changed">
        ///     Parameter changed or not.
        ///     <c>true</c> if changed; otherwise, <c>false</c>.
        /// </param>
        private void InvokeParameterChanged(bool changed = true)
        {
            // Casts to ParameterDataContext. This works only if the enum data context derives from
            // it.
            OnParameterHasChanged?.Invoke((ParameterDataContext) DataContext, changed, RefreshTrigger);
        }

        /// <summary>
        ///     Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Handles the DataContextChanged event.
        /// </summary>
        /// <remarks>
        ///     Handle the DataContextChanged event
        ///     that occurs when a new dataContext (a new parameter) is associated with the control.
        /// </remarks>
        /// <param name="sender">The source control where the parameter data context has changed.</param>
        /// <param name="e">The event data.</param>
        private void DataContextHaveBeenChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Initialisation can run from both this handler and OnPropertyChanged. The
            // remove-then-add in InitializeControls prevents a duplicate handler.
            if (DataContext != null)
            {
                InitializeControls();
            }
        }
        #endregion
    }
}
