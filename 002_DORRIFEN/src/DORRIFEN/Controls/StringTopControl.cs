/*
 * Edits one string parameter held by a StringParameterDataContext. Text typed into the editor is
 * copied straight into the parameter's ActualValue and PendingWriteValue, but
 * OnParameterHasChanged is held back until editing ends through Return, Tab, a Windows key or loss
 * of keyboard focus. Two routed commands reset the value to the factory default or back to the
 * connect value, and the public Undo restores a stored byte value. The flags _init, _undo,
 * PendingChange and _changesWrittenToDevice, together with the data context's IsInEditMode, decide
 * which text change is reported and keep one edit from being reported twice. The last clicked
 * element is tracked so that losing focus to a Button does not end edit mode.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DORRIFEN.Controls.Commands;
using DORRIFEN.Controls.Interface;
using DORRIFEN.DataTypes;
using DORRIFEN.ViewModels.Parameter;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Controls
{
    /**********************************************************************/
    // StringTopControl is used for StringTop parameter control generation
    /**********************************************************************/
    /// <summary>
    /// Interaction logic for StringTopControl.xaml
    /// </summary>
    public partial class StringTopControl : BaseParameterControl, IParameterControl, IDisposable
    {
        /// <summary>
        /// Raised with the data context, true and RefreshTrigger after a reset to default, an undo
        /// to the connect value or a committed user edit; Dispose detaches every subscriber.
        /// </summary>
        public event ParameterControlEvent OnParameterHasChanged;
        public event ParameterControlTriggerEvent OnParameterIsTriggered;
        public event CloseControlEvent OnCloseParameterScreen;
        public event GetHelpTextEvent OnGetHelpText;

        #region Auto Properties
        public string SetHelpText { get; set; }

        public int ControlIndex { get; set; }

        public string DefaultTooltip { get; set; }

        public object SetUndoValue { get; set; }

        /// <summary>
        /// True from a user text change until it is reported or focus leaves; the key handlers
        /// return early while it is false, so an edit already reported is not sent again.
        /// </summary>
        public bool PendingChange { get; private set; }
        #endregion

        #region Member Variables
        //lokal
        private bool _undo;
        /// <summary>
        /// Cleared by each user text change and set once the value has been reported; the
        /// lost-focus handler reports only while it is false.
        /// </summary>
        private bool _changesWrittenToDevice;
        /// <summary>
        /// Element under the last mouse press, used to find out whether the press landed inside a
        /// Button; cleared when the editor gets focus.
        /// </summary>
        private DependencyObject lastClickedElement;
        /// <summary>
        /// Set by Initialize so the first text change after a new parameter is applied but neither
        /// marked pending nor reported; gaining focus clears it, so every later change counts as a
        /// user edit.
        /// </summary>
        private bool _init;
        #endregion

        /**********************************************************************/
        // Constructor

        // Constructor of Control
        //
        // @param
        // @return
        /**********************************************************************/
        public StringTopControl()
        {
            InitializeComponent();

            // Both commands can always run, since CommandCanExecute sets CanExecute to true
            // without any check.
            CommandBindings.Add( new CommandBinding( ParameterValueCommand.ParameterHasChangedToDefault,
                                                     new ExecutedRoutedEventHandler( SetValueExecuted ),
                                                     new CanExecuteRoutedEventHandler( CommandCanExecute ) ) );
            CommandBindings.Add( new CommandBinding( ParameterValueCommand.ParameterUndone,
                                                     new ExecutedRoutedEventHandler( Undo ),
                                                     new CanExecuteRoutedEventHandler( CommandCanExecute ) ) );
            // A preview handler, so this control records the original source before inner elements
            // such as buttons handle the press.
            PreviewMouseDown += OnPreviewMouseDown;
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            lastClickedElement = e.OriginalSource as DependencyObject;
        }

        /**********************************************************************/
        // Undo

        // Method is called to Undo the last user change undefined by connect value
        //
        // @param:          object sender
        // @param:          ExecutedRoutedEventArgs e
        // @return
        /**********************************************************************/
        private void Undo(object sender, ExecutedRoutedEventArgs e)
        {
            UndoToConnectVal();
        }

        /**********************************************************************/
        // SetValueExecuted

        // Method is called when the user clicks on the symbol which symbolises
        // the setting of the value back to the factory value
        //
        // @param:          object sender
        // @param:          ExecutedRoutedEventArgs e
        // @return
        /**********************************************************************/
        private void SetValueExecuted( object sender, ExecutedRoutedEventArgs e )
        {
            // _undo makes the next ParameterChanged call skip its report; it is set before the
            // early return, so it also applies when the value already equals the default.
            _undo = true;
            GetDataContext.IsInEditMode = false;

            if( ParameterDefinition is StringParameter )
            {
                StringParameter ParameterIf = ParameterDefinition as StringParameter;

                // A null default becomes an empty string; for example, with no default bytes and
                // an empty ActualValue the method returns without reporting anything.
                string Factory = ParameterIf.StringTypeRef.DefaultValue == null
                                          ? string.Empty
                                          : Encoding.UTF8.GetString( ParameterIf.StringTypeRef.DefaultValue );
                // if actual value and factory values are the same -> do nothing
                if( ParameterIf.ActualValue == Factory )
                {
                    PendingChange = false;
                    return;
                }

                // actual value and factory are different -> set actual value to factory
                ParameterIf.ActualValue = Factory;
                ParameterIf.PendingWriteValue = ParameterIf.ActualValue;

                // Modified is judged against the connect value: a default equal to ConnectValue
                // gives AsConnect, any other gives HasNotBeenWrittenToDevice, while the parameter
                // itself is always flagged as modified.
                GetDataContext.WasModified = ParameterIf.ActualValue != ParameterIf.ConnectValue;
                GetDataContext.Modified = GetDataContext.WasModified ? ValueModifiedState.HasNotBeenWrittenToDevice : ValueModifiedState.AsConnect;
                ParameterIf.WasModified = true;

                OnParameterHasChanged?.Invoke((ParameterDataContext) DataContext, true, RefreshTrigger);
                PendingChange = false;

                // Marks the reset as already reported, so a later focus loss does not raise the
                // event again.
                _changesWrittenToDevice = true;
            }
        } //SetValueExecuted

        /**********************************************************************/
        // CommandCanExecute

        // Method ist called, when the user executes a command
        //
        // @param:          object sender
        // @param:          CanExecuteRoutedEventArgs e
        // @return
        /**********************************************************************/
        private void CommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
        {
            e.CanExecute = true;
        } //CommandCanExecute

        /// <summary>
        /// Direct cast: a null DataContext gives null, but a DataContext of any other type throws
        /// InvalidCastException.
        /// </summary>
        private StringParameterDataContext GetDataContext =>
            (StringParameterDataContext)DataContext;

        /// <summary>
        /// Null when there is no data context, which makes the 'is StringParameter' checks fail.
        /// </summary>
        protected BaseParameter ParameterDefinition => GetDataContext?.Parameter;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // On each DataContext change the old context's handler is removed before the new one
            // is added, so the control listens only to its current context; Dispose clearing
            // DataContext goes through this path.
            if (e.Property.Name == "DataContext" && e.OldValue is INotifyPropertyChanged oldContext)
            {
                oldContext.PropertyChanged -= OnPropertyOfDataContextChanged;
            }
            if (e.Property.Name == "DataContext" && DataContext != null)
            {
                (DataContext as INotifyPropertyChanged).PropertyChanged += OnPropertyOfDataContextChanged;
                Initialize();
            }
        }

        /// <summary>
        /// Replacing the Parameter on the same data context re-runs Initialize, which sets _init
        /// again and refreshes the caption.
        /// </summary>
        private void OnPropertyOfDataContextChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ParameterDataContext.Parameter))
            {
                Initialize();
            }
        }

        private void Initialize()
        {
            if (GetDataContext != null)
            {
                _init = true;
                StringParameter ParameterIf = GetDataContext.Parameter;
                
                // set parameter caption
                ParamNameTextBlock.Text = ParameterIf.GetText(ParameterIf.StringTypeRef.DisplayNameTextGuid);
                PendingChange = false;
            }
        }

        /**********************************************************************/
        // FocusControl

        // Set or unset the focus on control element
        //
        // @param           bool aFocus
        // @return
        /**********************************************************************/
        public void FocusControl( bool aFocus )
        {
        }

        /**********************************************************************/
        // UndoToConnectVal

        // Sets selected value to Connect Value
        //
        // @param
        // @return
        /**********************************************************************/
        private void UndoToConnectVal()
        {
            // Without a StringParameter nothing happens, not even the flag and edit-mode changes.
            if( ParameterDefinition is StringParameter )
            {
                StringParameter ParameterIf = ParameterDefinition as StringParameter;

                _undo = true;
                GetDataContext.IsInEditMode = false;
                
                // Set to original value
                ParameterIf.ActualValue = ParameterIf.ConnectValue;
                ParameterIf.PendingWriteValue = ParameterIf.ActualValue;

                ParameterIf.WasModified = false;

                GetDataContext.WasModified = false;
                GetDataContext.Modified = ValueModifiedState.AsConnect;

                OnParameterHasChanged?.Invoke((ParameterDataContext) DataContext, true, RefreshTrigger);
                PendingChange = false;
                _changesWrittenToDevice = true;
            }
        }

        /**********************************************************************/
        // Undo

        // Sets selected value from Undo Value Type value
        //
        // @param
        // @return
        /**********************************************************************/
        public void Undo()
        {
            // A null or non-byte-array SetUndoValue yields an empty string; the bytes are decoded
            // with Encoding.Default.
            string NewValue = Encoding.Default.GetString((SetUndoValue as byte[])??Array.Empty<byte>());
            GetDataContext.Parameter.ActualValue = NewValue;
            GetDataContext.StringValue = NewValue;

            StringParameter ParameterIf = ParameterDefinition as StringParameter;
            // Modified becomes AsConnect only when the filtered restored text matches the filtered
            // connect value; otherwise it keeps its previous state, and no event is raised here.
            if( ( ParameterIf != null ) &&
                ( StringParameterDataContext.Filter( GetDataContext.Parameter.ActualValue ) == StringParameterDataContext.Filter( ParameterIf.ConnectValue ) ) )
            {
                GetDataContext.Modified = ValueModifiedState.AsConnect;
            }
        }

        public bool RefreshTrigger { get; set; }

        /**********************************************************************/
        // TextChanged

        // method for handling text changes on string entry controls
        //
        // @param           object sender
        // @param           TextChangedEventArgs e
        // @return
        /**********************************************************************/
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            // Invoke runs the update synchronously on the control's UI thread.
            Dispatcher?.Invoke(
                () =>
                {
                    StringParameter ParameterIf = ParameterDefinition as StringParameter;
                    
                    if (ParameterIf != null)
                    {
                        // Copies the text box's current text; a sender that is not a TextBox gives
                        // an empty string.
                        ParameterIf.ActualValue = new string((sender as TextBox)?.Text.ToCharArray());
                        ParameterIf.PendingWriteValue = ParameterIf.ActualValue;

                        ParameterIf.WasModified = true;
                        // Same rule as the reset: typing the connect value back returns the state
                        // to AsConnect.
                        GetDataContext.WasModified = ParameterIf.ActualValue != ParameterIf.ConnectValue;
                        GetDataContext.Modified = GetDataContext.WasModified ? ValueModifiedState.HasNotBeenWrittenToDevice : ValueModifiedState.AsConnect;

                        if(_init)
                        {
                            PendingChange = false;
                            _init = false;
                            return;
                        }

                        // In edit mode ParameterChanged makes no report and PendingChange stays
                        // true until editing ends; outside edit mode the change is reported at
                        // once.
                        _changesWrittenToDevice = false;
                        PendingChange = true;
                        ParameterChanged();
                    }
                });
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // These keys end editing and commit a pending change; a Return already committed in
            // PreviewKeyDown finds PendingChange false and returns here.
            if( e.Key == Key.Return || e.Key == Key.Tab || e.Key == Key.LWin || e.Key == Key.RWin )
            {
                if( !PendingChange )
                {
                    return;
                }

                GetDataContext.IsInEditMode = false;
                
                ParameterChanged();
            }
            else
            {
                // Any other key release, such as a letter or an arrow, puts the data context back
                // in edit mode.
                GetDataContext.IsInEditMode = true;
            }
        }

        /**********************************************************************/
        // ParameterHasChanged

        // Method deals with an occured parameter change, only event on UI-Thread.
        // This occurs when user actively changes the value.
        //
        // @param
        // @return
        /**********************************************************************/
        private void ParameterChanged()
        {
            // The change is reported only outside edit mode and not right after a reset or undo,
            // and not when the last click was on a button, whose command reports the value
            // itself.
            if (GetDataContext != null && !GetDataContext.IsInEditMode && !_undo)
            {
                Dispatcher?.Invoke(() =>
                {
                    if (this.FindParent<Button>(lastClickedElement) == null)
                    {
                        OnParameterHasChanged?.Invoke((ParameterDataContext)DataContext, true, RefreshTrigger);
                    }
                    PendingChange = false;
                });
            }

            // _undo suppresses only one call: it is cleared whether or not a report was made, and
            // in edit mode PendingChange stays set so the edit can still be committed later.
            _undo = false;
            if (!GetDataContext.IsInEditMode)
            {
                PendingChange = false;
            }
        } //ParameterHasChanged

        /**********************************************************************/
        // CleanUpOnClose

        // Method is called for cleanup if the main program came to an end
        //
        // @param
        // @return
        /**********************************************************************/
        protected virtual void Dispose(bool disposing)
        {
            if (DataContext != null)
            {
                // The context leaves edit mode and gets Update while it is still attached to this
                // control.
                GetDataContext.IsInEditMode = false;
                GetDataContext?.Update();
            }
            // Each subscriber is removed one by one from a copy of the invocation list, so the
            // control drops its references to all of them.
            OnParameterHasChanged?.GetInvocationList()?
                .ToList()
                .ForEach(d => OnParameterHasChanged -= (ParameterControlEvent) d);

            OnParameterIsTriggered?.GetInvocationList()?
                .ToList()
                .ForEach(d => OnParameterIsTriggered -= (ParameterControlTriggerEvent) d);

            OnCloseParameterScreen?.GetInvocationList()
                .ToList()
                .ForEach(d => OnCloseParameterScreen -= (CloseControlEvent) d);

            OnGetHelpText?.GetInvocationList()
                .ToList()
                .ForEach(d => OnGetHelpText -= (GetHelpTextEvent) d);

            if (DataContext != null)
            {
                // Clearing DataContext runs OnPropertyChanged, which unhooks this control from the
                // old context's PropertyChanged.
                DataContext = null;
            }
            PendingChange = false;
        } //CleanUpOnClose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void TextEditor_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the editor starts edit mode, clears _init so every later text change is a
            // user edit, and forgets the last click so an earlier button press does not affect the
            // next focus loss.
            GetDataContext.IsInEditMode = true;
            _init = false;
            lastClickedElement = null;
        }

        private void TextEditor_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // When the last press was on a Button or anything inside one, edit mode is kept, so
            // ParameterChanged below makes no report, yet PendingChange is still cleared at the
            // end.
            Button relatedButton = this.FindParent<Button>(lastClickedElement);

            if (GetDataContext != null && relatedButton == null)
            {
                GetDataContext.IsInEditMode = false;
            }

            // A pending change not yet reported is committed once; setting _changesWrittenToDevice
            // first keeps a second focus loss from reporting it again.
            if (!_changesWrittenToDevice && PendingChange)
            {
                _changesWrittenToDevice = true;
                ParameterChanged();
            }
            PendingChange = false;
        }

        /// <summary>
        /// Walks up the visual tree and returns child itself if it is already a T, or null when
        /// child is null or the root is passed without a match.
        /// </summary>
        private T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            while (child != null && !(child is T))
            {
                child = VisualTreeHelper.GetParent(child);
            }

            return child as T;
        }

        private void TextEditor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marked handled so no later handler processes the Return; after the commit focus
                // moves to the next element in tab order.
                e.Handled = true;
                if (!PendingChange)
                {
                    return;
                }

                GetDataContext.IsInEditMode = false;

                ParameterChanged();
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
    }
}
