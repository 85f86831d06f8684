/*
 * Presents a system function as a tile that runs its steps one at a time. Assigning Function binds
 * the DataContext one-way to the function's CurrentStep, so every step change arrives in
 * OnPropertyChanged. That handler refreshes the step text, resolves the two button captions and
 * moves the value-change subscriptions from the old step to the new one. The start button creates
 * a FunctionExecutorElement that drives the steps, and the two step buttons forward to it. Its
 * executing and progress callbacks toggle the loading view, dispose the executor when the function
 * ends and pass the state on through IsAlive together with ControlIndex.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using Jalvetia.Econ.Core.DataModel;
using Core.Logic.XPAHandler.Data;
using jalvetia.x1menutree.v00;
using jalvetia.systemfunctions;
using DORRIFEN.Controls.Interface;
using DORRIFEN.Logic;

namespace DORRIFEN.Controls
{
  public partial class SystemFunctionControl : TileViewBase, ISystemFunctionControl
  {
    /// <summary>
    /// Stored by SetHelpText and handed to OnGetHelpText when the tile gains focus.
    /// </summary>
    private string _HelpText;
    private SystemFunction _Function;
    /// <summary>
    /// Executor for the current run. It is replaced on each start click and disposed when the
    /// function reports it is no longer executing.
    /// </summary>
    private FunctionExecutorElement _Presenter;

    public event GetHelpTextEvent OnGetHelpText;

    public string SetHelpText
    {
      set
      {
        this._HelpText = value;
      }
    }

    public bool IsEnable
    {
      set
      {
        this.IsEnabled = value;
      }
    }

    public int ControlIndex { get; set; }

    public string SetFunctionText
    {
      set
      {
        this.systemFunctionDefinition.Text = value;
      }
    }

    public SystemFunction Function
    {
      get
      {
        return this._Function;
      }
      set
      {
        this._Function = value;
        this.SetBinding(FrameworkElement.DataContextProperty, new Binding()
        {
          Path = new PropertyPath("CurrentStep", new object[0]),
          Mode = BindingMode.OneWay,
          Source = this.Function
        });
        // The automation id is built from the function's Guid plus a fixed suffix, giving each
        // tile's parent element its own id.
        AutomationProperties.SetAutomationId(this.ParentControl, this._Function.Guid.ToString() + "_TileParent");
      }
    }

    public SystemFunctionControl()
    {
      this.InitializeComponent();
    }

    public void FocusControl(bool aFocus)
    {
      if (!aFocus || this.OnGetHelpText == null)
        return;
      this.OnGetHelpText(this._HelpText);
    }

    /// <summary>
    /// Step text is built only when a step exists and names a display text (non-zero
    /// TextDisplayGuidRef); otherwise the text is cleared. The assignment is queued on the
    /// control's dispatcher, so calls from value-change callbacks reach the TextBlock on its own
    /// thread.
    /// </summary>
    private void UpdateStepText()
    {
      SystemFunctionStep currentStep = (this.Function).CurrentStep;
      string functionStepText = string.Empty;
      if (currentStep != null && currentStep.TextDisplayGuidRef != 0U)
      {
        currentStep.GenerateStepText(XpaDataContainerBase.Current().TextContainer);
        functionStepText = currentStep.StepText;
      }
      this.Dispatcher.InvokeAsync(() => this.systemFunctionStep.Text = functionStepText);
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      if (e.Property.Name == FrameworkElement.DataContextProperty.Name)
      {
        this.UpdateStepText();
        SystemFunctionStep newValue = e.NewValue as SystemFunctionStep;
        if (newValue != null)
        {
          // Every monitor value and both parameter lists of the new step are watched, so an
          // ActualValue change in any of them regenerates the step text.
          foreach (BaseMonitorValue monitorsReferences in newValue.MonitorsReferencesList)
            monitorsReferences.PropertyChanged += new PropertyChangedEventHandler(this.MonitorValueChanged);
          foreach (BaseParameter parameterValueRef in newValue.ParameterValueRefList)
            parameterValueRef.PropertyChanged += new PropertyChangedEventHandler(this.MonitorValueChanged);
          foreach (BaseParameter parameterAdjustRef in newValue.ParameterAdjustRefList)
            parameterAdjustRef.PropertyChanged += new PropertyChangedEventHandler(this.MonitorValueChanged);
          // Caption order: the dictionary text when its guid ref is non-zero and the text is
          // non-empty, else the standard text for the button type if one is specified, else null.
          string button1Text = newValue.Button1TextDisplayGuidRef == 0U ? null : XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(newValue.Button1TextDisplayGuidRef);
          if (string.IsNullOrEmpty(button1Text))
            button1Text = newValue.Button1TypeSpecified ? SystemFunctionStep.GetButtonText(newValue.Button1Type) : null;
          string button2Text = newValue.Button2TextDisplayGuidRef == 0U ? null : XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(newValue.Button2TextDisplayGuidRef);
          if (string.IsNullOrEmpty(button2Text))
            button2Text = newValue.Button2TypeSpecified ? SystemFunctionStep.GetButtonText(newValue.Button2Type) : null;
          newValue.Button1Text = button1Text;
          newValue.Button2Text = button2Text;
        }
        else if (this.StartFuncButton != null)
          this.StartFuncButton.Visibility = Visibility.Visible;
        // Handlers come off the previous step's items, so a step left behind no longer refreshes
        // this tile's text.
        SystemFunctionStep oldValue = e.OldValue as SystemFunctionStep;
        if (oldValue != null)
        {
          foreach (BaseMonitorValue monitorsReferences in oldValue.MonitorsReferencesList)
            monitorsReferences.PropertyChanged -= new PropertyChangedEventHandler(this.MonitorValueChanged);
          foreach (BaseParameter parameterValueRef in oldValue.ParameterValueRefList)
            parameterValueRef.PropertyChanged -= new PropertyChangedEventHandler(this.MonitorValueChanged);
          foreach (BaseParameter parameterAdjustRef in oldValue.ParameterAdjustRefList)
            parameterAdjustRef.PropertyChanged -= new PropertyChangedEventHandler(this.MonitorValueChanged);
        }
      }
      base.OnPropertyChanged(e);
    }

    private void MonitorValueChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      if (!(propertyChangedEventArgs.PropertyName == "ActualValue"))
        return;
      this.UpdateStepText();
    }

    /// <summary>
    /// A new click first disposes any earlier executor. The function is initialised against the
    /// active container's model and monitor roots before the executor is created. The progress view
    /// is shown and the clicked button hidden even when the event was already handled.
    /// </summary>
    private void ButtonFunctionStartClicked(object sender, RoutedEventArgs e)
    {
      if (this._Presenter != null)
      {
        this._Presenter.Dispose();
        this._Presenter = null;
      }
      if (this.Function != null && !e.Handled)
      {
        XpaContainerItem xpaContainerItem = XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName);
        this.Function.InitializeFirstTime(xpaContainerItem.Modelroot, xpaContainerItem.Monitorroot, XpaDataContainerBase.Current().TextContainer);
        this._Presenter = new FunctionExecutorElement(xpaContainerItem.Monitorroot)
        {
          ConcreteFunction = this.Function
        };
        this._Presenter.FunctionIsExecuting += new Action<bool>(this.IsFunctionAlive);
        this._Presenter.ShowProgress += new Action<bool>(this.PresenterOnShowProgress);
        e.Handled = true;
      }
      this.PresenterOnShowProgress(true);
      if (!(sender is Button button))
        return;
      button.Visibility = Visibility.Collapsed;
    }

    private void PresenterOnShowProgress(bool show)
    {
      if (show)
      {
        this.LoadingProgress.Visibility = Visibility.Visible;
        this.FunctionGrid.Visibility = Visibility.Collapsed;
      }
      else
      {
        this.LoadingProgress.Visibility = Visibility.Collapsed;
        this.FunctionGrid.Visibility = Visibility.Visible;
      }
    }

    /// <summary>
    /// Step buttons act only while the DataContext is a step, and they mark the event handled once
    /// they have triggered the step.
    /// </summary>
    private void ButtonOneClicked(object sender, RoutedEventArgs e)
    {
      if (!(this.DataContext is SystemFunctionStep) || e.Handled)
        return;
      this._Presenter.TriggerStep1();
      e.Handled = true;
    }

    private void ButtonTwoClicked(object sender, RoutedEventArgs e)
    {
      if (!(this.DataContext is SystemFunctionStep) || e.Handled)
        return;
      this._Presenter.TriggerStep2();
      e.Handled = true;
    }

    /// <summary>
    /// A false value means the run has ended, so the executor is disposed and cleared before
    /// listeners hear of it.
    /// </summary>
    protected virtual void IsFunctionAlive(bool isAlive)
    {
      if (!isAlive && this._Presenter != null)
      {
        this._Presenter.Dispose();
        this._Presenter = null;
      }
      this.OnIsAlive(isAlive, this.ControlIndex);
    }

    public event Action<bool, int> IsAlive;

    /// <summary>
    /// The handler is copied to a local before the null check, so a subscriber removed in between
    /// cannot cause a call through null.
    /// </summary>
    protected virtual void OnIsAlive(bool isAlive, int index)
    {
      Action<bool, int> handler = this.IsAlive;
      if (handler == null)
        return;
      handler(isAlive, index);
    }
  }
}
