/*
 * Shows an enum parameter as a combo box of display names and keeps the selection in step with its
 * EnumParameterDataContext, covering the parameter's actual value, pending write value and
 * modified state. Setting the DataContext, or a change to its Parameter property, refills the list
 * and refreshes the bound SelectedIndex. A user pick writes back through the binding, then queues
 * SetNewItem, which updates the pending value and raises OnParameterHasChanged. The _init and
 * _undo flags mark selection changes the control makes itself, so ChangeSelection does not treat
 * them as user picks. The undo, default and connect-value commands overwrite ActualValue directly
 * and set _undo first.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Controls.Interface;
using DORRIFEN.ViewModels.Parameter;

namespace DORRIFEN.Controls
{
  public partial class EnumParameterItemControl : BaseParameterControl, IParameterControl, IDisposable, IParameterTileControl
  {
    /// <summary>
    /// Set before code writes ActualValue, so the selection change that follows is not handled as a
    /// user pick; the next ChangeSelection clears it.
    /// </summary>
    private bool _undo;
    /// <summary>
    /// True while the item list is being rebuilt. It starts true, so the first selection change
    /// after loading is ignored, and ChangeSelection clears it.
    /// </summary>
    private bool _init = true;
    /// <summary>
    /// Dependency property, default false, that ChangeSelection sets when the parameter's
    /// ActualValue matches none of the enumerator values.
    /// </summary>
    public static readonly DependencyProperty IsEnumValueInvalidProperty = DependencyProperty.Register(nameof (IsEnumValueInvalid), typeof (bool), typeof (EnumParameterItemControl), new PropertyMetadata((object) false));

    public event ParameterControlEvent OnParameterHasChanged;

    public event CloseControlEvent OnCloseParameterScreen;

    public event GetHelpTextEvent OnGetHelpText;

    public EnumParameterItemControl()
    {
      this.InitializeComponent();
      this.EnumValue.AllowDrop = false;
    }

    private BaseParameter ParameterDefinition
    {
      get
      {
        return this.GetDataContext.Parameter;
      }
    }

    /// <summary>
    /// Only a DataContext change is handled. The control subscribes to the new context's property
    /// changes, so a replaced Parameter later rebuilds the list, and then it rebuilds the list at
    /// once.
    /// </summary>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);
      if (!(e.Property.Name == "DataContext"))
        return;
      if (this.DataContext != null)
        (this.DataContext as INotifyPropertyChanged).PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyOfDataContextChanged);
      this.InitializeControls();
    }

    /// <summary>
    /// When the context gets a new Parameter, its current ActualValue is recorded as UndoValue
    /// before the list is rebuilt; Undo() restores this value later.
    /// </summary>
    private void OnPropertyOfDataContextChanged(object sender, PropertyChangedEventArgs e)
    {
      EnumParameterDataContext parameterDataContext = sender as EnumParameterDataContext;
      if (!(e.PropertyName == "Parameter"))
        return;
      parameterDataContext.UndoValue = parameterDataContext.Parameter.ActualValue;
      this.InitializeControls();
    }

    public object SetUndoValue
    {
      set
      {
      }
    }

    public string SetHelpText
    {
      set
      {
        this.GetDataContext.HelpText = value;
      }
    }

    public int ControlIndex { get; set; }

    public string DefaultTooltip
    {
      set
      {
        this.ToolTip = value;
      }
    }

    public bool RefreshTrigger { get; set; }

    private EnumParameterDataContext GetDataContext
    {
      get
      {
        return (EnumParameterDataContext) this.DataContext;
      }
    }

    /// <summary>
    /// Gaining focus raises OnGetHelpText with the context's help text if anyone listens; losing
    /// focus clears the control background.
    /// </summary>
    public void FocusControl(bool aFocus)
    {
      if (aFocus)
      {
        if (this.OnGetHelpText == null)
          return;
        this.OnGetHelpText(this.GetDataContext.HelpText);
      }
      else
        this.Background = null;
    }

    public void Undo(object sender, ExecutedRoutedEventArgs e)
    {
      this.UndoToConnectVal();
    }

    /// <summary>
    /// Resets the parameter to the value read at connect. The actual and pending write values both
    /// become ConnectValue, both modified flags clear, the state becomes AsConnect and listeners
    /// are told of the change.
    /// </summary>
    private void UndoToConnectVal()
    {
      this._undo = true;
      EnumParameter parameter = this.GetDataContext.Parameter;
      parameter.ActualValue = parameter.ConnectValue;
      parameter.PendingWriteValue = parameter.ActualValue;
      parameter.WasModified = false;
      this.GetDataContext.WasModified = false;
      this.GetDataContext.Modified = ValueModifiedState.AsConnect;
      this.GetDataContext.Update();
      this.InvokeParameterChanged(true);
    }

    /// <summary>
    /// Restores the UndoValue recorded when the current Parameter was set and resets the combo box
    /// background. Unlike the connect undo, it leaves the pending write value and the modified
    /// flags as they are and raises no change event.
    /// </summary>
    public void Undo()
    {
      this.EnumValue.SetResourceReference(Control.BackgroundProperty, "CatagoryPaneColor");
      this._undo = true;
      this.GetDataContext.Parameter.ActualValue = this.GetDataContext.UndoValue;
      this.GetDataContext.Update();
    }

    private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// Returns early when ActualValue already equals the type's default, so a no-op raises no
    /// change event. Otherwise the actual and pending write values take the default, and the state
    /// becomes ModifiedDiffAsConnect if the context was already modified, else Default.
    /// </summary>
    public void SetDefaultSetting(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.GetDataContext.Parameter.ActualValue == this.GetDataContext.Parameter.EnumParamTypeRef.DefaultValue)
        return;
      this._undo = true;
      EnumParameter parameter = this.GetDataContext.Parameter;
      parameter.ActualValue = parameter.EnumParamTypeRef.DefaultValue;
      parameter.PendingWriteValue = parameter.EnumParamTypeRef.DefaultValue;
      this.GetDataContext.Modified = this.GetDataContext.WasModified ? ValueModifiedState.ModifiedDiffAsConnect : ValueModifiedState.Default;
      parameter.WasModified = true;
      this.GetDataContext.Update();
      this.InvokeParameterChanged(true);
    }

    /// <summary>
    /// Rebuilds the combo box from the enum's display names and sets the tooltip to the default
    /// value's display name. The tooltip lookup relies on DisplayNames and EnumeratorValues sharing
    /// positions.
    /// </summary>
    private void InitializeControls()
    {
      this._init = true;
      if (this.GetDataContext == null)
        return;
      EnumParameter parameter = this.GetDataContext.Parameter;
      this.DefaultTooltip = parameter.EnumParamTypeRef.EnumDispTypeRef.DisplayNames[this.GetEnumIndexByEnumValue(parameter.EnumParamTypeRef.DefaultValue)];
      string[] displayNames = parameter.EnumParamTypeRef.EnumDispTypeRef.DisplayNames;
      this.EnumValue.Items.Clear();
      foreach (string str in displayNames)
        this.EnumValue.Items.Add(str);
      // Clearing the items drops the bound selection, so the current value is shown again; the
      // selection change this makes is programmatic too.
      this._init = true;
      this.EnumValue.GetBindingExpression(Selector.SelectedIndexProperty)?.UpdateTarget();
      // The background follows the parameter's own WasModified flag: ModifiedDiffAsConnect when it
      // is set, Default otherwise.
      ValueModifiedState aValueModifiedState = parameter.WasModified ? ValueModifiedState.ModifiedDiffAsConnect : ValueModifiedState.Default;
      this.ModifyState(aValueModifiedState);
    }

    /// <summary>
    /// Linear search for the position of aValue among the enumerator values, returning -1 if it is
    /// absent. For values {0, 2, 5}, 5 gives 2 and 3 gives -1.
    /// </summary>
    private int GetEnumIndexByEnumValue(uint aValue)
    {
      int num = 0;
      foreach (uint enumeratorValue in this.GetDataContext.Parameter.EnumParamTypeRef.EnumDispTypeRef.EnumeratorValues)
      {
        if (aValue == enumeratorValue)
          return num;
        ++num;
      }
      return -1;
    }

    /// <summary>
    /// Maps a state to a background resource: Default, zero and AsConnect use CatagoryPaneColor,
    /// and Modified uses ActiveHeadingColor. Any other state leaves the background as it is.
    /// </summary>
    private void ModifyState(ValueModifiedState aValueModifiedState)
    {
      if (aValueModifiedState == ValueModifiedState.Default || aValueModifiedState == 0)
      {
        this.EnumValue.SetResourceReference(Control.BackgroundProperty, "CatagoryPaneColor");
      }
      else if (aValueModifiedState == ValueModifiedState.AsConnect)
      {
        this.EnumValue.SetResourceReference(Control.BackgroundProperty, "CatagoryPaneColor");
      }
      else if (aValueModifiedState == ValueModifiedState.Modified)
      {
        this.EnumValue.SetResourceReference(Control.BackgroundProperty, "ActiveHeadingColor");
      }
    }

    /// <summary>
    /// Runs queued by ChangeSelection after the binding has written the picked ActualValue; in both
    /// branches listeners are then told of the change.
    /// </summary>
    private void SetNewItem()
    {
      if (this.GetDataContext == null)
        return;
      EnumParameter parameter = this.GetDataContext.Parameter;
      // Picking the connect value again resets the pending write to it and marks the context as
      // unchanged from connect.
      if (parameter.ActualValue == parameter.ConnectValue)
      {
        parameter.PendingWriteValue = parameter.ActualValue;
        parameter.WasModified = false;
        this.GetDataContext.WasModified = false;
        this.GetDataContext.Modified = ValueModifiedState.AsConnect;
      }
      else
      {
        // Any value other than the connect value becomes the pending write, and the context
        // refreshes itself through Update.
        parameter.PendingWriteValue = parameter.ActualValue;
        this.GetDataContext.Update();
      }
      this.InvokeParameterChanged(true);
    }

    /// <summary>
    /// Forwards a selection change only when neither flag is set, then clears both flags, so a flag
    /// covers just the next selection change.
    /// </summary>
    private void ChangeSelection(object sender, SelectionChangedEventArgs e)
    {
      if (!this._init && !this._undo)
      {
        // A user pick: the binding writes the picked value (SelectedIndex) into the parameter.
        this.EnumValue.GetBindingExpression(Selector.SelectedIndexProperty)?.UpdateSource();
        // Deferred through the dispatcher, so SetNewItem runs after this handler and the binding
        // update have finished.
        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(this.SetNewItem));
      }
      this._undo = false;
      this._init = false;
      if (this.GetDataContext == null)
        return;
      // Recomputed on every selection change, including the suppressed ones, so the invalid mark
      // follows values set by code too.
      this.IsEnumValueInvalid = this.GetEnumIndexByEnumValue(this.GetDataContext.Parameter.ActualValue) == -1;
    }

    private void DoClose(object sender, MouseButtonEventArgs e)
    {
      if (this.OnCloseParameterScreen == null)
        return;
      this.OnCloseParameterScreen(true);
    }

    /// <summary>
    /// Removes every subscriber from the three events one delegate at a time, then drops the
    /// DataContext.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (this.OnParameterHasChanged != null)
      {
        foreach (ParameterControlEvent invocation in this.OnParameterHasChanged.GetInvocationList())
          this.OnParameterHasChanged -= invocation;
      }
      if (this.OnCloseParameterScreen != null)
      {
        foreach (CloseControlEvent invocation in this.OnCloseParameterScreen.GetInvocationList())
          this.OnCloseParameterScreen -= invocation;
      }
      if (this.OnGetHelpText != null)
      {
        foreach (GetHelpTextEvent invocation in this.OnGetHelpText.GetInvocationList())
          this.OnGetHelpText -= invocation;
      }
      this.DataContext = null;
    }

    /// <summary>
    /// Passes the context, the changed flag and RefreshTrigger to OnParameterHasChanged; with no
    /// subscribers nothing happens.
    /// </summary>
    private void InvokeParameterChanged(bool changed = true)
    {
      if (this.OnParameterHasChanged == null)
        return;
      this.OnParameterHasChanged((ParameterDataContext) this.DataContext, changed, this.RefreshTrigger);
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void EnumParameterItemControl_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      this.InitializeControls();
    }

    public bool IsEnumValueInvalid
    {
      get
      {
        return (bool) this.GetValue(EnumParameterItemControl.IsEnumValueInvalidProperty);
      }
      set
      {
        this.SetValue(EnumParameterItemControl.IsEnumValueInvalidProperty, value);
      }
    }
  }
}
