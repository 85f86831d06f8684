/*
 * Shows the parameters of a menu node, either as tiles in a wrap panel or as a table with a detail
 * panel, and pushes each edit into the value block, the model root and, on online systems, the
 * device through the Gobex handler. InitializeParameterScreen clears the previous editors and
 * builds one of the two views, registering every editor with its data context in
 * _parameterControlList. Editor change events go to ChangeParameter, then InvokeItemChanged, which
 * may ask the user to switch the programmer state, then SendParameter, which writes, reads back,
 * compares and queues view refreshes on the dispatcher. The static _paramBeingEdited flag, the
 * running control indices and IsSystemFunctionActive are shared across these paths.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Core.Logic;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Logic;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;
using jalvetia.systemfunctions;
using jalvetia.x1menutree.v00;
using DORRIFEN.Controls.Interface;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Extensions.Parameter;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.ViewModels.Parameter;
using Prism.Services.Dialogs;
using ProgrammerAccess = Core.Logic.ProgrammerAccess;

namespace DORRIFEN.Controls
{
   public partial class ParameterOverviewControl : IDisposable
   {
      /// <summary>
      /// Comes from GobexHandler.GetInstance(). Device reads and writes go through it only when
      /// _isOnlineSystem is also true.
      /// </summary>
      private readonly GobexHandler _gobexHandler;
      /// <summary>
      /// When false, DoReadParameters and SendParameter skip the device, and
      /// ProgrammerStateIsToChange and DoChangeProgrammerState return false.
      /// </summary>
      private readonly bool _isOnlineSystem;
      /// <summary>
      /// Together with _isOnlineSystem, this suppresses every system function tile in ShowAsTiles.
      /// </summary>
      private readonly bool _isRemoteSystem;
      private readonly ModelRoot _modelRoot;
      /// <summary>
      /// Each live editor maps to the data context it edits. ControlsClear disposes the keys.
      /// DisplayTableDetailViewer looks contexts up by control. In tile view, editors are added in
      /// the order their ControlIndex is taken from _index, so Keys.ToList()[n] is the editor with
      /// ControlIndex n.
      /// </summary>
      private readonly Dictionary<IParameterControl, ParameterDataContext> _parameterControlList;
      private readonly ProgrammerStateMachineHandler _programmerStateHandle;
      /// <summary>
      /// Disables the tile wrap panel and is handed to every new ParameterTableControl.
      /// </summary>
      private readonly bool _readOnly;
      private readonly INotificationDialogService _notificationDialogService;
      private readonly List<ISystemFunctionControl> _systemFunctionControlList;
      /// <summary>
      /// Node shown last, passed back to OnRefreshMenuTreeAsync when a write needs the tree
      /// rebuilt.
      /// </summary>
      private MenuModelNode _currentMenuNode;
      /// <summary>
      /// Static, so it is shared by every instance. While one InvokeItemChanged call is running,
      /// including its awaits, any further call returns at once and that edit is dropped, not
      /// queued.
      /// </summary>
      private static bool _paramBeingEdited;
      /// <summary>
      /// Next ControlIndex for a parameter tile. ControlsClear resets it to 0.
      /// </summary>
      private int _index;
      /// <summary>
      /// ControlIndex of the parameter tile focused last, so the next click can unfocus it.
      /// </summary>
      private int _lastIndex;
      /// <summary>
      /// ControlIndex of the system function tile focused last. It indexes
      /// _systemFunctionControlList directly.
      /// </summary>
      private int _lastSystemIndex;
      /// <summary>
      /// Table view built last. It is kept across rebuilds so its scroll offsets can be carried
      /// over, and it is not cleared when tiles are shown.
      /// </summary>
      private ParameterTableControl _parameterTableControl;
      /// <summary>
      /// Tile marked Selected last, so the next MouseDown can clear that mark.
      /// </summary>
      private TileViewBase _prevSender;
      private int _subMenuIndex;
      /// <summary>
      /// Source of system function definitions. When it is null, ShowAsTiles builds no system
      /// function tiles.
      /// </summary>
      private SystemFunctionData _systemFunctionData;
      /// <summary>
      /// Next ControlIndex for a system function tile. It equals the tile's position in
      /// _systemFunctionControlList because both grow together.
      /// </summary>
      private int _systemIndex;
      /// <summary>
      /// Table row whose parameter is in the detail panel. It is null in tile view. When set, write
      /// results are pushed back into it.
      /// </summary>
      private ITableItemControl _tableItemControl;

      /// <summary>
      /// Only stores the collaborators. No view is built until InitializeParameterScreen runs.
      /// </summary>
      public ParameterOverviewControl(ProgrammerStateMachineHandler programmerStateHandle, ModelRoot modelRoot, bool isOnlineSystem, bool isRemoteSystem, bool readOnly, INotificationDialogService notificationDialogService)
      {
         InitializeComponent();
         _parameterControlList = new Dictionary<IParameterControl, ParameterDataContext>();
         _systemFunctionControlList = new List<ISystemFunctionControl>();
         _isOnlineSystem = isOnlineSystem;
         _isRemoteSystem = isRemoteSystem;
         _readOnly = readOnly;
         _gobexHandler = GobexHandler.GetInstance();
         _modelRoot = modelRoot;
         _programmerStateHandle = programmerStateHandle;
         _notificationDialogService = notificationDialogService;

         // Renders the styled, empty help page so the help area has its themed colours before any
         // parameter is picked.
         ShowHelpText("");
      }

      /// <summary>
      /// Set through SetSystemFunctionActive from the IsAlive callback of each system function
      /// control. While true, ChangeParameter ignores edits from the editors.
      /// </summary>
      public bool IsSystemFunctionActive { get; private set; }
      /// <summary>
      /// Awaited after a successful write whose refresh trigger is set, with the current node,
      /// _subMenuIndex and true.
      /// </summary>
      internal event MenuRefreshItemEventAsync OnRefreshMenuTreeAsync;
      public event EventHandler OnChanged;
      public event EventHandler<bool> FunctionIsActivated;

      /// <summary>
      /// All teardown is queued with BeginInvoke so it runs on the UI thread, which means Dispose
      /// returns before the cleanup has happened.
      /// </summary>
      public void Dispose()
      {
         Dispatcher?.BeginInvoke(() =>
         {
            // Disposes the registered editors and resets the focus indices before the help view is
            // taken down.
            ControlsClear();
            if (Helptext != null)
            {
               try
               {
                  // Clearing Source and unregistering the keyboard input site detaches the help
                  // view from the keyboard routing of its host.
                  Helptext.Source = null;
                  var sink = Helptext as IKeyboardInputSink;
                  var siteProperty = sink.KeyboardInputSite;
                  if (siteProperty != null)
                  {
                     siteProperty.Unregister();
                     // The site's non-public _sinkElement field is set to null through reflection
                     // so the site no longer holds the element. If the field does not exist, this
                     // step is skipped.
                     var fieldInfo = siteProperty.GetType().GetField(@"_sinkElement", BindingFlags.NonPublic | BindingFlags.Instance);
                     if (fieldInfo != null)
                     {
                        fieldInfo.SetValue(siteProperty, null);
                     }
                  }
                  Helptext.Dispose();
                  Helptext = null;
               }
               catch (Exception exception)
               {
                  // Any failure while detaching is logged and not rethrown, so Dispose never
                  // throws from the dispatcher callback.
                  EconLogger.Log.Error(exception);
               }
            }
         });
      }

      /// <summary>
      /// Order matters here. _tableItemControl is cleared so later write callbacks do not target a
      /// row from the old view. ControlsClear resets the indices before new editors take them.
      /// _systemFunctionData must be set before ShowAsTiles reads it. When refresh is true, the new
      /// view keeps the old scroll position.
      /// </summary>
      internal void InitializeParameterScreen(MenuModelNode menuNode, SystemFunctionData systemFunctionData, bool asTable, int subMenuIndex, bool refresh)
      {
         _currentMenuNode = menuNode;
         _subMenuIndex = subMenuIndex;
         _tableItemControl = null;
         ControlsClear();
         _systemFunctionData = systemFunctionData;
         if (asTable)
         {
            ShowAsDataGrid(menuNode, refresh);
         }
         else
         {
            ShowAsTiles(menuNode, refresh);
         }
      }

      /// <summary>
      /// Returns without ever invoking completed when no value data is loaded. When online with a
      /// non-null list, completed runs only after the bulk read callback has stored each returned
      /// guid and byte value in the model root. When offline, completed runs at once.
      /// </summary>
      public void DoReadParameters(List<BaseParameter> paramList, EventHandler completed)
      {
         if (ParameterValueHandler.ParameterValueData == null)
         {
            return;
         }

         if (_isOnlineSystem && _gobexHandler != null)
         {
            if (paramList != null)
            {
               _gobexHandler.DoReadGobexBulkValuesAsync(paramList, null, (object sender, Dictionary<uint, byte[]> newValues) =>
               {
                  foreach (KeyValuePair<uint, byte[]> keyValuePair in newValues)
                  {
                     _modelRoot.SetSimpleValueForGuid(keyValuePair.Value, keyValuePair.Key);
                  }
                  completed?.Invoke(this, EventArgs.Empty);
               });
            }
         }
         else
         {
            completed?.Invoke(this, EventArgs.Empty);
         }
      }

      /// <summary>
      /// Disables or enables the whole control, including both views and the detail panel.
      /// </summary>
      public void Lock() => IsEnabled = false;

      public void UnLock() => IsEnabled = true;

      /// <summary>
      /// The system function tiles are only dropped from the list. The parameter editors are
      /// disposed first and then forgotten.
      /// </summary>
      private void ControlsClear()
      {
         _index = 0;
         _systemIndex = 0;
         _lastIndex = 0;
         _lastSystemIndex = 0;
         _systemFunctionControlList.Clear();

         foreach (KeyValuePair<IParameterControl, ParameterDataContext> control in _parameterControlList)
         {
            control.Key?.Dispose();
         }
         _parameterControlList.Clear();
      }

      /// <summary>
      /// A new wrap panel, tagged with an automation id, replaces the viewer content. The old
      /// table's scroll offsets are read before the field is overwritten. For example, a table
      /// scrolled to 240 px vertically and rebuilt with refresh true starts again at 240.
      /// </summary>
      private void ShowAsDataGrid(MenuModelNode menuNode, bool refresh)
      {
         WrapPanel tmp = new WrapPanel();
         tmp.SetValue(AutomationProperties.AutomationIdProperty, "ParameterTable");
         detailViewer.Child = tmp;
         double verticalOffset = _parameterTableControl?.CurrentVerticalOffset ?? 0;
         double horizontalOffset = _parameterTableControl?.CurrentHorizontalOffset ?? 0;
         _parameterTableControl = new ParameterTableControl(_readOnly);
         // Removing before adding keeps each handler attached exactly once.
         _parameterTableControl.OnSelectItem -= OnTableItemSelected;
         _parameterTableControl.OnSelectItem += OnTableItemSelected;
         _parameterTableControl.OnChangeTableItem -= RefreshTableParameterItem;
         _parameterTableControl.OnChangeTableItem += RefreshTableParameterItem;
         _parameterTableControl.CreateDataGridParameterList(menuNode, _modelRoot);
         tmp.Children.Add(_parameterTableControl);
         ClearHelpText();
         if (refresh)
         {
            _parameterTableControl?.RestoreOffset(verticalOffset, horizontalOffset);
         }
      }

      /// <summary>
      /// When the old viewer child was a ScrollViewer, its content is detached and its vertical
      /// offset kept for a refresh. When Leafs is null, the empty panel stays and the help text is
      /// left unchanged.
      /// </summary>
      private void ShowAsTiles(MenuModelNode menuNode, bool refresh)
      {
         var offset = (double)0;
         var scrollViewer = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Visible };
         scrollViewer.SetValue(AutomationProperties.AutomationIdProperty, "ParameterTiles");
         var oldtmp = detailViewer.Child;
         detailViewer.Child = scrollViewer;
         switch (oldtmp)
         {
            case ScrollViewer oldScroll:
               oldScroll.Content = null;
               offset = oldScroll.VerticalOffset;
               break;
         }

         // In read-only mode, the whole panel is disabled, so no tile accepts input.
         var tmp = new WrapPanel { IsEnabled = !_readOnly };
         tmp.Children.Clear();
         scrollViewer.Content = tmp;
         if (menuNode.Leafs == null)
         {
            return;
         }

         foreach (var item in menuNode.Leafs)
         {
            if (item != null)
            {
               // The computed visibility is written back into the leaf, where
               // DoRefreshParameterVisualizer reads it to enable or disable the tile.
               item.IsVisible = menuNode.IsVisible && !ParameterVisibilityHandler.IsHidden(item, _modelRoot);
            }
            // A system function leaf never reaches the parameter branch. If any of the conditions
            // below fails, the leaf simply gets no tile.
            if (item != null && item.IsSystemFunction)
            {
               if (_systemFunctionData != null && _isOnlineSystem)
               {
                  if (_isOnlineSystem && _isRemoteSystem)
                  {
                     continue;
                  }

                  if (ParameterVisibilityHandler.IsHidden(item, _modelRoot))
                  {
                     continue;
                  }

                  var systemFunctionControl = GetSystemFunctionControl(item.ChildGuid);
                  if (systemFunctionControl != null)
                  {
                     // GetSystemFunctionControl has already wired ParameterControlClick. This adds
                     // the selection highlight, kept to a single subscription.
                     systemFunctionControl.MouseDown -= ParamItemControlSelectionLogic;
                     systemFunctionControl.MouseDown += ParamItemControlSelectionLogic;
                     tmp.Children.Add(systemFunctionControl);
                  }
               }
            }
            else
            {
               // A leaf of an Unknown data type has no tile; a panel takes no null child.
               var visualizer = DoRefreshParameterVisualizer(item);
               if (visualizer != null)
               {
                  tmp.Children.Add(visualizer);
               }
            }
         }

         if (refresh)
         {
            // Restores the vertical offset saved from the previous scroll viewer.
            scrollViewer.ScrollToVerticalOffset(offset);
         }

         ClearHelpText();
      }

      /// <summary>
      /// Keeps exactly one tile focused across both tile kinds. Clicking a parameter tile unfocuses
      /// every system function tile and the parameter tile at _lastIndex. For example, with tile 3
      /// focused, a click on tile 5 unfocuses keys[3] and stores 5. System function clicks mirror
      /// this with _lastSystemIndex. _lastIndex must stay below the number of registered editors;
      /// ControlsClear keeps that by resetting it to 0.
      /// </summary>
      private void ParameterControlClick(object sender, MouseButtonEventArgs e)
      {
         if (sender is ParameterTileView parameterView)
         {
            foreach (var systemFuncControl in _systemFunctionControlList)
            {
               systemFuncControl.FocusControl(false);
            }
            if (parameterView.ParameterContent is IParameterControl parameterControl)
            {
               parameterControl.FocusControl(true);
               if (parameterControl.ControlIndex != _lastIndex)
               {
                  if (_parameterControlList.Count > 0)
                  {
                     _parameterControlList.Keys.ToList()[_lastIndex]?.FocusControl(false);
                  }
               }
               _lastIndex = parameterControl.ControlIndex;
            }
         }
         else if (sender is ISystemFunctionControl systemFunctionControl)
         {
            foreach (var parameterControlPair in _parameterControlList)
            {
               parameterControlPair.Key?.FocusControl(false);
            }

            systemFunctionControl.FocusControl(true);
            if (systemFunctionControl.ControlIndex != _lastSystemIndex)
            {
               if (_systemFunctionControlList.Count > 0)
               {
                  _systemFunctionControlList[_lastSystemIndex].FocusControl(false);
               }
            }
            _lastSystemIndex = systemFunctionControl.ControlIndex;
         }
         // The property line is shown only when the clicked control's DataContext is a
         // BaseParameterViewModel.
         var dataContext = (sender as UserControl).DataContext as BaseParameterViewModel;
         if (dataContext != null)
         {
            ShowParameterProperties(dataContext.Parameter);
         }
      }

      /// <summary>
      /// Returns null for a null leaf or an unsupported data type. A tile is enabled only when its
      /// leaf is visible and the parameter's write level is UNKNOWN or at most the application's
      /// access level. With no application settings, the lifted comparison is false, so only
      /// UNKNOWN levels stay enabled.
      /// </summary>
      private UIElement DoRefreshParameterVisualizer(MenuModelParam parameterData)
      {
         UIElement result = null;
         if (parameterData != null)
         {
            result = GetParameterControl(parameterData.Param, parameterData.Refresh);
            if (result != null)
            {
               result.MouseDown -= ParamItemControlSelectionLogic;
               result.MouseDown += ParamItemControlSelectionLogic;
               var writeAccessLevel = parameterData.Param.GetWriteAccessLevel();
               var accessLevelOk = writeAccessLevel == EAccessLevel.UNKNOWN ||
                                   writeAccessLevel <= ApplicationStettingsProvider.ApplicationSettings?.AccessLevel;
               result.IsEnabled = parameterData.IsVisible && accessLevelOk;
            }
         }

         return result;
      }

      /// <summary>
      /// Single selection: the previous tile is cleared and the sender marked. A sender that is not
      /// a TileViewBase leaves nothing selected.
      /// </summary>
      private void ParamItemControlSelectionLogic(object sender, MouseButtonEventArgs e)
      {
         if (_prevSender != null)
         {
            _prevSender.Selected = false;
         }
         if (sender is TileViewBase senderTileViewBase)
         {
            senderTileViewBase.Selected = true;
         }

         _prevSender = sender as TileViewBase;
      }

      private void ClearHelpText()
      {
         ShowHelpText(string.Empty);
      }

      /// <summary>
      /// Copies a parameter into a data context only when its connect value is valid. It then sets
      /// WasModified by comparing the actual value with the connect value, and fetches the help
      /// text from the type's HelpTextGuid. Unknown and other types leave the context untouched. In
      /// service access level, the property line is refreshed as well.
      /// </summary>
      private void VisualizeParameterValue(BaseParameter parameterData, ParameterDataContext dataContext)
      {
         if (EAccessLevel.EE_AL_SERVICE == App.ResolveInstance<BrandManager>().CurrentAccessLevel)
         {
            ShowParameterProperties(parameterData);
         }

         switch (parameterData.DataType)
         {
            case ParameterDataType.Int32:
               if (parameterData.AsType<Int32Parameter>().ConnectValid)
               {
                  dataContext.Parameter = parameterData.AsType<Int32Parameter>();
                  parameterData.WasModified = !(parameterData.AsType<Int32Parameter>().ActualValue == parameterData.AsType<Int32Parameter>().ConnectValue);
                  dataContext.HelpText = parameterData.AsType<Int32Parameter>().GetHelpText(parameterData.AsType<Int32Parameter>().Int32ParamTypeRef.HelpTextGuid);
               }
               break;
            case ParameterDataType.Enum:
               if (parameterData.AsType<EnumParameter>().ConnectValid)
               {
                  parameterData.WasModified = !(parameterData.AsType<EnumParameter>().ActualValue == parameterData.AsType<EnumParameter>().ConnectValue);
                  dataContext.Parameter = parameterData.AsType<EnumParameter>();
                  dataContext.HelpText = parameterData.AsType<EnumParameter>().GetHelpText(parameterData.AsType<EnumParameter>().EnumParamTypeRef.HelpTextGuid);
               }
               break;
            case ParameterDataType.Unknown:
               break;
            case ParameterDataType.Float32:
               if (parameterData.AsType<Float32Parameter>().ConnectValid)
               {
                  // Floats count as modified only beyond 1e-6. For example, 1.0000004 against 1.0
                  // stays unmodified.
                  parameterData.WasModified = Math.Abs(parameterData.AsType<Float32Parameter>().ActualValue - parameterData.AsType<Float32Parameter>().ConnectValue) > 1e-6;
                  dataContext.Parameter = parameterData.AsType<Float32Parameter>();
                  dataContext.HelpText = parameterData.AsType<Float32Parameter>().GetHelpText(parameterData.AsType<Float32Parameter>().Float32ParamTypeRef.HelpTextGuid);
               }
               break;
            case ParameterDataType.String:
               StringParameter tmpStringPara = parameterData.AsType<StringParameter>();
               if (tmpStringPara.ConnectValid)
               {
                  // Both strings pass through the same Filter before comparing, so differences
                  // that Filter removes do not mark the parameter as modified.
                  parameterData.WasModified = StringParameterDataContext.Filter(tmpStringPara.ActualValue) !=
                  StringParameterDataContext.Filter(tmpStringPara.ConnectValue);
                  dataContext.Parameter = tmpStringPara;
                  var helpText = tmpStringPara.GetHelpText(tmpStringPara.StringTypeRef.HelpTextGuid);
                  dataContext.HelpText = helpText;
               }
               break;
            default:
               break;
         }
      }

      /// <summary>
      /// Handler for every editor's and context's OnParameterHasChanged. While a system function is
      /// active, edits are ignored.
      /// </summary>
      private async void ChangeParameter(ParameterDataContext aParameterData, bool changed, bool refreshTrigger)
      {
         if (!IsSystemFunctionActive)
         {
            await ChangeParameterTask(aParameterData, changed, refreshTrigger);
         }
      }

      /// <summary>
      /// DisplayTableDetailViewer calls this directly, so that path does not check
      /// IsSystemFunctionActive.
      /// </summary>
      private Task ChangeParameterTask(ParameterDataContext parameterData, bool isChanged, bool refreshTrigger)
      {
         return InvokeItemChanged(isChanged, refreshTrigger, parameterData);
      }

      /// <summary>
      /// Processes one edit at a time. It resolves any required programmer state switch, decides
      /// whether the view must be rebuilt, and hands the parameter to InvokeParameterChangeEvent.
      /// </summary>
      private async Task InvokeItemChanged(bool aChanged, bool aRefreshTrigger, ParameterDataContext data)
      {
         if (_paramBeingEdited)
         {
            return;
         }

         _paramBeingEdited = true;
         var param = data.Parameter;
         // Zero means no table cell to refocus after the refresh.
         uint editedGuid = 0;
         // mustBreak holds the user's answer. A declined confirmation or a failed
         // DoChangeProgrammerState decides that the edit is undone.
         if (ProgrammerStateIsToChange(param, out var mustBreak))
         {
            // When the user declines or the access-state switch fails, the edited value returns to
            // the parameter's actual value and the detail table item is repointed. The write below
            // still runs for the same parameter.
            if (param != null && (!mustBreak || !await DoChangeProgrammerState(param)))
            {
               UndoContextValue(data);
               data.Update();
               if (_tableItemControl != null)
               {
                  _tableItemControl.ParameterData = param;
               }
               OnChanged?.Invoke(true, null);
            }
         }
         // A null parameter skips the write entirely, but the edit flag is still released below.
         if (param != null)
         {
            if (_parameterTableControl != null)
            {
               // If the same guid appears in more than one table cell, the other cells show a
               // stale value, so the view is forced to rebuild. The guid is kept so focus can
               // return to the edited cell.
               aRefreshTrigger |= _parameterTableControl.ContainsGuidMoreThanOnce(param.Guid);
               editedGuid = param.Guid;
            }

            InvokeParameterChangeEvent(param, aChanged, aRefreshTrigger, editedGuid);
         }
         // Released only after the write has been started. The device write callback may still be
         // pending.
         _paramBeingEdited = false;
      }

      /// <summary>
      /// Puts the context back to the parameter's actual value and leaves edit mode, so the editor
      /// shows the stored value again.
      /// </summary>
      private static void UndoContextValue(ParameterDataContext data)
      {
         data.UndoToActualValue();
         data.IsInEditMode = false;
      }

      /// <summary>
      /// Does nothing unless the value changed. Otherwise, the work after the write runs on the
      /// dispatcher: the table row gets the parameter, and if refreshTrigger is set the tree is
      /// rebuilt under a wait cursor and the cell for focusGuid is reselected and given keyboard
      /// focus. OnChanged is raised in every case.
      /// </summary>
      private void InvokeParameterChangeEvent(BaseParameter baseParameter, bool changed, bool refreshTrigger, uint focusGuid = 0)
      {
         if (changed)
         {
            SendParameter(baseParameter,
               (sender, b) =>
               {
                  Dispatcher.InvokeAsync(new Action(async () =>
                  {
                     if (_tableItemControl != null)
                     {
                        _tableItemControl.ParameterData = baseParameter;
                     }

                     if (refreshTrigger)
                     {
                        try
                        {
                           Mouse.OverrideCursor = Cursors.Wait;

                           if (OnRefreshMenuTreeAsync != null)
                           {
                              await OnRefreshMenuTreeAsync(_currentMenuNode, _subMenuIndex, true);
                           }
                           if (focusGuid != 0 && _parameterTableControl.TryGetItemControlByGuid(focusGuid, out var focusedItem))
                           {
                              _parameterTableControl.DoSelectItem(focusedItem);
                              if (focusedItem is GridCellControl gridCellControl)
                              {
                                 gridCellControl.Focus();
                                 Keyboard.Focus(gridCellControl);

                                 // Queued at ContextIdle so command CanExecute states are
                                 // re-evaluated after focus has settled on the cell.
                                 await Dispatcher.InvokeAsync(CommandManager.InvalidateRequerySuggested, DispatcherPriority.ContextIdle);
                              }
                           }
                        }
                        finally
                        {
                           // The finally block restores the cursor even when the refresh or focus
                           // step throws.
                           Mouse.OverrideCursor = null;
                        }
                     }
                     OnChanged?.Invoke(true, null);
                  }));
               });
         }
      }

      /// <summary>
      /// First mirrors the edited value into the value block, when one is loaded, and into the
      /// model root. Online, it records the parameter for undo, writes it to the device and, in the
      /// write callback, reads it back and compares it with the model root. The refresh work is
      /// queued before done is invoked. Offline, done gets true before the full refresh is queued.
      /// </summary>
      private void SendParameter(BaseParameter parameterData, EventHandler<bool> done)
      {
         if (ParameterValueHandler.ParameterValueData != null)
         {
            RefreshParameterData(parameterData);
         }
         RefreshModelRoot(parameterData);
         if (_gobexHandler != null && _isOnlineSystem)
         {
            ParameterUndoHandler.AddModifiedParameter(parameterData);
            EconLogger.Log.Trace($"Gobex write parameter guid: {parameterData.Guid} value: {parameterData.ActualValue} parameter type: {Enum.GetName(typeof(ParameterDataType), parameterData.DataType)}");
            _gobexHandler.DoWriteGobexValue(parameterData, (sender, completed) =>
            {
               // The read back precedes the comparison, so the model root value checked below
               // reflects what the device returned.
               _gobexHandler.DoReadGobexValue(parameterData, 800);
               var parameterNew = _modelRoot.GetParameterRef(parameterData.Guid);
               var param = parameterNew as BaseParameter;
               var valueNew = param?.ActualValue;
               var eValue = true;
               var eValueNew = parameterData.ActualValue;

               // Byte values are compared as Encoding.Default text with trailing NUL characters
               // trimmed, so "AB\0\0" equals "AB". When the model root has no value, eValue stays
               // true and the write counts as matching.
               if (valueNew is byte[] && parameterData.ActualValue is byte[])
               {
                  valueNew = Encoding.Default.GetString((byte[])valueNew).TrimEnd('\0');
                  eValueNew = Encoding.Default.GetString((byte[])parameterData.ActualValue).TrimEnd('\0');
                  eValue = valueNew.Equals(eValueNew);
               }
               else if (valueNew != null)
               {
                  eValue = valueNew.Equals(parameterData.ActualValue);
               }

               // On a mismatch, only the affected editor is redrawn from current data: the table
               // detail is rebuilt, or the single tile is refreshed. On a match, every tile is
               // revisualised.
               if (!eValue)
               {
                  EconLogger.Log.Trace($"Write parameter {parameterData.Guid} was not successful. WriteValue: {valueNew}, ReadValue: {eValueNew}");
                  if (_tableItemControl != null)
                  {
                     Dispatcher?.BeginInvoke(async () =>
                     {
                        await DisplayTableDetailViewer(_tableItemControl, false);
                     });
                  }
                  else
                  {
                     Dispatcher?.BeginInvoke(() =>
                     {
                        RefreshParameter(parameterData);
                     });
                  }
               }
               else
               {
                  Dispatcher?.BeginInvoke(() =>
                  {
                     RefreshAllParameter();
                  });
               }
               // done receives the completion flag reported by the write, not the result of the
               // comparison above.
               done?.Invoke(this, completed);
            });
         }
         else
         {
            done?.Invoke(this, true);
            Dispatcher?.BeginInvoke(() =>
            {
               RefreshAllParameter();
            });
         }
      }

      /// <summary>
      /// Copies ActualValue and PendingWriteValue into the model root's instance with the same
      /// guid, matched by runtime type. A guid that the model root lacks, or an instance of another
      /// type, matches no case and nothing is copied.
      /// </summary>
      private void RefreshModelRoot(BaseParameter baseParameter)
      {
         var baseParameterFromModelRoot = _modelRoot.GetParameterRef(baseParameter.Guid);
         switch (baseParameterFromModelRoot)
         {
            case Float32Parameter paramFloat when baseParameterFromModelRoot is Float32Parameter:
               paramFloat.ActualValue = baseParameter.AsType<Float32Parameter>().ActualValue;
               paramFloat.PendingWriteValue = baseParameter.AsType<Float32Parameter>().PendingWriteValue;
               break;
            case Int32Parameter paramInt when baseParameterFromModelRoot is Int32Parameter:
               paramInt.ActualValue = baseParameter.AsType<Int32Parameter>().ActualValue;
               paramInt.PendingWriteValue = baseParameter.AsType<Int32Parameter>().PendingWriteValue;
               break;
            case EnumParameter paramEnum when baseParameterFromModelRoot is EnumParameter:
               paramEnum.ActualValue = baseParameter.AsType<EnumParameter>().ActualValue;
               paramEnum.PendingWriteValue = baseParameter.AsType<EnumParameter>().PendingWriteValue;
               break;
            case StringParameter paramString when baseParameterFromModelRoot is StringParameter:
               paramString.ActualValue = baseParameter.AsType<StringParameter>().ActualValue;
               paramString.PendingWriteValue = baseParameter.AsType<StringParameter>().PendingWriteValue;
               break;
         }
      }

      /// <summary>
      /// Stores the actual value in the container of ParameterValueHandler.ParameterValueData that
      /// matches the data type, with strings encoded as UTF-8 bytes. Unknown and any other type
      /// throw ArgumentOutOfRangeException. Callers check that ParameterValueData is non-null
      /// first.
      /// </summary>
      private void RefreshParameterData(BaseParameter baseParameter)
      {
         switch (baseParameter.DataType)
         {
            case ParameterDataType.Int32:
               var baseParam32Bit = baseParameter.AsType<Int32Parameter>();
               ParameterBlockDataProvider.DataBlockInt32Refresh(ParameterValueHandler.ParameterValueData.DataBlockInt32Container, baseParameter.Guid, baseParam32Bit.ActualValue);
               break;
            case ParameterDataType.Enum:
               var enumParam = baseParameter.AsType<EnumParameter>();
               ParameterBlockDataProvider.DataBlockEnumRefresh(ParameterValueHandler.ParameterValueData.DataBlockEnumContainer, baseParameter.Guid, enumParam.ActualValue);
               break;
            case ParameterDataType.Float32:
               var baseParamFloat = baseParameter.AsType<Float32Parameter>();
               ParameterBlockDataProvider.DataBlockFloatRefresh(ParameterValueHandler.ParameterValueData.DataBlockFloatContainer, baseParameter.Guid, baseParamFloat.ActualValue);
               break;
            case ParameterDataType.String:
               var baseParamString = baseParameter.AsType<StringParameter>();
               ParameterBlockDataProvider.DataBlockStringRefresh(ParameterValueHandler.ParameterValueData.DataBlockStringContainer, baseParameter.Guid, Encoding.UTF8.GetBytes(baseParamString.ActualValue));
               break;
            default:
               throw new ArgumentOutOfRangeException();
         }
      }

      /// <summary>
      /// Returns whether the programmer state must switch before this parameter can be written. The
      /// out value is true only when the user pressed OK. It is false offline, for an Unknown
      /// access level, without a state handler, or when the handler needs no change. A required
      /// switch in FullMode also returns false.
      /// </summary>
      private bool ProgrammerStateIsToChange(BaseParameter baseParameter, out bool mustBreak)
      {
         mustBreak = false;
         if (!_isOnlineSystem)
         {
            return false;
         }

         var newAccessLevel = ModelRoot.GetParametersAccLevel(baseParameter);
         if (newAccessLevel == EAccessMode.Unknown)
         {
            return false;
         }

         if (_programmerStateHandle != null && _programmerStateHandle.ProgrammerStateHasToChange(newAccessLevel))
         {
            if (_programmerStateHandle.GetActualProgrammerState() == ProgrammerAccess.State.FullMode)
            {
               return false;
            }
            if (_programmerStateHandle.GetActualProgrammerState() == ProgrammerAccess.State.ReadOnlyPowerCycle)
            {
               // Power-cycle state asks first. If the parameter's access mode is also known, the
               // second prompt below overwrites this answer, so the last answer decides.
               mustBreak = ConfirmStateChange(AppResources.Msg_ChangeToPowerCycleState);
            }
            if (baseParameter.AccessMode() != EAccessMode.Unknown)
            {
               mustBreak = ConfirmStateChange(AppResources.Msg_ChangeToState + " " + baseParameter.AccessModeToString());
            }

            // True even when the user declined; callers read the out value to tell the two cases
            // apart.
            return true;
         }

         return false;
      }

      /// <summary>
      /// False offline, which callers treat as a failed switch. Otherwise, it awaits the handler's
      /// switch to the access level of this parameter.
      /// </summary>
      private async Task<bool> DoChangeProgrammerState(BaseParameter baseParameter)
      {
         if (!_isOnlineSystem)
         {
            return false;
         }
         var newAccessLevel = ModelRoot.GetParametersAccLevel(baseParameter);
         return await _programmerStateHandle.DoChangeProgrammerStateAsync(newAccessLevel);
      }

      /// <summary>
      /// The answer starts as Cancel and is replaced only by the dialog's result callback. If that
      /// callback has not run by the time ShowNotificationDialog returns, the method returns false.
      /// </summary>
      private bool ConfirmStateChange(string messageText)
      {
         var userAnswer = ButtonResult.Cancel;
         _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, messageText,
            NotificationDialogButton.Ok, r => userAnswer = r.Result);
         return userAnswer == ButtonResult.OK;
      }

      /// <summary>
      /// Returns null when no system function data is set. The control takes the next _systemIndex
      /// and is added to _systemFunctionControlList in the same step, which keeps ControlIndex
      /// equal to its list position. The help text is looked up only for a non-zero guid. In
      /// ReadOnlyPowerCycle state, the control starts disabled. _programmerStateHandle must be
      /// non-null here.
      /// </summary>
      private UIElement GetSystemFunctionControl(uint guid)
      {
         if (_systemFunctionData == null)
         {
            return null;
         }

         var systemFunctionControl = new SystemFunctionControl { ControlIndex = _systemIndex };
         var function = _systemFunctionData.GetSystemFunction(guid);
         // IsAlive reports activation with the control's index, which SetSystemFunctionActive uses
         // to disable every other system function.
         systemFunctionControl.IsAlive += SetSystemFunctionActive;
         systemFunctionControl.Function = function;
         systemFunctionControl.SetFunctionText = XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(function.NameGuidRef);
         systemFunctionControl.MouseDown += ParameterControlClick;
         systemFunctionControl.OnGetHelpText += ShowHelpText;
         _systemIndex++;
         var helpText = string.Empty;
         if (function.HelpTextGuidRef != 0)
         {
            helpText = XpaDataContainerBase.Current().TextContainer.GetHelpTextFromDictionary(function.HelpTextGuidRef);
         }
         systemFunctionControl.SetHelpText = helpText;
         _systemFunctionControlList.Add(systemFunctionControl);

         if (_programmerStateHandle.GetActualProgrammerState() == ProgrammerAccess.State.ReadOnlyPowerCycle)
         {
            systemFunctionControl.IsEnable = false;
         }
         return systemFunctionControl;
      }

      /// <summary>
      /// Refreshes only the first registered context whose parameter has the same guid: it updates
      /// the value block and model root, then revisualises. When no context matches, nothing
      /// happens.
      /// </summary>
      private void RefreshParameter(BaseParameter parameter)
      {
         foreach (var con in _parameterControlList)
         {
            if (con.Value.Parameter.Guid == parameter.Guid)
            {
               if (ParameterValueHandler.ParameterValueData != null)
               {
                  RefreshParameterData(parameter);
               }
               RefreshModelRoot(parameter);
               VisualizeParameterValue(parameter, con.Value);
               return;
            }
         }
      }

      /// <summary>
      /// Revisualises every registered context from its own parameter, except enum contexts.
      /// </summary>
      private void RefreshAllParameter()
      {
         foreach (var con in _parameterControlList)
         {
            if (con.Value.Parameter.DataType != ParameterDataType.Enum)
            {
               VisualizeParameterValue(con.Value.Parameter, con.Value);
            }
         }
      }

      /// <summary>
      /// While one function is active, every system function with another ControlIndex is disabled,
      /// and FunctionIsActivated is raised first. When it ends, all system function tiles are
      /// enabled again.
      /// </summary>
      private void SetSystemFunctionActive(bool systemFunctionActive, int index)
      {
         IsSystemFunctionActive = systemFunctionActive;
         OnFunctionIsActivated(systemFunctionActive);
         if (systemFunctionActive)
         {
            foreach (var systemFunctionControl in _systemFunctionControlList)
            {
               if (systemFunctionControl.ControlIndex != index)
               {
                  systemFunctionControl.IsEnable = false;
               }
            }

            return;
         }

         foreach (var systemFunctionControl in _systemFunctionControlList)
         {
            systemFunctionControl.IsEnable = true;
         }
      }

      /// <summary>
      /// Builds a tile for one parameter, bound to the model root instance with the same guid
      /// rather than to the menu's instance. A two-value enum with short names gets a switch-style
      /// control and other enums an enum control. Strings get StringTopControl, and both Int32 and
      /// Float32 get FloatParameterItemControl. Each editor takes the next _index and is registered
      /// in that order. Any other type returns null.
      /// </summary>
      private UIElement GetParameterControl(BaseParameter baseParameter, bool refresh)
      {
         var temp = _modelRoot.GetParameterRef(baseParameter.Guid);
         var baseParameterMR = (BaseParameter)temp;
         if (baseParameter != null && baseParameter.DataType == ParameterDataType.Enum)
         {
            var eMax = IsMaxTextlegth(baseParameter);
            if (baseParameter.AsType<EnumParameter>().EnumParamTypeRef.EnumDispTypeRef.EnumeratorValues.Count == 2 && !eMax)
            {
               var containerControl = new BoolParameterItemControl();
               // Enum and string contexts also raise ChangeParameter themselves, whereas Int32 and
               // Float32 edits reach it only through the control's event.
               var tmpEVal = new EnumParameterDataContext { Parameter = temp as EnumParameter };
               tmpEVal.OnParameterHasChanged += ChangeParameter;
               var tileView = new ParameterTileView { ParameterContent = containerControl, DataContext = tmpEVal };
               containerControl.OnGetHelpText += ShowHelpText;
               containerControl.ControlIndex = _index;
               containerControl.RefreshTrigger = refresh;
               _index++;
               containerControl.OnParameterHasChanged += ChangeParameter;
               tileView.MouseDown += ParameterControlClick;
               VisualizeParameterValue(baseParameterMR, tmpEVal);
               _parameterControlList.Add(containerControl, tmpEVal);
               return tileView;
            }
            else
            {
               var tmpEVal = new EnumParameterDataContext();
               tmpEVal.Parameter = temp as EnumParameter;
               tmpEVal.OnParameterHasChanged += ChangeParameter;
               var containerControl = new EnumParameterItemControl();
               var tileView = new ParameterTileView { ParameterContent = containerControl, DataContext = tmpEVal };
               containerControl.OnGetHelpText += ShowHelpText;
               containerControl.ControlIndex = _index;
               containerControl.RefreshTrigger = refresh;
               _index++;
               containerControl.OnParameterHasChanged += ChangeParameter;
               tileView.MouseDown += ParameterControlClick;
               VisualizeParameterValue(baseParameterMR, tmpEVal);
               _parameterControlList.Add(containerControl, tmpEVal);
               return tileView;
            }
         }
         else if (baseParameter != null && baseParameter.DataType == ParameterDataType.String)
         {
            var containerControl = new StringTopControl();
            var tmpStrVal = new StringParameterDataContext { Parameter = temp as StringParameter };
            tmpStrVal.OnParameterHasChanged += ChangeParameter;
            var tileView = new ParameterTileView { ParameterContent = containerControl, DataContext = tmpStrVal };
            containerControl.OnGetHelpText += ShowHelpText;
            containerControl.ControlIndex = _index;
            containerControl.RefreshTrigger = refresh;
            _index++;
            containerControl.OnParameterHasChanged += ChangeParameter;
            tileView.MouseDown += ParameterControlClick;
            VisualizeParameterValue(baseParameterMR, tmpStrVal);
            _parameterControlList.Add(containerControl, tmpStrVal);
            return tileView;
         }
         else if (baseParameter != null && baseParameter.DataType == ParameterDataType.Int32)
         {
            var containerControl = new FloatParameterItemControl();
            var tmpIVal = new ParameterDataContext { Parameter = temp as Int32Parameter };
            var tileView = new ParameterTileView { ParameterContent = containerControl, DataContext = tmpIVal };
            containerControl.OnGetHelpText += ShowHelpText;
            containerControl.ControlIndex = _index;
            containerControl.RefreshTrigger = refresh;
            _index++;
            containerControl.OnParameterHasChanged += ChangeParameter;
            tileView.MouseDown += ParameterControlClick;
            if (baseParameter != null)
            {
               VisualizeParameterValue(baseParameterMR, tmpIVal);
            }
            _parameterControlList.Add(containerControl, tmpIVal);
            return tileView;
         }
         else if (baseParameter != null && baseParameter.DataType == ParameterDataType.Float32)
         {
            var containerControl = new FloatParameterItemControl();
            var tmpFVal = new ParameterDataContext { Parameter = temp as Float32Parameter };
            var tileView = new ParameterTileView { ParameterContent = containerControl, DataContext = tmpFVal };
            containerControl.OnGetHelpText += ShowHelpText;
            containerControl.ControlIndex = _index;
            containerControl.RefreshTrigger = refresh;
            _index++;
            containerControl.OnParameterHasChanged += ChangeParameter;
            tileView.MouseDown += ParameterControlClick;
            if (baseParameter != null)
            {
               VisualizeParameterValue(baseParameterMR, tmpFVal);
            }
            _parameterControlList.Add(containerControl, tmpFVal);
            return tileView;
         }

         return null;
      }

      /// <summary>
      /// Builds the single editor for the table detail panel, bound directly to the given
      /// parameter. It gets no tile wrapper and no ControlIndex. It is registered in
      /// _parameterControlList so DisplayTableDetailViewer can find its context and remove it
      /// later. It is enabled from write access alone, with no visibility check. A null parameter
      /// returns null and registers nothing.
      /// </summary>
      private IParameterControl CreateTopControl(BaseParameter aParameter)
      {
         var param = aParameter;
         IParameterControl control = null;
         if (param != null)
         {
            if (param.DataType == ParameterDataType.Enum)
            {
               var eMax = IsMaxTextlegth(param);
               if ((param as EnumParameter).EnumParamTypeRef.EnumDispTypeRef.EnumeratorValues.Count == 2 && !eMax)
               {
                  var tmpEVal = new EnumParameterDataContext();
                  tmpEVal.Parameter = param as EnumParameter;
                  tmpEVal.OnParameterHasChanged += ChangeParameter;
                  control = new BoolParameterItemControl { DataContext = tmpEVal };
                  control.OnGetHelpText -= ShowHelpText;
                  control.OnGetHelpText += ShowHelpText;
                  control.OnParameterHasChanged -= ChangeParameter;
                  control.OnParameterHasChanged += ChangeParameter;
                  (control as BaseParameterControl).MouseDown -= ParameterControlClick;
                  (control as BaseParameterControl).MouseDown += ParameterControlClick;
                  VisualizeParameterValue(param, tmpEVal);
                  _parameterControlList.Add(control, tmpEVal);
               }
               else
               {
                  var tmpEVal = new EnumParameterDataContext();
                  tmpEVal.Parameter = param as EnumParameter;
                  tmpEVal.OnParameterHasChanged += ChangeParameter;
                  control = new EnumParameterItemControl { DataContext = tmpEVal };
                  control.OnGetHelpText -= ShowHelpText;
                  control.OnGetHelpText += ShowHelpText;
                  control.OnParameterHasChanged -= ChangeParameter;
                  control.OnParameterHasChanged += ChangeParameter;
                  (control as BaseParameterControl).MouseDown -= ParameterControlClick;
                  (control as BaseParameterControl).MouseDown += ParameterControlClick;
                  VisualizeParameterValue(param, tmpEVal);
                  _parameterControlList.Add(control, tmpEVal);
               }
            }
            else if (param.DataType == ParameterDataType.Float32)
            {
               var tmpFVal = new ParameterDataContext { Parameter = param };
               tmpFVal.OnParameterHasChanged += ChangeParameter;
               control = new FloatParameterItemControl { DataContext = tmpFVal };
               control.OnGetHelpText -= ShowHelpText;
               control.OnGetHelpText += ShowHelpText;
               control.OnParameterHasChanged -= ChangeParameter;
               control.OnParameterHasChanged += ChangeParameter;
               (control as BaseParameterControl).MouseDown -= ParameterControlClick;
               (control as BaseParameterControl).MouseDown += ParameterControlClick;
               if (param != null)
               {
                  VisualizeParameterValue(param, tmpFVal);
               }
               _parameterControlList.Add(control, tmpFVal);
            }
            else if (param.DataType == ParameterDataType.Int32)
            {
               var tmpIVal = new ParameterDataContext { Parameter = param };
               tmpIVal.OnParameterHasChanged += ChangeParameter;
               control = new FloatParameterItemControl { DataContext = tmpIVal };
               control.OnGetHelpText -= ShowHelpText;
               control.OnGetHelpText += ShowHelpText;
               control.OnParameterHasChanged -= ChangeParameter;
               control.OnParameterHasChanged += ChangeParameter;
               (control as BaseParameterControl).MouseDown -= ParameterControlClick;
               (control as BaseParameterControl).MouseDown += ParameterControlClick;
               if (param != null)
               {
                  VisualizeParameterValue(param, tmpIVal);
               }
               _parameterControlList.Add(control, tmpIVal);
            }
            else if (param.DataType == ParameterDataType.String)
            {
               var tmpStrVal = new StringParameterDataContext();
               tmpStrVal.Parameter = param as StringParameter;
               tmpStrVal.OnParameterHasChanged += ChangeParameter;
               control = new StringTopControl { DataContext = tmpStrVal };
               control.OnGetHelpText -= ShowHelpText;
               control.OnGetHelpText += ShowHelpText;
               control.OnParameterHasChanged -= ChangeParameter;
               control.OnParameterHasChanged += ChangeParameter;
               (control as BaseParameterControl).MouseDown -= ParameterControlClick;
               (control as BaseParameterControl).MouseDown += ParameterControlClick;
               if (param != null)
               {
                  VisualizeParameterValue(param, tmpStrVal);
               }
               _parameterControlList.Add(control, tmpStrVal);
            }

         }

         if (control != null)
         {
            var writeAccessLevel = aParameter.GetWriteAccessLevel();
            var accessLevelOk = writeAccessLevel == EAccessLevel.UNKNOWN ||
                                writeAccessLevel <= ApplicationStettingsProvider.ApplicationSettings?.AccessLevel;
            (control as BaseParameterControl).IsEnabled = accessLevelOk;
         }

         return control;
      }

      /// <summary>
      /// Seeding the sequence with 0 keeps Max from throwing when there are no display names. For
      /// example, names "Off" and "On" give 3 (false), "Disabled" gives 8 (still false), and
      /// "Deactivated" gives 11 (true, so the enum control is used).
      /// </summary>
      private static bool IsMaxTextlegth(BaseParameter baseParameter)
      {
         return (new[] { 0 }).Concat(baseParameter.AsType<EnumParameter>().EnumParamTypeRef.EnumDispTypeRef.DisplayNames.Select(item => item.Length)).Max() > 8;
      }

      /// <summary>
      /// Selecting a row only shows its parameter in the detail panel.
      /// </summary>
      private async void OnTableItemSelected(ITableItemControl tableItemControl)
      {
         await DisplayTableDetailViewer(tableItemControl, false);
      }

      /// <summary>
      /// A change from the table rebuilds the detail editor and then sends its value straight away.
      /// </summary>
      private async void RefreshTableParameterItem(ITableItemControl tableItemControl)
      {
         await DisplayTableDetailViewer(tableItemControl, true);
      }

      /// <summary>
      /// Precondition: the table view is shown, so _parameterTableControl is non-null. Before the
      /// old detail editor is dropped, a pending string edit is committed. The old editor is then
      /// removed from the registry and disposed. A fresh editor is built for the row's parameter,
      /// its help text is shown, and with invokeSetValue its value is sent without forcing a
      /// rebuild.
      /// </summary>
      private async Task DisplayTableDetailViewer(ITableItemControl tableItemControl, bool invokeSetValue)
      {
         _tableItemControl = tableItemControl;
         var baseParameter = tableItemControl.ParameterData;
         foreach (var control in _parameterTableControl.DetailPanel.Children)
         {
            if (control is StringTopControl stringTopControl && stringTopControl.PendingChange)
            {
               // Commits text typed but not yet confirmed, with a forced refresh. This call is not
               // awaited, so disposal continues while the send runs.
               ChangeParameter(_parameterControlList?[stringTopControl], true, true);
            }
            if (control is IParameterControl c)
            {
               _parameterControlList.Remove(c);
            }
            if (control is IDisposable cDisposable)
            {
               cDisposable.Dispose();
            }
         }

         ShowParameterProperties(baseParameter);

         var tmp = CreateTopControl(baseParameter);
         // Clearing after disposal replaces the old editor with the new one, keeping exactly one
         // child in the panel.
         _parameterTableControl.DetailPanel.Children.Clear();
         _parameterTableControl.DetailPanel.Children.Add(tmp as UIElement);
         // The detail panel's Default and Undo buttons run the editor's own command handlers.
         _parameterTableControl.DetailDefault.CommandTarget = tmp as IInputElement;
         _parameterTableControl.DetailUndo.CommandTarget = tmp as IInputElement;
         // The help text comes from the new editor's context, which VisualizeParameterValue filled
         // while the editor was built.
         ShowHelpText(_parameterControlList?[tmp].HelpText);

         if (invokeSetValue)
         {
            await ChangeParameterTask(_parameterControlList?[tmp], true, false);
         }
      }

      /// <summary>
      /// Null becomes empty text. The text is wrapped in HTML using the colours of the
      /// HelpBackgroundBrush and BrushTextDefault resources; FindResource throws if either key is
      /// missing. After Dispose has cleared Helptext, nothing is shown.
      /// </summary>
      private void ShowHelpText(string helpText)
      {
         Helptext?.NavigateToString(HtmlStyle.GetFormatedHTMLText(helpText ?? string.Empty, (FindResource("HelpBackgroundBrush") as System.Windows.Media.SolidColorBrush).Color.ToString(), (FindResource("BrushTextDefault") as System.Windows.Media.SolidColorBrush).Color.ToString()));
      }

      /// <summary>
      /// Joins the name, block and access mode with " | ", adds the type-specific identification,
      /// guid and read/write access groups, then puts the access level on a second line. A null
      /// parameter leaves the previous text in place. An Unknown type shows only the first three
      /// fields.
      /// </summary>
      private void ShowParameterProperties(BaseParameter parameter)
      {
         var paraText = new List<string>();
         if (parameter != null)
         {
            paraText.Add($"Instance Name: {parameter.ActLangDisplayName}");
            paraText.Add($"Block: {parameter.FbRef?.Identification}");
            paraText.Add($"Access Mode: {parameter.AccessModeToString()}");
            switch (parameter.DataType)
            {
               case ParameterDataType.Float32:
                  paraText.Add($"Identification: {parameter.AsType<Float32Parameter>().Float32ParamTypeRef.Identification}");
                  paraText.Add($"GUID: {parameter.AsType<Float32Parameter>()?.Guid}");
                  paraText.Add($"Read/Write: {parameter.AsType<Float32Parameter>()?.Float32ParamTypeRef.ReadAccessGroup}/{parameter.AsType<Float32Parameter>()?.Float32ParamTypeRef.WriteAccessGroup}");
                  break;
               case ParameterDataType.Int32:
                  paraText.Add($"Identification: {parameter.AsType<Int32Parameter>().Int32ParamTypeRef.Identification}");
                  paraText.Add($"GUID: {parameter.AsType<Int32Parameter>().Guid}");
                  paraText.Add($"Read/Write: {parameter.AsType<Int32Parameter>().Int32ParamTypeRef.ReadAccessGroup}/{parameter.AsType<Int32Parameter>().Int32ParamTypeRef.WriteAccessGroup}");
                  break;
               case ParameterDataType.Enum:
                  paraText.Add($"Identification: {parameter.AsType<EnumParameter>().EnumParamTypeRef.Identification}");
                  paraText.Add($"GUID: {parameter.AsType<EnumParameter>().Guid}");
                  paraText.Add($"Read/Write: {parameter.AsType<EnumParameter>().EnumParamTypeRef.ReadAccessGroup}/{parameter.AsType<EnumParameter>().EnumParamTypeRef.WriteAccessGroup}");
                  break;
               case ParameterDataType.String:
                  paraText.Add($"Identification: {parameter.AsType<StringParameter>().StringTypeRef.Identification}");
                  paraText.Add($"GUID: {parameter.AsType<StringParameter>().Guid}");
                  paraText.Add($"Read/Write: {parameter.AsType<StringParameter>().StringTypeRef.ReadAccessGroup}/{parameter.AsType<StringParameter>().StringTypeRef.WriteAccessGroup}");
                  break;
            }
            DisplayParameterProperties.Text = $"{string.Join(" | ", paraText)}{Environment.NewLine}{MenuDataProvider.GetParameterAccessLevel(parameter)}";
         }
      }

      /// <summary>
      /// Sends a parameter without the edit guard or any view rebuild. If a switch is needed and
      /// the user declined, or the user confirmed but the switch failed, the context is undone and
      /// nothing is sent. For example, if a switch is needed, confirmed and succeeds, SendParameter
      /// runs with no callback.
      /// </summary>
      private async void TriggerParameter(ParameterDataContext aParameterData)
      {
         var param = aParameterData.Parameter;
         var hasToChange = ProgrammerStateIsToChange(param, out bool confirmed);
         if (hasToChange && param != null && confirmed && !await DoChangeProgrammerState(param))
         {
            UndoContextValue(aParameterData);
         }
         else
         {
            if (param != null)
            {
               if (hasToChange && !confirmed)
               {
                  UndoContextValue(aParameterData);
                  return;
               }
               SendParameter(param, null);
            }
         }
      }

      /// <summary>
      /// Raised from SetSystemFunctionActive with the new active state. Subclasses may override it
      /// to react before or instead of the event.
      /// </summary>
      protected virtual void OnFunctionIsActivated(bool e)
      {
         FunctionIsActivated?.Invoke(this, e);
      }
   }
}
