/*
 * Drives the monitoring page. It builds a side menu from the monitor tree, filtered by access
 * level and by parameter visibility. Picking a menu item fills the model's parameter list for that
 * node, and the user then adds or removes parameters to monitor. Commands forward select-all, add,
 * remove, log-file start/stop and floating-window actions to MonitoringModel, which holds the
 * shared lists. While the view is Visible, a thread-pool timer polls the model to refresh
 * monitored values, and hiding the view disposes that timer. A floating window shares the same
 * Model instance and takes its size from the last measured monitored-parameter border.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.Controls;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Models.Monitoring;
using Microsoft.Win32;
using Prism.Commands;
using DORRIFEN.Controls.SideMenu;
using MonitorModelEntry = Jalvetia.Econ.Core.DataModel.MonitorModelEntry;
using MonitorModelParam = Jalvetia.Econ.Core.DataModel.MonitorModelParam;
using MonitorModelNode = Jalvetia.Econ.Core.DataModel.MonitorModelNode;
using Prism.Events;
using jalvetia.x1menutree.v00;
using DORRIFEN.ViewModels.Main;
using DORRIFEN.Views.Monitoring;

namespace DORRIFEN.ViewModels.Monitoring
{
    public class MonitoringViewModel : BaseViewModel
    {
        private readonly IBrandAccessLevelService brandAccessLevelService;
        private readonly MonitorRoot monitorRoot;
        private readonly Dictionary<uint, List<jalvetia.monitortree.MonitorNode>> monitorTreeData;

        /// <summary>
        /// The node last picked in the side menu. The select-all command rebuilds the parameter
        /// list from it. It stays null until the first item is selected.
        /// </summary>
        private MonitorModelNode _currentItemModel;

        /// <summary>
        /// Exists only while the view is Visible; the ViewIsVisible setter creates and disposes it.
        /// </summary>
        private Timer monitorUpdateTimer;

        public MonitoringModel Model { get; private set; }
        /// <summary>
        /// Holds the level the menu was last built for. UpdateSideMenu compares against it so the
        /// menu is rebuilt only when the setting actually changes.
        /// </summary>
        private bool sideMenuAllLevelsVisible;
        private readonly ObservableCollection<SideMenuNodeControl> sideMenuNodeControls;
        public ObservableCollection<SideMenuNodeControl> SideMenuNodeControls => sideMenuNodeControls;
        private const string FloatingWindowOpenImageUri="pack://application:,,,/EconResource;component/Images/Window/FloatingWindowOpen.png";
        private const string FloatingWindowCloseImageUri="pack://application:,,,/EconResource;component/Images/Window/FloatingWindowClose.png";
        readonly SideMenuSearch _sideMenuSearch;

        public MonitoringViewModel(IBrandAccessLevelService brandAccessLevelService, ICloudServiceProvider cloudServiceProvider, MainWindowViewModel mainWindowViewModel)
        {
            // With no main window view model the constructor returns before anything is set, so
            // Model, the commands and the side menu collection all stay null.
            if (mainWindowViewModel == null) return;
            Model = new MonitoringModel(cloudServiceProvider, mainWindowViewModel);

            // Must follow the creation of Model, because it writes Model.TextContext.
            CreateTextContext();

            addRemoveAllParameterToMonitorCommand = new DelegateCommand<object>(AddRemoveAllParameterToMonitor);
            addParameterToMonitorCommand = new DelegateCommand<object>(AddParameterToMonitor);
            removeParameterFromMonitorCommand = new DelegateCommand<object>(RemoveParameterFromMonitor);
            startStopLogFileCommand = new DelegateCommand<object>(StartStopLogFile); 
            showCloseMonitoredParameterListWindowCommand=new DelegateCommand<object>(ShowMonitoredParameterListWindow); 
            foatingWindowOpenCloseImage = new Uri(FloatingWindowOpenImageUri);
            MonitoredParameterSizeUpdateCommand = new DelegateCommand<RoutedEventArgs>(OnMonitoredParameterBorderSizeUpdate);
            

            this.brandAccessLevelService = brandAccessLevelService;
            monitorRoot = mainWindowViewModel?.MonitorRoot;
            monitorTreeData = mainWindowViewModel?.MonitorTree;
            // The initial level comes from the application settings. Later changes arrive through
            // UpdateSideMenu.
            sideMenuAllLevelsVisible = ApplicationStettingsProvider.ApplicationSettings.AllLevelsVisible; 
            sideMenuNodeControls = new ObservableCollection<SideMenuNodeControl>();
            _sideMenuSearch=new SideMenuSearch(sideMenuNodeControls, mainWindowViewModel.NotificationDialogService);
            
            // Runs last because it reads brandAccessLevelService, monitorTreeData and monitorRoot
            // and fills sideMenuNodeControls, all of which are set above.
            CreateSideMenu();
        }

        private void CreateTextContext()
        {
            Model.TextContext = new MonitoringTextContext
            {
                Txt_SelectAll = AppResources.Txt_Select_All,
                Txt_Start = AppResources.Txt_Start,
                Txt_Stop = AppResources.Txt_Stop,
                Txt_Interval = AppResources.Txt_Interval,
                Txt_Logging = AppResources.Txt_Logging
            };

            // The button starts with the start label; StartStopLogFile switches it between start
            // and stop.
            startStopButtonText = AppResources.Txt_Start;
        }

        private bool allMonitoringParameterSelected;

        public bool AllMonitoringParameterSelected
        {
            get => allMonitoringParameterSelected;
            set
            {
                allMonitoringParameterSelected = value;
                OnPropertyChanged(nameof(AllMonitoringParameterSelected));
            }
        }

        private bool AreAllMonitoringParameterSelected()
        {
            // Counts assigned entries against the whole list. Two of three assigned gives 2 != 3,
            // which is false. An empty list gives 0 == 0, which is true.
            return Model.MonitoringParameterList.Where(p => p.Assigned).Count() == Model.MonitoringParameterList.Count;
        }

        private DelegateCommand<object> addRemoveAllParameterToMonitorCommand;

        public DelegateCommand<object> AddRemoveAllParameterToMonitorCommand
        {
            get => addRemoveAllParameterToMonitorCommand;
            set => SetProperty(ref addRemoveAllParameterToMonitorCommand, value);
        }

        /// <summary>
        /// Expects the select-all checkbox state as a bool and ignores any other parameter.
        /// Afterwards the list is rebuilt from the current node so that every entry's Assigned flag
        /// reflects the change.
        /// </summary>
        private void AddRemoveAllParameterToMonitor(object sender)
        {
            if (sender is bool b)
            {
                if (b)
                {
                    AddAllParameterToMonitor();
                }
                else
                {
                    RemoveAllParameterToMonitor();
                }

                Model.InitializeMonitoringParameterList(_currentItemModel, monitorRoot);
            }
        }

        /// <summary>
        /// Only unassigned entries are added, so parameters that are already monitored are not
        /// added a second time.
        /// </summary>
        private void AddAllParameterToMonitor()
        {
            foreach (var monitoringParameter in Model.MonitoringParameterList)
            {
                if (monitoringParameter.Assigned == false)
                {
                    Model.AddParameterToMonitoredParameterList(monitoringParameter.MonitorModelParamItem);
                }
            }
        }
        private void RemoveAllParameterToMonitor()
        {
            foreach (var monitoringParameter in Model.MonitoringParameterList)
            {
                if (monitoringParameter.Assigned)
                {
                    Model.RemoveParameterFromMonitoredParameterList(monitoringParameter.MonitorModelParamItem);
                }
            }
        }

        private DelegateCommand<object> addParameterToMonitorCommand;

        public DelegateCommand<object> AddParameterToMonitorCommand
        {
            get => addParameterToMonitorCommand;
            set => SetProperty(ref addParameterToMonitorCommand, value);
        }

        /// <summary>
        /// The select-all flag is recomputed after each single change, so the checkbox follows
        /// individual toggles.
        /// </summary>
        private void AddParameterToMonitor(object sender)
        {
            if (sender is MonitorModelParam monitorModelParam)
            {
                Model.AddParameterToMonitoredParameterList(monitorModelParam);
            }

            AllMonitoringParameterSelected = AreAllMonitoringParameterSelected();
        }

        private DelegateCommand<object> removeParameterFromMonitorCommand;

        public DelegateCommand<object> RemoveParameterFromMonitorCommand
        {
            get => removeParameterFromMonitorCommand;
            set => SetProperty(ref removeParameterFromMonitorCommand, value);
        }

        /// <summary>
        /// Accepts either a parameter from the menu-side list or an entry from the monitored list,
        /// and the matching model overload removes it. Any other parameter is only followed by the
        /// flag refresh.
        /// </summary>
        private void RemoveParameterFromMonitor(object sender)
        {
            if (sender is MonitorModelParam monitorModelParm)
            {
                Model.RemoveParameterFromMonitoredParameterList(monitorModelParm);
            }
            else if (sender is MonitoredParameter monitoredParameter)
            {
                Model.RemoveParameterFromMonitoredParameterList(monitoredParameter);
            }

            AllMonitoringParameterSelected = AreAllMonitoringParameterSelected();
        }

        private DelegateCommand<object> startStopLogFileCommand;


        public DelegateCommand<object> StartStopLogFileCommand 
        { get => startStopLogFileCommand;
           set=> SetProperty(ref startStopLogFileCommand, value);
        }

        /// <summary>
        /// The command parameter carries the interval, and a null parameter does nothing.
        /// Convert.ToInt32 reads it with the current culture, so "5" becomes 5. The button switches
        /// to stop only when the model reports that logging started.
        /// </summary>
        private void StartStopLogFile(object sender)
        {
            if (sender != null)
            {
                if (Model.MonitoringLogFileOn)
                {
                    Model.StopMonitoringLogFile();
                    StartStopButtonText = Model.TextContext.Txt_Start;
                }
                else
                {
                    if (Model.StartMonitoringLogFile(GetLogFileName(), Convert.ToInt32(sender, CultureInfo.CurrentCulture)))
                    {
                        StartStopButtonText = Model.TextContext.Txt_Stop;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the user cancels the dialog.
        /// </summary>
        private string GetLogFileName()
        {
            SaveFileDialog fileDlg = new SaveFileDialog
                                         {
                                             Title = AppResources.Txt_SaveMonFileTo,
                                             InitialDirectory = @"c:\",
                                             DefaultExt = string.Empty,
                                             Filter = AppResources.Txt_MonFileFilter
                                         };

            // ShowDialog returns a nullable bool, and GetValueOrDefault treats null as false.
            if (fileDlg.ShowDialog().GetValueOrDefault())
            {
                return fileDlg.FileName;
            }

            return "";
        }

        private string startStopButtonText;

        public string StartStopButtonText
        {
            get => startStopButtonText;
            set
            {
                startStopButtonText = value;
                OnPropertyChanged(nameof(StartStopButtonText));
            }
        }

        private Uri foatingWindowOpenCloseImage;

        public Uri FloatingWindowOpenCloseImage
        {
            get => foatingWindowOpenCloseImage;
            set
            {
                SetProperty(ref foatingWindowOpenCloseImage, value);

                // The tooltip is chosen by comparing the new URI's text with the open-image
                // constant. Any other URI gets the close tooltip.
                if (FloatingWindowOpenImageUri == value.ToString())
                {
                    FloatingWindowOpenCloseImageToolTip = AppResources.Txt_FloatMonitorHoverOpen;
                }
                else
                {
                    FloatingWindowOpenCloseImageToolTip = AppResources.Txt_FloatMonitorHoverClose;
                }


            }
        }
        private string floatingWindowOpenCloseImageToolTip = AppResources.Txt_FloatMonitorHoverOpen;
        public string FloatingWindowOpenCloseImageToolTip
        {
            get => floatingWindowOpenCloseImageToolTip;
            set => SetProperty(ref floatingWindowOpenCloseImageToolTip, value);
        }
        private double monitoredParameterHeight;
        private double monitoredParameterWidth;

        public DelegateCommand<RoutedEventArgs> MonitoredParameterSizeUpdateCommand { get; }
        /// <summary>
        /// Records the size of the element that raised the event. ShowMonitoredParameterListWindow
        /// uses it for the floating window. Both values stay 0 until the first event arrives.
        /// </summary>
        private void OnMonitoredParameterBorderSizeUpdate(
            RoutedEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement element)
            {
                monitoredParameterWidth  = element.ActualWidth;
                monitoredParameterHeight = element.ActualHeight;
            }
        }

        private DelegateCommand<object> showCloseMonitoredParameterListWindowCommand;

        public DelegateCommand<object> ShowCloseMonitoredParameterListWindowCommand
        {
            get => showCloseMonitoredParameterListWindowCommand;
            set => SetProperty(ref showCloseMonitoredParameterListWindowCommand, value);
        }

        private MonitoredParameterListWindowView monitoredParameterListWindow;
        /// <summary>
        /// Works as a toggle. With no window open it creates, sizes and shows one, hands it the
        /// shared Model and switches the icon to close. With a window open it closes it, and the
        /// Closed handler then clears the field so the next call creates a new window.
        /// </summary>
        private void ShowMonitoredParameterListWindow(object sender)
        {
            if (monitoredParameterListWindow == null)
            {
                monitoredParameterListWindow = new MonitoredParameterListWindowView();
                monitoredParameterListWindow.Owner = Application.Current.MainWindow;
                monitoredParameterListWindow.Height = monitoredParameterHeight;
                monitoredParameterListWindow.Width = monitoredParameterWidth;
                monitoredParameterListWindow.ViewModel.Model = Model;
                monitoredParameterListWindow.Closed += MonitoredParameterListWindowView_Closed;
                monitoredParameterListWindow.Show();
                FloatingWindowOpenCloseImage = new Uri(FloatingWindowCloseImageUri);
            }
            else
            {
                monitoredParameterListWindow.Close();
            }
        }

        /// <summary>
        /// Resets the icon, detaches the shared Model from the closed window's view model and drops
        /// the reference, so the window is no longer reused.
        /// </summary>
        private void MonitoredParameterListWindowView_Closed(object sender, EventArgs e)
        {
            FloatingWindowOpenCloseImage = new Uri(FloatingWindowOpenImageUri);
            monitoredParameterListWindow.ViewModel.Model = null;
            monitoredParameterListWindow = null;
        }

        public void CloseMonitoredParameterListWindow()
        {
            monitoredParameterListWindow?.Close();
        }

        /// <summary>
        /// Nothing happens unless the level changes. When switching to the restricted level,
        /// availabilities are reset first. Rebuilding the menu then marks as available only
        /// parameters reachable from the visible nodes, and finally every monitored parameter left
        /// unavailable is deleted. Switching to all levels skips both the reset and the delete.
        /// </summary>
        public void UpdateSideMenu(bool allLevelsVisible)
        {
            if (sideMenuAllLevelsVisible != allLevelsVisible)
            {
                sideMenuAllLevelsVisible = allLevelsVisible;
                Model.MonitoringParameterList.Clear();
                if (!sideMenuAllLevelsVisible)
                {
                    Model.ResetAllMonitoredParameterAvailabilities();
                }

                sideMenuNodeControls.Clear();
                CreateSideMenu();
                if (!sideMenuAllLevelsVisible)
                {
                    Model.DeleteAllUnavailableMonitoredParameters();
                }
            }
        }

        private void CreateSideMenu()
        {
            List<MonitorModelNode> nodeList;
            // The tree is filtered by the current access level. A null result leaves the menu
            // empty.
            nodeList = MonitoringModel.GetMonitorData(brandAccessLevelService.CurrentAccessLevel, monitorTreeData);
            if (nodeList != null)
            {
                SetUpSideMenu(nodeList);
            }
        }

        private void SetUpSideMenu(List<MonitorModelNode> nodeList)
        {
            foreach (MonitorModelNode node in nodeList)
            {
                // A top-level node is skipped when every one of its leafs is hidden.
                if (!HideMenuItemBecauseOfUnvisibleLeafs(node))
                {
                    AddSideMenuNodeControl(node);
                }
            }
        }

        private void AddSideMenuNodeControl(MonitorModelNode node)
        {
            // A second check applies to the node itself, even when its leafs are visible.
            if (ParameterVisibilityHandler.IsHidden(node, monitorRoot)) return;

            var sideMenuNode = new SideMenuNodeControl();
            sideMenuNode.NodeModel = node;
            sideMenuNode.SideMenuNodeIcon.Source = (ImageSource)MenuIconProvider.GetBitmapImage(node.IconGuid);
            sideMenuNode.SideMenuNodeLabel.Text = XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(node.TextGuid);
            sideMenuNode.SideMenuNodeLabel.SetValue(AutomationProperties.AutomationIdProperty, node.Guid.ToString(CultureInfo.CurrentCulture));
            sideMenuNode.OnMenuNodeSelected += SideMenuNodeSelectedHandler;
            sideMenuNode.OnMenuItemSelected += SideMenuItemSelectedHandler;

            // A node with sub-entries gets one menu item per sub-node. A node with only leafs gets
            // a single item that points back at itself. Each item is also reported to the model so
            // the parameters under it count as available.
            if (node.SubEntries != null)
            {
                sideMenuNode.SideMenuItemList.Clear();
                
                var itemList = node.SubEntries.Cast<MonitorModelNode>();
                foreach (MonitorModelNode subNode in itemList)
                {
                    sideMenuNode.AddMenuItem(MenuIconProvider.GetBitmapImage(subNode.IconGuid), XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(subNode.TextGuid), subNode, subNode.Guid);
                    Model.UpdateMonitoredParameterAvailabilities(subNode);
                }
            }
            else if (node.Leafs != null)
            {
                sideMenuNode.SideMenuItemList.Clear();
                sideMenuNode.AddMenuItem(MenuIconProvider.GetBitmapImage(node.IconGuid), XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(node.TextGuid), node, node.Guid);
                Model.UpdateMonitoredParameterAvailabilities(node);
            }

            SideMenuNodeControls.Add(sideMenuNode);
        }

        /// <summary>
        /// Selecting any node collapses the items of every node.
        /// </summary>
        private bool SideMenuNodeSelectedHandler(object nodeModel)
        {
            HideMenuItems();
            return true;
        }

        /// <summary>
        /// Items that are not MonitorModelNode are ignored. Otherwise the node is remembered for
        /// select-all, its parameters are loaded and the select-all flag is refreshed.
        /// </summary>
        private bool SideMenuItemSelectedHandler(object itemModel, int sideMenuItemIndex)
        {
            if (itemModel is MonitorModelNode monitorModelNode)
            {
                _currentItemModel = monitorModelNode;
                Model.InitializeMonitoringParameterList(monitorModelNode, monitorRoot);
                AllMonitoringParameterSelected = AreAllMonitoringParameterSelected();
            }

            return true;
        }

        private void HideMenuItems()
        {
            foreach (SideMenuNodeControl sideMenuNode in SideMenuNodeControls)
            {
                sideMenuNode.HideMenuItems();
            }
        }

        /// <summary>
        /// A node whose Leafs is null is never hidden by this check.
        /// </summary>
        private bool HideMenuItemBecauseOfUnvisibleLeafs(MonitorModelNode node)
        {
            if (node.Leafs != null)
            {
                if (HideAllTreeNodeLeafs(node.Leafs))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when every leaf is hidden, so an empty list also returns true because
        /// the loop never runs. If an exception occurs, it is logged and the node is treated as not
        /// hidden, so it still appears.
        /// </summary>
        private bool HideAllTreeNodeLeafs(List<MonitorModelParam> leafs)
        {
            try
            {
                foreach (MonitorModelParam param in leafs)
                {
                    if (!ParameterVisibilityHandler.IsHidden(param, monitorRoot))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error<Exception>(ex);
            }

            return false;
        }

        /// <summary>
        /// This is the timer callback, and it runs on a thread-pool thread. The state argument is
        /// ignored.
        /// </summary>
        public void UpdateMonitoredParameterList(Object state)
        {
            Model.UpdateMonitoredParameterList();
        }

        private Visibility viewIsVisible;

        public Visibility ViewIsVisible
        {
            get => viewIsVisible;
            set
            {
                if (value == Visibility.Visible)
                {
                    if (monitorUpdateTimer == null)
                    {
                        // The first tick comes after 50 ms and then one every 150 ms. A timer is
                        // created only when none exists, so setting Visible again does not start a
                        // second one.
                        monitorUpdateTimer = new Timer(UpdateMonitoredParameterList, null, 50, 150);
                    }
                }
                else
                {
                    // Disposing stops further ticks, and the null lets the next Visible create a
                    // fresh timer.
                    monitorUpdateTimer?.Dispose();
                    monitorUpdateTimer = null;
                }

                viewIsVisible = value;
                OnPropertyChanged("ViewIsVisible");
            }
        }

        /// <summary>
        /// SideMenuSearch was given the same node collection the menu displays, so the search runs
        /// over the current menu.
        /// </summary>
        public void Find(string searchTerm)
        {
            _sideMenuSearch.Find(searchTerm);
        }

        public string SearchTerm=>_sideMenuSearch.SearchTerm;
    }
}
