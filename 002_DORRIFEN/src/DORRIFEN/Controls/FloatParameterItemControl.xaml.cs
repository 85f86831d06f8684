/*
 * Edits a numeric parameter, either Float32Parameter or Int32Parameter, through a text box and a
 * slider, keeping the data context's Modified state, UndoValue and the parameter's pending write
 * value in step and raising OnParameterHasChanged once an edit is committed. Assigning DataContext
 * runs OnPropertyChanged, which subscribes to the context and its Parameter and then runs
 * InitializeControls to set the slider, unit text and range or step state. Typing and dragging set
 * IsInEditMode, and while it is set ParameterPropChanged ignores ActualValue changes. Mouse leave,
 * the debounce tick, drag completion and loss of focus end edit mode. Dispose stops the timer,
 * detaches handlers, empties the three events and clears DataContext.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using DORRIFEN.Controls.Interface;
using DORRIFEN.ViewModels.Parameter;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Extensions.Parameter;
using Jalvetia.econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using System.Collections.Generic;

namespace DORRIFEN.Controls
{
    /// <summary>
    /// Interaction logic for FloatParameterItemControl.xaml
    /// </summary>
    public partial class FloatParameterItemControl : BaseParameterControl, IParameterControl, IDisposable, IParameterTileControl
    {
        /// <summary>
        /// Restarted by SetValueByKey on every key and stopped in its own Tick handler, so it fires
        /// once, 500 ms after the last key of a burst.
        /// </summary>
        private readonly DispatcherTimer debounceTimer;
        /// <summary>
        /// Only the final key of a burst is kept; DebounceTimer_Tick decides from this single key
        /// whether to report a change.
        /// </summary>
        private Key lastKeyPressed;

        #region constructors

        public FloatParameterItemControl()
        {
            InitializeComponent();
            debounceTimer = new DispatcherTimer();
            // Example: keys at 0, 200 and 400 ms each restart the timer, so the single tick comes
            // at about 900 ms.
            debounceTimer.Interval = TimeSpan.FromMilliseconds(500);
            debounceTimer.Tick += DebounceTimer_Tick;
        }

        #endregion

        #region properties

        /// <summary>
        ///     Gets or sets the ParameterDataContext, which is the DataContext of this User control
        /// </summary>
        private ParameterDataContext ParameterDataContext => (ParameterDataContext) DataContext;

        /// <summary>
        ///     Specific remark on this parameter which complement the tooltip
        /// </summary>
        public string SetHelpText
        {
            // Goes through the hard cast in ParameterDataContext, so it needs a DataContext of
            // that type to be set.
            set => ParameterDataContext.HelpText = value;
        }

        /// <summary>
        ///     Gets or sets the ParameterDefinition, which is the DataContext's Parameter
        /// </summary>
        private BaseParameter ParameterDefinition => ParameterDataContext.Parameter;
        #endregion

        #region events

        /// <summary>
        ///     Event to notify the main application that one or more parameter has changed
        /// </summary>
        public event ParameterControlEvent OnParameterHasChanged;

        /// <summary>
        ///     Event to notify the ViewModel that the parameter screen needs close
        ///     This can be triggered by pressing Enter or a mouse double click
        /// </summary>
        public event CloseControlEvent OnCloseParameterScreen;

        public event GetHelpTextEvent OnGetHelpText;

        /// <summary>
        ///     Indicate if the control need to trigger the event to call for a refresh
        /// </summary>
        public bool RefreshTrigger { get; set; }

        /// <summary>
        ///     Index of the control in the tile list (for spool control)
        /// </summary>
        public int ControlIndex { get; set; }

        /// <summary>
        ///     Show the tooltip
        /// </summary>
        public string DefaultTooltip
        {
            // The value is not stored, so the tooltip that InitializeControls computes is not kept
            // by this control.
            set { }
        }

        /// <summary>
        ///     Set the undo value
        /// </summary>
        public object SetUndoValue
        {
            set { }
        }

        #endregion

        #region control actions

        /// <summary>
        ///     Focus/unfocus a control when this one is focus by the UI
        /// </summary>
        /// <param name="focus"></param>
        public void FocusControl(bool focus)
        {
            // Gaining focus only publishes the help text. Losing focus also ends edit mode, so
            // later ActualValue notifications are handled again by ParameterPropChanged.
            if (focus)
                OnGetHelpText?.Invoke(ParameterDataContext.HelpText);
            else
            {
                ParameterDataContext.IsInEditMode = false;
                Background = null;
            }
        }

        /// <summary>
        /// Edit mode is cleared here only after the reset, whereas the command overload clears it
        /// first. ParameterPropChanged acts on ActualValue only while edit mode is off.
        /// </summary>
        public void Undo()
        {
            UndoToConnectVal();
            ParameterDataContext.IsInEditMode = false;
        }

        #endregion

        #region IDispose

        /// <summary>
        ///     Dispose all ressources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region event management and initialization methods

        /// <summary>
        ///     Handle the ModifiedState through the menu icon
        /// </summary>
        /// <param name="sender">Event from the sender</param>
        /// <param name="e">Event arguments</param>
        public void Undo(object sender, ExecutedRoutedEventArgs e)
        {
            // Guards against a command arriving after Dispose has set DataContext to null.
            if (ParameterDataContext != null)
            {
                ParameterDataContext.IsInEditMode = false;
                UndoToConnectVal();
            }
        }

        /// <summary>
        /// Resets to the type's default only when IsActualEqualToDefaultValue reports a difference.
        /// Unlike the undo paths, it marks the value as modified instead of AsConnect.
        /// </summary>
        public void SetDefaultSetting(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ParameterDataContext.Parameter.IsActualEqualToDefaultValue())
            {
                ParameterDataContext.IsInEditMode = false;
                    
                // Parameters of other types leave this method having only left edit mode.
                if (ParameterDefinition is Float32Parameter)
                {
                    var localParameter = ParameterDataContext.Parameter;
                    localParameter.ActualValue = ((Float32Parameter) localParameter).Float32ParamTypeRef.DefaultValue;
                    // Modified is chosen from the context's WasModified flag, which is read before
                    // the parameter's own WasModified is set to true on the next line.
                    ParameterDataContext.Modified = ParameterDataContext.WasModified ? ValueModifiedState.ModifiedAndWritten : ValueModifiedState.Modified;
                    localParameter.WasModified = true;
                    // UndoValue follows every committed value in this control, including this
                    // default.
                    ParameterDataContext.UndoValue.ActualValue = localParameter.ActualValue;
                    ((Float32Parameter) localParameter).ScalePendingValue();
                }
                else if (ParameterDefinition is Int32Parameter)
                {
                    var localParameter = ParameterDataContext.Parameter;
                    localParameter.ActualValue = ((Int32Parameter) localParameter).Int32ParamTypeRef.DefaultValue;
                    ParameterDataContext.Modified = ParameterDataContext.WasModified ? ValueModifiedState.ModifiedAndWritten : ValueModifiedState.Modified;
                    localParameter.WasModified = true;
                    ParameterDataContext.UndoValue.ActualValue = localParameter.ActualValue;
                    // The Int32 branch copies ActualValue straight into PendingWriteValue, while
                    // the Float32 branch derives it with ScalePendingValue.
                    ParameterDataContext.Parameter.PendingWriteValue = localParameter.ActualValue;
                }
            }
        }
        
        /// <summary>
        /// Reacts only to a DataContext change. It detaches from the old context and its current
        /// Parameter before attaching to the new ones.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Initialises only for a non-null DataContext. Clearing the DataContext, as Dispose
            // does, skips initialisation.
            if (e.Property.Name == "DataContext")
            {
                var oldContext = e.OldValue as ParameterDataContext;
                if (oldContext != null)
                {
                    // An old context without a Parameter still has its own PropertyChanged handler
                    // removed.
                    if (oldContext.Parameter != null)
                        oldContext.Parameter.PropertyChanged -= ParameterPropChanged;
                    oldContext.PropertyChanged -= OnPropertyOfDataContextChanged;
                }

                if (DataContext != null)
                {
                    var context = DataContext as ParameterDataContext;
                    if (context != null)
                    {
                        // Removing before adding means a Parameter that is already subscribed is
                        // not subscribed twice.
                        context.Parameter.PropertyChanged -= ParameterPropChanged;
                        context.Parameter.PropertyChanged += ParameterPropChanged;
                        // Removing before adding keeps a single subscription on that context.
                        context.PropertyChanged -= OnPropertyOfDataContextChanged;
                        context.PropertyChanged += OnPropertyOfDataContextChanged;
                    }

                    // Runs for any non-null DataContext, including one that is not a
                    // ParameterDataContext.
                    InitializeControls();
                }
            }
        }

        /// <summary>
        /// Puts the parameter back to ConnectValue, clears both WasModified flags and marks the
        /// state AsConnect. UndoValue is set last, so it matches the restored value.
        /// </summary>
        private void UndoToConnectVal()
        {
            if (ParameterDefinition is Float32Parameter)
            {
                var localParameter = ParameterDataContext.Parameter;
                var resetValue = localParameter.ConnectValue;
                localParameter.ActualValue = resetValue;
                localParameter.WasModified = false;
                ParameterDataContext.Modified = ValueModifiedState.AsConnect;
                ((Float32Parameter) localParameter).ScalePendingValue();
                ParameterDataContext.UndoValue.ActualValue = localParameter.ActualValue;
            }
            else if (ParameterDefinition is Int32Parameter)
            {
                var localParameter = ParameterDataContext.Parameter;
                var resetValue = localParameter.ConnectValue;
                localParameter.ActualValue = resetValue;
                localParameter.WasModified = false;
                ParameterDataContext.Modified = ValueModifiedState.AsConnect;
                ParameterDataContext.Parameter.PendingWriteValue = localParameter.ActualValue;
                ParameterDataContext.UndoValue.ActualValue = localParameter.ActualValue;
            }
        }

        /// <summary>
        /// When the context swaps its Parameter, the new one is subscribed and the controls are
        /// rebuilt. The previous Parameter is not detached here.
        /// </summary>
        private void OnPropertyOfDataContextChanged(object sender, PropertyChangedEventArgs e)
        {
            var vm = sender as ParameterDataContext;
            if (e.PropertyName == "Parameter")
            {
                vm.Parameter.PropertyChanged -= ParameterPropChanged;
                vm.Parameter.PropertyChanged += ParameterPropChanged;
                InitializeControls();
            }
        }

        private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Every command routed through this handler is always allowed.
            e.CanExecute = true;
        }

        private void OnTextBoxMouseLeave(object sender, RoutedEventArgs e)
        {
            // Commits the typed text only when an edit is in progress, so merely passing the mouse
            // over the box does nothing.
            if ((ParameterDataContext != null) && ParameterDataContext.IsInEditMode)
            {
                var textBox = sender as TextBox;
                // Pushes the text box content into the bound value first, so the following
                // HasActualValueChanged check sees the typed number.
                textBox?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();

                ParameterDataContext.IsInEditMode = false;
                if (ParameterDataContext.HasActualValueChanged())
                {
                    ParameterDataContext.UndoValue.ActualValue = ParameterDataContext.Parameter.ActualValue;
                    // Uses value equality on object-typed values. This is unlike the
                    // tolerance comparison used for floats elsewhere.
                    ParameterDataContext.WasModified = !Equals(ParameterDataContext.Parameter.ActualValue, ParameterDataContext.Parameter.ConnectValue);
                    InvokeParameterChanged();                    
                }
            }
        }

        private void OnValueBoxKeyUp(object sender, KeyEventArgs e)
        {
            // Return only pushes the text into the binding. It does not leave edit mode or raise
            // OnParameterHasChanged itself.
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                textBox?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            }
        }

        private void SetValueByKey(object sender, KeyEventArgs e)
        {
            // Entering edit mode here keeps ParameterPropChanged from reporting the value after
            // each key.
            ParameterDataContext.IsInEditMode = true;
            lastKeyPressed = e.Key;
            debounceTimer.Stop();
            debounceTimer.Start();
        }

        /// <summary>
        /// Ends edit mode for every burst, but reports a change only when the last key was a
        /// navigation key.
        /// </summary>
        private void DebounceTimer_Tick(object sender, EventArgs e)
        {
            debounceTimer.Stop();
            ParameterDataContext.IsInEditMode = false;

            // The list is rebuilt on every tick.
            var specialKeyList = new List<Key>
            {
                Key.Left,
                Key.Right,
                Key.Up,
                Key.Down,
                Key.Home,
                Key.End,
                Key.PageUp,
                Key.PageDown
            };

            // Example: pressing Up three times and pausing reports one change after 500 ms. Typing
            // digits and pausing ends edit mode but reports nothing, because the last key is not
            // in the list.
            if (specialKeyList.Contains(lastKeyPressed) && ParameterDataContext.HasActualValueChanged())
            {
                ParameterDataContext.UndoValue.ActualValue = ParameterDataContext.Parameter.ActualValue;
                ParameterDataContext.WasModified = !Equals(ParameterDataContext.Parameter.ActualValue, ParameterDataContext.Parameter.ConnectValue);
                InvokeParameterChanged();
            }
        }

        #endregion

        #region Other methods

        /// <summary>
        ///     Sets the DataContext for the FloatParameterItemControl
        /// </summary>
        private void InitializeControls()
        {
            // The initial state comes from the parameter's WasModified flag. The range and step
            // checks below can replace it, and the range check takes precedence.
            ParameterDataContext.Modified = ParameterDefinition.WasModified ? ValueModifiedState.ModifiedAndWritten : ValueModifiedState.Modified;
            DefaultTooltip = GetParameterTooltip(ParameterDefinition);
            InitializeParameterSlider(ValueSlider, ParameterDefinition);
            ParameterDataContext.ParamUnitText = GetParameterScientificSymbol(ParameterDefinition);

            var paramInt32 = ParameterDefinition as Int32Parameter;
            if (paramInt32 != null)
            {
                // A fresh Int32Parameter holding only the current value becomes the undo baseline.
                // The float copy also carries the type reference.
                ParameterDataContext.UndoValue = new Int32Parameter {ActualValue = paramInt32.ActualValue};
                
                // Example: with Minimum 0 and Maximum 10, a value of 12 gives OutOfRange. A value
                // of 5 whose GetStepSizedValue is 4 gives OutOfStep.
                if (paramInt32.ActualValue > paramInt32.Maximum || paramInt32.ActualValue < paramInt32.Minimum)
                {
                    ParameterDataContext.Modified = ValueModifiedState.OutOfRange;
                }
                else if (paramInt32.ActualValue != paramInt32.GetStepSizedValue())
                {
                    ParameterDataContext.Modified = ValueModifiedState.OutOfStep;
                }
            }
            else
            {
                var paramFloat32 = ParameterDefinition as Float32Parameter;
                if (paramFloat32 != null)
                {
                    ParameterDataContext.UndoValue = new Float32Parameter{ActualValue = paramFloat32.ActualValue, Float32ParamTypeRef = paramFloat32.Float32ParamTypeRef};
                    
                    if (paramFloat32.ActualValue > paramFloat32.Maximum || paramFloat32.ActualValue < paramFloat32.Minimum)
                    {
                        ParameterDataContext.Modified = ValueModifiedState.OutOfRange;
                    }
                    else if (paramFloat32.ActualValue != paramFloat32.GetStepSizedValue())
                    {
                        ParameterDataContext.Modified = ValueModifiedState.OutOfStep;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the body synchronously on the control's UI thread, so a
        /// notification from another thread blocks until the UI work is done.
        /// </summary>
        private void ParameterPropChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.Invoke(
                delegate
                {
                    // Reacts only to committed changes: not while in edit mode, and only when
                    // HasActualValueChanged is true.
                    if ((e.PropertyName == "ActualValue") && !ParameterDataContext.IsInEditMode && ParameterDataContext.HasActualValueChanged())
                    {
                        ParameterDataContext.Parameter.WasModified = true;
                        if (ParameterDataContext.Parameter.DataType == ParameterDataType.Float)
                        {
                            // Floats are compared within 0.000001. Example: an actual value of
                            // 1.0000004 against a ConnectValue of 1.0 differs by less than that,
                            // so WasModified is false.
                            ParameterDataContext.WasModified = !(Math.Abs(((float) ParameterDataContext.Parameter.ActualValue) - ((float) ParameterDataContext.Parameter.ConnectValue)) < 0.000001);
                        }
                        else
                        {
                            ParameterDataContext.WasModified = !Equals(ParameterDataContext.Parameter.ActualValue, ParameterDataContext.Parameter.ConnectValue);
                        }
                        ParameterDataContext.Modified = ParameterDataContext.WasModified ? ValueModifiedState.ModifiedAndWritten : ValueModifiedState.Modified;
                        // The slider is rebuilt so that its position follows a value changed from
                        // outside the control.
                        InitializeParameterSlider(ValueSlider, ParameterDefinition);
                        ParameterDataContext.UndoValue.ActualValue = ParameterDataContext.Parameter.ActualValue;
                        InvokeParameterChanged();
                    }
                
                    // Minimum and Maximum changes rebuild the slider only under the same no-edit,
                    // value-changed condition.
                    if ((e.PropertyName == "Minimum") || (e.PropertyName == "Maximum"))
                    {
                        if (!ParameterDataContext.IsInEditMode && ParameterDataContext.HasActualValueChanged())
                        {                            
                            InitializeParameterSlider(ValueSlider, ParameterDefinition);
                        }
                    }
                });
        }

        protected virtual void Dispose(bool disposing)
        {
            // The timer stop and parameter unsubscription run only when disposing. Emptying the
            // events and clearing DataContext run in every case.
            if (disposing)
            {
                debounceTimer.Stop();
                var param = DataContext as ParameterDataContext;
                if ((param != null) && (param.Parameter != null))
                    param.Parameter.PropertyChanged -= ParameterPropChanged;
            }

            if (OnParameterHasChanged != null)
            {
                // GetInvocationList returns a snapshot array, so removing handlers inside the loop
                // is allowed.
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

            // Setting DataContext to null goes through OnPropertyChanged, which detaches the
            // context handler and skips InitializeControls.
            DataContext = null;
        }

        private void OnValueSliderDragStarted(object sender, DragStartedEventArgs e)
        {
            // Edit mode during the drag keeps ParameterPropChanged from reporting every
            // intermediate slider value.
            ParameterDataContext.IsInEditMode = true;
        }

        private void OnValueSliderDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Edit mode is cleared before the check, so the whole drag is reported as one change.
            ParameterDataContext.IsInEditMode = false;
            if (ParameterDataContext.HasActualValueChanged())
            {
                ParameterDataContext.Parameter.WasModified = true;
                if (ParameterDefinition is Int32Parameter)
                {
                    // Int32 values are unboxed and compared exactly, while Float32 values use the
                    // 0.000001 tolerance.
                    ParameterDataContext.WasModified = (int) ParameterDataContext.Parameter.ActualValue != (int) ParameterDataContext.Parameter.ConnectValue;
                }
                else if (ParameterDefinition is Float32Parameter)
                {
                    ParameterDataContext.WasModified = (Math.Abs((float) ParameterDataContext.Parameter.ActualValue - (float) ParameterDataContext.Parameter.ConnectValue)) > 0.000001;
                }
                ParameterDataContext.Modified = ParameterDataContext.WasModified ? ValueModifiedState.ModifiedAndWritten : ValueModifiedState.Modified;
                EconLogger.Log.Debug("OnValueSliderDragCompleted before InvokeParameterChanged");
                ParameterDataContext.UndoValue.ActualValue = ParameterDataContext.Parameter.ActualValue;
                InvokeParameterChanged();
            }
        }

        /// <summary>
        ///     Invokes the parameter change.
        /// </summary>
        /// <param name="changed">
        ///     if set to <c>true</c> a parameter has changed.
        /// </param>        
        private void InvokeParameterChanged(bool changed = true)
        {
            // Sends the context, the changed flag and RefreshTrigger. With no subscriber, nothing
            // happens.
            OnParameterHasChanged?.Invoke((ParameterDataContext) DataContext, changed, RefreshTrigger);
        }
        #endregion
    }
}
