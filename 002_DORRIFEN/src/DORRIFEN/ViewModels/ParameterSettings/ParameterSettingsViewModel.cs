using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using jalvetia.systemfunctions;
using jalvetia.x1menutree.v00;
using DORRIFEN.Controls;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Models.ParameterSettings;
using DORRIFEN.ViewModels.Main;

namespace DORRIFEN.ViewModels.ParameterSettings
{
    /// <summary>
    /// The viewmodel for parameter settings
    /// </summary>
    public class ParameterSettingsViewModel : DisposableBaseViewModel
    {
        private bool _disposed;
        private bool _readVisibilityParams;
        private readonly IBrandAccessLevelService _brandAccessLevelService;
        private readonly ModelRoot _modelRoot;
        private readonly System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<X1MenuNode>> _parameterTree;
        private readonly SystemFunctionData _systemFunctionData;
        private readonly Dialogs.INotificationDialogService _notificationDialogService;
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly System.Collections.ObjectModel.ObservableCollection<SideMenuNodeControl> _sideMenuNodeControls;
        private ParameterOverviewControl _parameterOverviewControl;
        private readonly System.Collections.ObjectModel.ObservableCollection<ParameterOverviewControl> _parameterOverviewControls;
        private readonly Controls.SideMenu.SideMenuSearch _sideMenuSearch;

        /// <summary>
        /// Boolean flag telling whether or not all levels are visible
        /// </summary>
        public bool AllLevelsVisible { get; private set; }

        /// <summary>
        /// A collection of SideMenuNodeControl's
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<SideMenuNodeControl> SideMenuNodeControls => _sideMenuNodeControls;

        /// <summary>
        /// A collection of ParameterOverviewControl's
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ParameterOverviewControl> ParameterOverviewControls => _parameterOverviewControls;

        /// <summary>
        /// A constructor for the VM
        /// </summary>
        public ParameterSettingsViewModel(IBrandAccessLevelService brandAccessLevelService, MainWindowViewModel mainWindowViewModel) : base()
        {
            // Without a main window view model the constructor returns early, leaving every field
            // null; Dispose would then fail on the collections, so this instance must not be used.
            if (mainWindowViewModel == null)
            {
                return;
            }

            _mainWindowViewModel = mainWindowViewModel;
            _brandAccessLevelService = brandAccessLevelService;
            AllLevelsVisible = ApplicationStettingsProvider.ApplicationSettings.AllLevelsVisible;
            // The model root comes from the active data container and may be null when no
            // container is active; visibility checks below receive it as is.
            var xpaContainerItem = XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName);
            _modelRoot = xpaContainerItem?.Modelroot;
            _parameterTree = mainWindowViewModel.ParameterTree;
            _systemFunctionData = mainWindowViewModel.SystemFunctionData;
            _notificationDialogService = mainWindowViewModel.NotificationDialogService;
            _parameterOverviewControl = new ParameterOverviewControl(mainWindowViewModel.ProgrammerStateMachine, _modelRoot, mainWindowViewModel._isOnlineSystem, mainWindowViewModel.RemoteConnected, mainWindowViewModel.IsReadAccessOnly(), _notificationDialogService);
            _parameterOverviewControl.OnChanged += mainWindowViewModel.ParameterHasChanged;
            _parameterOverviewControl.FunctionIsActivated += mainWindowViewModel.FunctionActivated;
            // Parameter writes can change the values that hide menu entries, so the overview
            // control calls back here to re-read them and rebuild the menu.
            _parameterOverviewControl.OnRefreshMenuTreeAsync += RefreshMenuTreeAsync;
            _sideMenuNodeControls = new System.Collections.ObjectModel.ObservableCollection<SideMenuNodeControl>();
            _parameterOverviewControls = new System.Collections.ObjectModel.ObservableCollection<ParameterOverviewControl>() { _parameterOverviewControl };
            _sideMenuSearch = new Controls.SideMenu.SideMenuSearch(_sideMenuNodeControls, _notificationDialogService);
            // On first call the collection is empty, so this builds the menu rather than updating
            // it.
            CreateOrUpdateSideMenu();
        }

        /// <summary>
        /// Calls base dispose and cleans up itself if disposing is requested
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The _disposed flag keeps a second Dispose from detaching handlers twice;
            // base.Dispose still runs every time.
            if (disposing && !_disposed)
            {
                if (_parameterOverviewControls != null)
                {
                    foreach (var control in _parameterOverviewControls)
                    {
                        control.OnChanged -= _mainWindowViewModel.ParameterHasChanged;
                        control.FunctionIsActivated -= _mainWindowViewModel.FunctionActivated;
                        control.Dispose();
                    }
                }

                _parameterOverviewControls.Clear();
                _parameterOverviewControl = null;

                if (_sideMenuNodeControls != null)
                {
                    foreach (var sideMenuNodeControl in _sideMenuNodeControls)
                    {
                        // Detaching and clearing run later on the UI thread, since the controls
                        // belong to it. Each lambda keeps its own control reference, so it still
                        // works after the collection is cleared below.
                        Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            try
                            {
                                (sideMenuNodeControl.NodeModel as MenuModelNode)?.Dispose();
                                sideMenuNodeControl.OnMenuNodeSelected -= SideMenuNodeSelectedHandler;
                                sideMenuNodeControl.OnMenuItemSelected -= SideMenuItemSelectedHandler;
                                sideMenuNodeControl.SideMenuItemList.Clear();
                            }
                            catch (Exception e)
                            {
                                EconLogger.Log.Error(e);
                            }
                        });
                    }
                }

                // Clearing now happens before the queued dispatcher work runs; that work holds its
                // own references and does not need the collection.
                _sideMenuNodeControls.Clear();

                _disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Create a new side menu if not already existent. Update the existing one otherwise.
        /// </summary>
        private void CreateOrUpdateSideMenu()
        {
            // Only groups the current access level may see are returned; a null list leaves the
            // menu unchanged.
            var list = ParameterSettingsModel.GetMetaData(_brandAccessLevelService.CurrentAccessLevel, _parameterTree);
            if (list != null)
            {
                SetUpOrUpdateSideMenu(list);
            }
        }

        /// <summary>
        /// Set up or update the side menu
        /// </summary>
        /// <param name="nodeList"></param>
        private void SetUpOrUpdateSideMenu(System.Collections.Generic.List<MenuModelNode> nodeList)
        {
            // The mode is decided once per pass: a menu that shows the same visible groups is
            // updated, each node matched against its existing control. Otherwise (first build, or a
            // group shown or hidden since) the menu is built anew.
            bool update = SideMenuNodeControls.Count > 0 && SideMenuNodeControls.Select(control => ((MenuModelNode)control.NodeModel).Guid)
                .SequenceEqual(nodeList.Where(node => !ParameterVisibilityHandler.IsHidden(node, _modelRoot)).Select(node => node.Guid));
            if (!update)
            {
                SideMenuNodeControls.Clear();
            }

            foreach (var node in nodeList)
            {
                AddOrUpdateSideMenuNodeControl(node, update);
            }
        }

        /// <summary>
        /// Add (or update, if update is true) the sidemenu node control
        /// </summary>
        /// <param name="node"></param>
        /// <param name="update"></param>
        private void AddOrUpdateSideMenuNodeControl(MenuModelNode node, bool update)
        {
            // The node's controlling parameter is registered before the hidden check, so it is
            // re-read later even if the node is hidden right now.
            ParameterVisibilityHandler.AddVisibilityOptionParameterIfExists(node);
            // Hidden top-level nodes are skipped in both modes; update mode has no control for one.
            if (ParameterVisibilityHandler.IsHidden(node, _modelRoot))
            {
                return;
            }

            SideMenuNodeControl newSideMenuNodeControl;
            if (update)
            {
                // If no existing control matches, this stays null and the node is skipped, because
                // the item rebuild below requires a control.
                newSideMenuNodeControl = null;
                foreach (var menuItem in SideMenuNodeControls)
                {
                    // Find the menu node
                    if (((MenuModelNode)menuItem.NodeModel).Guid == node?.Guid)
                    {
                        // Check if the amount of submenu items matches the amount of current items
                        // -> branding must not necessarily have all the items added e.g. advanced
                        // settings
                        if (node.SubEntries?.Where(entry => menuItem.SideMenuItemList?.FirstOrDefault(model =>
                            model.Guid == entry?.Guid) != null)
                            .Count() == menuItem.SideMenuItemList?.Count
                        )
                        {
                            // if all levels visible check whether all subentries are visible as well
                            if (AllLevelsVisible &&
                                node.SubEntries?.All(entry => menuItem.SideMenuItemList?.Any(model =>
                                    model.Guid == entry?.Guid && model.MenuText == entry.Name) ==
                                                              true) != true)
                            {
                                // With all levels visible, a control whose item texts differ from
                                // the node's names is not reused; the search moves on to another
                                // control with the same Guid.
                                continue;
                            }

                            newSideMenuNodeControl = menuItem;
                            //break out of the loop since we found a new item
                            break;
                        }
                    }
                }
            }
            else
            {
                // A new control gets its icon, label and automation id once; updates only rebuild
                // its item list.
                newSideMenuNodeControl = new SideMenuNodeControl();
                newSideMenuNodeControl.NodeModel = node;
                newSideMenuNodeControl.SideMenuNodeIcon.Source =
                    (ImageSource)MenuIconProvider.GetBitmapImage(node.IconGuid);
                newSideMenuNodeControl.SideMenuNodeLabel.Text =
                    XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(node.TextGuid);
                newSideMenuNodeControl.SideMenuNodeLabel.SetValue(AutomationProperties.AutomationIdProperty,
                    node.Guid.ToString(System.Globalization.CultureInfo.CurrentCulture));
                newSideMenuNodeControl.OnMenuNodeSelected += SideMenuNodeSelectedHandler;
                newSideMenuNodeControl.OnMenuItemSelected += SideMenuItemSelectedHandler;
            }


            if (node.SubEntries != null && newSideMenuNodeControl != null)
            {
                // Items are rebuilt from scratch each time, so visibility changes since the last
                // pass take effect.
                newSideMenuNodeControl.SideMenuItemList.Clear();
                foreach (MenuModelNode subNode in node.SubEntries.Cast<MenuModelNode>())
                {
                    UpdateItemVisibility(subNode);

                    if (subNode.IsVisible)
                    {
                        newSideMenuNodeControl.AddMenuItem(MenuIconProvider.GetBitmapImage(subNode.IconGuid),
                            XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(subNode.TextGuid),
                            subNode, subNode.Guid);
                    }
                }
            }

            if (!update)
            {
                // Only new controls are added; in update mode the control is already in the
                // collection.
                SideMenuNodeControls.Add(newSideMenuNodeControl);
            }
        }

        /// <summary>
        /// Update the item visibility based on the model
        /// </summary>
        /// <param name="item"></param>
        private void UpdateItemVisibility(MenuModelNode item)
        {
            item.IsVisible = !ParameterVisibilityHandler.IsHidden(item, _modelRoot);
            if (item.IsVisible && item.Leafs != null)
            {
                // Despite its name, this flag becomes true once any leaf is visible. If all leaves
                // are hidden, the item is hidden too, so an item with nothing to show never
                // appears. An empty leaf list also hides it.
                bool allPareHidden = false;
                foreach (var param in item.Leafs)
                {
                    if (!ParameterVisibilityHandler.IsHidden(param.VisibleReference, param.VisibleValue,
                        param.EqualCondition, _modelRoot))
                    {
                        allPareHidden = true;
                        break;
                    }
                }

                if (!allPareHidden) item.IsVisible = false;
            }
        }

        /// <summary>
        /// Handler for when a node in the side menu is selected
        /// </summary>
        /// <param name="nodeModel"></param>
        /// <returns></returns>
        private bool SideMenuNodeSelectedHandler(object nodeModel)
        {
            if (_parameterOverviewControl.IsSystemFunctionActive)
            {
                _notificationDialogService.ShowNotificationDialog(DataTypes.Enums.Dialogs.NotificationType.Warning,
                    AppResources.Msg_SystemFunctionRunning, DataTypes.Enums.Dialogs.NotificationDialogButton.Ok);
                return false;
            }

            // Clicks are refused while visibility parameters are being re-read, so the menu is not
            // rebuilt under a running selection.
            if (_readVisibilityParams)
            {
                return false;
            }

            foreach (var nodeControl in _sideMenuNodeControls)
            {
                nodeControl.HideMenuItems();
            }

            return true;
        }

        /// <summary>
        /// Read all params marked for visibility evaluation async and refresh the sidemenu afterwards
        /// </summary>
        /// <param name="currentMenuNode"></param>
        /// <param name="index"></param>
        /// <param name="refreshMenuStructure"></param>
        /// <returns></returns>
        private Task RefreshMenuTreeAsync(MenuModelNode currentMenuNode, int index, bool refreshMenuStructure)
        {
            var tcs = new TaskCompletionSource<object>();

            if (!refreshMenuStructure || _sideMenuNodeControls == null)
            {
                tcs.SetResult(new object());
                return tcs.Task;
            }

            // The flag is set only when a read starts; it blocks menu clicks until the completed
            // read clears it.
            _readVisibilityParams = true;

            ReadVisibilityOptionParameter(new EventHandler((sender, args) =>
            {
                // The refresh is posted to the UI thread at Loaded priority. Waiting for
                // ContextIdle afterwards lets layout of the rebuilt menu finish before the
                // awaiting caller continues.
                Application.Current.Dispatcher.InvokeAsync(async () =>
                {
                    ReadingVisibilityParamsCompleted(sender,
                        new EventArgs<System.Collections.Generic.KeyValuePair<MenuModelNode, int>>(
                            new System.Collections.Generic.KeyValuePair<MenuModelNode, int>(currentMenuNode, index)));

                    await Application.Current.Dispatcher.InvokeAsync(() => { },
                        System.Windows.Threading.DispatcherPriority.ContextIdle);

                    // TrySetResult is used so that an already completed source does not throw.
                    tcs.TrySetResult(new object());
                }, System.Windows.Threading.DispatcherPriority.Loaded);
            }));
            return tcs.Task;
        }

        /// <summary>
        /// Reading all params done, refresh the sidemenu and select the current item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void ReadingVisibilityParamsCompleted(object sender, EventArgs<System.Collections.Generic.KeyValuePair<MenuModelNode, int>> eventArgs)
        {
            CreateOrUpdateSideMenu();
            MenuModelNode nextMenuItem = null;
            // This finds the group that contains the current item. It assumes every group
            // control's node has non-null SubEntries.
            var sideMenuNodeControl = SideMenuNodeControls.FirstOrDefault(x => 
                                                               ((MenuModelNode)x.NodeModel).SubEntries.Any(y => y.Guid == eventArgs.Value.Key.Guid));
            if (sideMenuNodeControl != null)
            {
                bool itemFound = false;
                for (int i = 0; i < sideMenuNodeControl.SideMenuItemList.Count; i++)
                {
                    if (sideMenuNodeControl.SideMenuItemList[i].Guid == eventArgs.Value.Key.Guid)
                    {
                        if (!AllLevelsVisible)
                        {
                            sideMenuNodeControl.UpdateOpenSideMenuNodeHeight(i);
                        }
                        
                        sideMenuNodeControl.SideMenuItemList[i].Selected = true;
                        itemFound = true;
                    }
                }
                // If the previous item is no longer listed (for example now hidden), the first
                // item is selected instead. Nothing is selected if the group's list is empty.
                if (!itemFound && sideMenuNodeControl.SideMenuItemList.Count > 0) sideMenuNodeControl.SideMenuItemList[0].Selected = true;
            }

            nextMenuItem = eventArgs.Value.Key;
            if (nextMenuItem != null)
            {
                // The last argument differs from the normal item-selection path (true here, false
                // there), marking this as a screen rebuilt after a refresh.
                _parameterOverviewControl.InitializeParameterScreen(nextMenuItem, _systemFunctionData,
                    nextMenuItem.AsTable, eventArgs.Value.Value, true);
            }

            // The flag is cleared only here, after the screen has been rebuilt.
            _readVisibilityParams = false;
        }

        /// <summary>
        /// Read params for visibility evaluation
        /// </summary>
        private void ReadVisibilityOptionParameter(EventHandler completed)
        {
            _parameterOverviewControl.Lock();
            // Guids that do not resolve to a BaseParameter in the model root are dropped, so the
            // read only gets real parameters.
            var parameterList = ParameterVisibilityHandler.GetVisibilityOptionParameterGuidList
                .Where(guid => _modelRoot.GetParameterRef(guid) as BaseParameter != null)
                .Select(guid => _modelRoot.GetParameterRef(guid) as BaseParameter).ToList();
            // This only starts the read; the completed handler runs when it finishes. UnLock runs
            // right after starting, not after the read ends.
            _parameterOverviewControl.DoReadParameters(parameterList, completed);
            _parameterOverviewControl.UnLock();
        }

        /// <summary>
        /// Handler for when an item in the sidemenu is selected
        /// </summary>
        /// <param name="itemModel"></param>
        /// <param name="sideMenuItemIndex"></param>
        /// <returns></returns>
        private bool SideMenuItemSelectedHandler(object itemModel, int sideMenuItemIndex)
        {
            // Non-node models fall through and return true without opening a screen.
            if (itemModel is MenuModelNode menuModelNode)
            {
                if (_parameterOverviewControl.IsSystemFunctionActive)
                {
                    _notificationDialogService.ShowNotificationDialog(
                        DataTypes.Enums.Dialogs.NotificationType.Warning,
                        AppResources.Msg_SystemFunctionRunning,
                        DataTypes.Enums.Dialogs.NotificationDialogButton.Ok);
                    return false;
                }

                if (_readVisibilityParams)
                {
                    return false;
                }

                _parameterOverviewControl.InitializeParameterScreen(menuModelNode, _systemFunctionData,
                    menuModelNode.AsTable, sideMenuItemIndex, false);
            }

            return true;
        }

        /// <summary>
        /// Search for a term in the sidemenu
        /// </summary>
        /// <param name="searchTerm"></param>
        public void Find(string searchTerm)
        {
            _sideMenuSearch.Find(searchTerm);
        }

        /// <summary>
        /// Property to get the current search term on the side menu
        /// </summary>
        public string SearchTerm
        {
            get { return _sideMenuSearch.SearchTerm; }
        }

    }
}
