/*
 * Lets the user edit two views of one input-mapping configuration: a paged switch layout (ESM) and
 * a free list of mappings (MIO). Both are taken from the current XPA data container, and the user
 * moves between them through two side-menu nodes. Changing the page mode rewrites marker functions
 * into fixed switch slots and resizes the page menu. A one-second timer compares the live mapping
 * with a cloned baseline to drive the "modified" state and the save buttons. Saving, deleting, or
 * closing the tab may ask the user to confirm, then writes through the WriteMioParamList delegate
 * and resets the baseline only when the write succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using jalvetia;
using belviVel;
using Core.Logic.XPAHandler.Data;
using Prism.Commands;
using Prism.Events;
using DORRIFEN.Controls;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.DataTypes.Events.Comm;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Models.Settings;
using DORRIFEN.ViewModels.Main;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Econ.Core.DataModel;
using FeatureVisibility = Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Econ.Core.DataModel.Mio;
using Jalvetia.Econ.Core.Utilities;

namespace DORRIFEN.ViewModels.ESM
{
    public class EsmMioViewModel : BaseViewModel
    {
        #region ...

        #region Constants

        /// <summary>
        /// Value stored in SideMenuNodeControl.NodeModel for the ESM node; the selection handler
        /// and the page-menu code compare against it to tell the two nodes apart.
        /// </summary>
        private const int SideMenuNodeModelEsm = 1;

        /// <summary>
        /// Value stored in NodeModel for the MIO node.
        /// </summary>
        private const int SideMenuNodeModelMio = 2;

        #endregion

        #region Members

        /// <summary>
        /// Holds the ESM node first, when ESM is allowed, followed by the MIO node.
        /// UpdateEsmMenuItems and DecideIfEsmSubmenuWillBeVisible rely on this order because they
        /// inspect only the first entry.
        /// </summary>
        private readonly ObservableCollection<SideMenuNodeControl> _sideMenuNodeControls;

        public ObservableCollection<SideMenuNodeControl> SideMenuNodeControls => _sideMenuNodeControls;

        private readonly INotificationDialogService _notificationDialogService;

        /// <summary>
        /// Last notified ESM mode.
        /// </summary>
        private uint _lastUiModelEsmMode;

        /// <summary>
        /// Flag indicating wether page mode has changed.
        /// </summary>
        private bool _hasPageModeChanged;

        /// <summary>
        /// Timer for checking the configuration for modifications.
        /// </summary>
        private Timer _checkModifiedTimer;

        /// <summary>
        /// Event aggregation subscription for close-tab event.
        /// </summary>
        private SubscriptionToken _closeTabSubscription;
        /// <summary>
        /// Set by the first DisconnectedEvent and not reset anywhere in this class. Once set,
        /// CheckAndSaveEsm stops offering to save.
        /// </summary>
        private bool _disConnected;

        private SubscriptionToken _disconnectedSubscription;

        private EsmSupportDataContext _esmData;

        /// <summary>
        /// Created inline, so UiModel is already non-null when the constructor wires commands and
        /// handlers to it.
        /// </summary>
        private EsmUiData _uiModel = new EsmUiData();

        /// <summary>
        /// Baseline of cloned mappings that CheckIfModified compares against. It is set in
        /// MioMetaChanged and replaced only after a successful write.
        /// </summary>
        private List<MappedIo> _mioConfigurationOriginal;
        /// <summary>
        /// True once a write has succeeded. It lets the unmodified state show "Saved" instead of an
        /// empty label.
        /// </summary>
        private bool _saved;
        private bool _isSaveMioConfigEnabled;

        /// <summary>
        /// Write delegate taking the configuration, the connected flag and the target tab name, and
        /// returning success. The constructor binds it to the main window's writer when one is
        /// given.
        /// </summary>
        public Func<MappedIoConfig, bool, string, Task<bool>> WriteMioParamList;

        /// <summary>
        /// Mapping state the user declined to save. TabClosedHandler skips the save prompt while
        /// the live mapping still equals it.
        /// </summary>
        private System.Collections.Generic.ICollection<MappedIo> _canceledSeatSnapshot;

        /// <summary>
        /// Result of the latest SendDataToSystem call, read by SendMappingToDevice after the await.
        /// </summary>
        private bool _lastWriteSucceeded;

        #endregion

        #endregion

        #region Construction and Initialisation


        /// <summary>
        ///     Contstructs a MIO model instance.
        /// </summary>
        /// <param name="mainWindowModel">Reference to Model of the "main window".</param>
        /// <param name="applicationSettings"></param>
        /// <param name="notificationDialogService"></param>
        /// <param name="featureVisibilityTranslator"></param>
        public EsmMioViewModel(MainWindowViewModel mainWindowModel, EconSettings applicationSettings, INotificationDialogService notificationDialogService, FeatureVisibilityTranslator featureVisibilityTranslator )
        {
            // A null translator makes both comparisons false, so neither side-menu node is
            // created.
            var canUseEsm = featureVisibilityTranslator?[FeatureVisibility.FeatureType.Esm] == Visibility.Visible;
            var canUseMio = featureVisibilityTranslator?[FeatureVisibility.FeatureType.Mio] == Visibility.Visible;
            _notificationDialogService = notificationDialogService;

            if (mainWindowModel != null)
            {
                WriteMioParamList = mainWindowModel.WriteMioDefinitionsAsync;
            }

            // initialize EsmModel
            XpaContainerItem dataContainer = jalvetia.x1menutree.v00.XpaDataContainerBase.Current();
            // When there is no current container, the side-menu collection and EsmData stay null
            // and MaxEsmPages stays 0.
            if (dataContainer != null)
            {
                var esmModel = new EsmSupportDataContext
                {
                    TextContainer = dataContainer.TextContainer,
                    DeviceDataList = new List<X1TopoDevice>(dataContainer.DeviceList),
                    MioSwitchData = new ObservableCollection<jalvetia.x1meta.SwitchDefinition>(dataContainer.Modelroot.SwitchDefinitions),
                    MioFunctionData = new ObservableCollection<jalvetia.x1meta.FunctionDefinition>(dataContainer.Modelroot.FunctionDefinitions),
                    MioCombinedFunctionData = new ObservableCollection<jalvetia.x1meta.CombinedFunctionDefinition>(dataContainer.Modelroot.CombinedFunctionDefinitions),
                    MioMappedIoConfig = dataContainer.MioConfig.mappedIo
                };

                if (applicationSettings != null)
                {
                    // A setting of 0 means the page count is derived from the data at eight
                    // switches per page: 24 switches give 24 / 8 = 3 pages. Without settings,
                    // MaxEsmPages stays 0 and the multi-page loops configure no page.
                    MaxEsmPages = applicationSettings.MaxEsmPages == 0 ? esmModel.EsmSwitchConfiguration.Count / 8 : applicationSettings.MaxEsmPages;
                }

                // The menu must exist before EsmData is assigned, because that change runs
                // MioMetaChanged, which reads and updates the side-menu nodes.
                _sideMenuNodeControls = new ObservableCollection<SideMenuNodeControl>();
                CreateSideMenu(canUseEsm, canUseMio);
                // Assigning here, before UiModel.PropertyChanged is hooked below, means the mode
                // that MioMetaChanged derives at load time reaches UiModelPropertyChanged neither
                // as a user change nor as a confirmation prompt.
                EsmData = esmModel;
                UiModel.TargetTab = jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName;
                if (mainWindowModel != null)
                {
                    UiModel.IsConnected = mainWindowModel._isOnlineSystem;
                    UiModel.IsReadOnly = mainWindowModel.IsReadAccessOnly();
                }

            }

            // initialize commands
            if (UiModel != null)
            {

                // Every later EsmMode change goes through the confirmation and reconfiguration
                // logic in UiModelPropertyChanged.
                UiModel.PropertyChanged += UiModelPropertyChanged;
                UiModel.SaveEsm = new DelegateCommand<object>(CheckAndSaveEsm);
                UiModel.DeleteEsm = new DelegateCommand<object>(DeleteEsm);
                UiModel.DirectSaveEsm = new DelegateCommand<Jalvetia.Econ.Core.Utilities.EventArgs<MappedIoConfig>>(WriteMioParamHandler);
                UiModel.GuiLoaded = new DelegateCommand<object>(LoadedConfigurationInterface);
                UiModel.GuiUnloaded = new DelegateCommand<object>(CleanUp);

                UiModel.AddNewMio = new DelegateCommand<object>(AddNewMappedIo);
                UiModel.DeleteAllMioMappings = new DelegateCommand<object>(DeleteAllMapping);
                UiModel.DeleteMioMapping = new DelegateCommand<MappedIo>(DeleteMapping);
            }
        }

        #endregion

        #region Properties


        public int MaxEsmPages { get;}

        /// <summary>
        /// Adds the ESM node before the MIO node, each only when its feature is visible, which
        /// fixes the order the first-node checks depend on.
        /// </summary>
        public virtual void CreateSideMenu(bool canUseEsm, bool canUseMio)
        {
            if (canUseEsm)
            {
                CreateEsmSideMenu();
            }

            if (canUseMio)
            {
                CreateMioSideMenu();
            }
        }

        private void CreateEsmSideMenu()
        {
            var esm = new SideMenuNodeControl();
            esm.NodeModel = SideMenuNodeModelEsm;
            esm.SideMenuNodeIcon.Source =
                new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/EconResource;component/Images/MappedIO/ESM/ESM.png"));
            esm.SideMenuNodeLabel.Text = AppResources.Txt_iAccess;
            esm.SideMenuNodeLabel.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "EsmSideMenuNodeControl");
            esm.OnMenuNodeSelected += SideMenuNodeSelectedHandler;
            esm.OnMenuItemSelected += SideMenuItemSelectedHandler;
            SideMenuNodeControls.Add(esm);
        }

        /// <summary>
        /// Rebuilds the ESM page entries only when the requested count differs from the current
        /// one. Entry i is labelled with the page resource and i + 1, so a count of 3 gives pages
        /// 1, 2 and 3 with indexes 0 to 2. Nothing happens when the first node is not the ESM node.
        /// </summary>
        public virtual void UpdateEsmMenuItems(int itemCount)
        {
            var esmNode = SideMenuNodeControls.FirstOrDefault();
            if (esmNode != null && (int)esmNode.NodeModel == SideMenuNodeModelEsm) //<Esm>
            {
                if (itemCount != esmNode.SideMenuItemList.Count)
                {
                    esmNode.SideMenuItemList.Clear();
                    for (int i = 0; i < itemCount; i++)
                    {
                        esmNode.AddMenuItem(null, AppResources.EsmMio_Page + string.Format(CultureInfo.InvariantCulture, " {0}", (i + 1)), i);
                    }
                    // While the ESM node is open, its height is recalculated so the new number of
                    // entries fits.
                    if(UiModel.EsmVisible)
                        esmNode.UpdateOpenSideMenuNodeHeight(0);
                }
            }
        }

        private void CreateMioSideMenu()
        {
            var mio = new SideMenuNodeControl();
            mio.NodeModel = SideMenuNodeModelMio;
            mio.SideMenuNodeIcon.Source =
                new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/EconResource;component/Images/MappedIO/MIO/MIO.png"));
            mio.SideMenuNodeLabel.Text = AppResources.Txt_Mio;
            mio.SideMenuNodeLabel.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MioSideMenuNodeControl");
            mio.OnMenuNodeSelected += SideMenuNodeSelectedHandler;
            mio.OnMenuItemSelected += SideMenuItemSelectedHandler;
            mio.AddMenuItem(null, AppResources.EsmMio_Assignement);
            SideMenuNodeControls.Add(mio);
        }

        /// <summary>
        /// Toggles the chosen node's view. Opening one view closes the other, and choosing the open
        /// node again closes it. A null node model is rejected with false.
        /// </summary>
        private bool SideMenuNodeSelectedHandler(object nodeModel)
        {
            if (nodeModel == null)
            {
                return false;
            }

            HideMenuItems();

            switch ((int)nodeModel)
            {
                case SideMenuNodeModelEsm:
                    if (!UiModel.EsmVisible)
                    {
                        UiModel.EsmVisible = true;
                        UiModel.MioVisible = false;
                    }
                    else
                    {
                        UiModel.EsmVisible = false;
                    }

                    break;
                case SideMenuNodeModelMio:
                    if (!UiModel.MioVisible)
                    {
                        UiModel.EsmVisible = false;
                        UiModel.MioVisible = true;
                    }
                    else
                    {
                        UiModel.MioVisible = false;
                    }

                    break;
            }

            return true;
        }
        /// <summary>
        /// Page entries matter only while the ESM view is open; the item index is used directly as
        /// the page number.
        /// </summary>
        private bool SideMenuItemSelectedHandler(object itemModel, int sideMenuItemIndex)
        {
            if (UiModel.EsmVisible)
            {
                PageSelected(sideMenuItemIndex);
            }
            return true;
        }
        private void HideMenuItems()
        {
            foreach (var control in SideMenuNodeControls)
            {
                control.HideMenuItems();
            }
        }

        /// <summary>
        ///     Property for MIO data.
        /// </summary>
        public virtual EsmSupportDataContext EsmData
        {
            get => _esmData;
            private set => SetProperty(ref _esmData, value);
        }

        /// <summary>
        /// Raises the change notification only on a real change, because the one-second timer sets
        /// this flag on every tick.
        /// </summary>
        public bool IsSaveMioConfigEnabled
        {
            get => _isSaveMioConfigEnabled;
            set
            {
                if (_isSaveMioConfigEnabled != value)
                {
                    _isSaveMioConfigEnabled = value;
                    OnPropertyChanged("IsSaveMioConfigEnabled");
                }

            }
        }
        /// <summary>
        ///     Property for the UI model.
        /// </summary>
        public EsmUiData UiModel
        {
            get => _uiModel;
            private set => SetProperty(ref _uiModel, value);
        }

        /// <summary>
        /// True between LoadedConfigurationInterface subscribing to the close-tab event and CleanUp
        /// disposing the subscription.
        /// </summary>
        public bool CloseTabSubscribed => _closeTabSubscription != null;
        #endregion

        #region Methods

        private void PageSelected(int index)
        {
            ScrollToPage(index);
        }

        /// <summary>
        ///     Deletes a MIO mapping from data.
        /// </summary>
        /// <param name="ioToDelete">The <see cref="MappedIo" /> to remove.</param>
        private void DeleteMapping(MappedIo ioToDelete)
        {
            if (ioToDelete != null)
            {
                EsmData?.MioMappingDataNoEsm?.Remove(ioToDelete);
            }
        }

        /// <summary>
        ///     Deletes all MIO mappings from data.
        /// </summary>
        private void DeleteAllMapping(object sender)
        {
            // Removes from the front one entry at a time until the list is empty, then offers to
            // save the now-empty mapping.
            while (EsmData?.MioMappingDataNoEsm?.Count > 0)
            {
                EsmData?.MioMappingDataNoEsm.RemoveAt(0);
            }
            CheckAndSaveEsm(sender);
        }

        private void AddNewMappedIo(object sender)
        {
            EsmData?.MioMappingDataNoEsm?.Add(new MappedIo());
        }

        /// <summary>
        /// Selects the page only if its first switch index exists. With NumberOfIosPerPage switches
        /// per page, page p needs more than p * NumberOfIosPerPage entries; otherwise the selection
        /// is left unchanged.
        /// </summary>
        public void ScrollToPage(int page)
        {
            if (EsmData != null)
            {
                var count = EsmData?.EsmSwitchConfiguration?.Count;
                var index = page * EsmStandardData.NumberOfIosPerPage;
                if (count > index)
                {
                    EsmData.SelectedPage = page;
                }
            }
        }

        /// <inheritdoc />
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            // A new EsmData rederives the page mode, the ESM node visibility and the modification
            // baseline.
            if (args.PropertyName == "EsmData")
            {
                MioMetaChanged();
            }

            // A replaced UiModel needs the EsmMode handler attached to the new instance.
            if (args.PropertyName == "UiModel")
            {
                UiModel.PropertyChanged += UiModelPropertyChanged;
            }
        }
        /// <summary>
        /// Reacts only to real EsmMode changes. Moving to or from mode 0 asks for confirmation.
        /// When the user declines, the old mode is restored through the dispatcher, and that
        /// restore raises EsmMode again but matches _lastUiModelEsmMode, so it returns at the
        /// second check.
        /// </summary>
        private void UiModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "EsmMode")
            {
                return;
            }

            if (_lastUiModelEsmMode == UiModel.EsmMode)
            {
                return;
            }

            var canChangeEsmMode = true;

            if (_lastUiModelEsmMode == 0 || UiModel.EsmMode == 0)
            {
                _notificationDialogService.ShowNotificationDialog(
                    NotificationType.Confirmation,
                    AppResources.EsmMio_PageModeChangeConfirm,
                    NotificationDialogButton.YesNo,
                    decision =>
                    {
                        if (decision.Result != Prism.Services.Dialogs.ButtonResult.Yes)
                        {
                            Application.Current?.Dispatcher.InvokeAsync(() =>
                            {
                                UiModel.EsmMode = _lastUiModelEsmMode;
                            });
                            canChangeEsmMode = false;
                        }
                    });
            }

            if (canChangeEsmMode)
            {
                // Marks the change as user-driven so the multi-page configurator rotates the
                // assignments once before placing the markers.
                _hasPageModeChanged = true;
                EsmModeChanged();
                _lastUiModelEsmMode = UiModel.EsmMode;
            }
        }
        /// <summary>
        /// Detects the page mode from the loaded switches. A static marker at any index that is a
        /// multiple of 8 (0, 8, 16…) means left mode. Otherwise a static marker at any index i with
        /// (i + 1) % 4 == 0 (3, 7, 11…) means right mode. Otherwise no double function is used. It
        /// then records the mode and clones the mapping as the new baseline.
        /// </summary>
        private void MioMetaChanged()
        {
            var esmDataValue = EsmData;
            if (esmDataValue != null)
            {
                DecideIfEsmSubmenuWillBeVisible(esmDataValue);
            }

            // Left button mode
            // ReSharper disable once SuspiciousTypeConversion.Global
            if (EsmData.EsmSwitchConfiguration
                .Where((mappedIo, i) => i % 8 == 0)
                .FirstOrDefault(mappedIo => mappedIo.FunctionGuid == EsmStandardData.StaticFunctionGuid) != null)
            {
                UiModel.EsmMode = EsmStandardData.DoubleFunctionLeft;
                EsmModeChanged();
            }
            // ReSharper disable once SuspiciousTypeConversion.Global
            else if (EsmData.EsmSwitchConfiguration
               .Where((mappedIo, i) => (i + 1) % 4 == 0)
               .FirstOrDefault(mappedIo => mappedIo.FunctionGuid == EsmStandardData.StaticFunctionGuid) != null)
            {
                UiModel.EsmMode = EsmStandardData.DoubleFunctionRight;
                EsmModeChanged();
            }
            else
            {
                UiModel.EsmMode = EsmStandardData.DoubleFunctionNone;
                EsmModeChanged();
            }

            // Recording the derived mode makes the notification raised by the assignment above
            // count as no change if it reaches UiModelPropertyChanged.
            _lastUiModelEsmMode = UiModel.EsmMode;

            _mioConfigurationOriginal = new List<MappedIo>();
            if (esmDataValue != null)
            {
                foreach (var mappedIo in esmDataValue.MioMappingData)
                {
                    _mioConfigurationOriginal.Add(mappedIo.Clone());
                }
            }
        }

        /// <summary>
        /// The ESM node is collapsed when the context exists and no device matches one of the
        /// listed type GUIDs or has the all-levels setting true; otherwise it is visible. The
        /// setting is checked inside the per-device predicate, so an empty device list collapses
        /// the node even when the setting is on.
        /// </summary>
        private void DecideIfEsmSubmenuWillBeVisible(EsmSupportDataContext context)
        {
            var visibility = context!= null && !context.DeviceDataList.Any(device =>device.HwVersion.DeviceTypeGuid == 2147549219 ||
                                                                         device.HwVersion.DeviceTypeGuid == 2147549215 ||
                                                                         device.HwVersion.DeviceTypeGuid == 2148663327 ||
                                                                         device.HwVersion.DeviceTypeGuid == 2148663331 ||
                                                                         ApplicationStettingsProvider.ApplicationSettings.AllLevelsVisible)
                                   ? Visibility.Collapsed : Visibility.Visible;
            var esmNode = SideMenuNodeControls.FirstOrDefault();
            if (esmNode != null && (int)esmNode.NodeModel == SideMenuNodeModelEsm) //<Esm>
            {
                esmNode.Visibility = visibility;
            }
        }

        /// <summary>
        ///     Applies the needed changes when the EmsMode changes.
        /// </summary>
        private void EsmModeChanged()
        {
            // Clears every old static and throttle marker first, so markers from the previous mode
            // cannot remain in slots the new mode leaves free.
            foreach (var mappedIo in EsmData.EsmSwitchConfiguration)
            {
                if (mappedIo.FunctionReference != null)
                {
                    if (mappedIo.FunctionReference.Guid == EsmStandardData.StaticFunctionGuid
                        || mappedIo.FunctionReference.Guid == EsmStandardData.ThrottleFunctionGuid)
                    {
                        mappedIo.FunctionReference = null;
                    }
                }
            }

            switch (UiModel.EsmMode)
            {
                case EsmStandardData.DoubleFunctionNone:
                    {
                        ConfigureSinglePageMode();
                        break;
                    }
                case EsmStandardData.DoubleFunctionLeft:
                    {
                        ConfigureMultiPageLeftMode();
                        break;
                    }
                case EsmStandardData.DoubleFunctionRight:
                    {
                        ConfigureMultiPageRightMode();
                        break;
                    }
            }
        }


        /// <summary>
        /// Rotates the assignments one slot to the right, and the last one wraps to index 0: [A, B,
        /// C] becomes [C, A, B]. Iterating from the end keeps each value from being overwritten
        /// before it is copied.
        /// </summary>
        private void ShiftAllButtonAssignmentsToTheRight()
        {
            var cachedFunctionDefinition = EsmData.EsmSwitchConfiguration.Last().FunctionReference;

            for (var i = EsmData.EsmSwitchConfiguration.Count - 2; i > -1; i--)
            {
                var functionDefinition = EsmData.EsmSwitchConfiguration[i].FunctionReference;
                EsmData.EsmSwitchConfiguration[i + 1].FunctionReference = functionDefinition;
            }

            EsmData.EsmSwitchConfiguration[0].FunctionReference = cachedFunctionDefinition;
        }

        /// <summary>
        /// Rotates the assignments one slot to the left, and the first one wraps to the end: [A, B,
        /// C] becomes [B, C, A].
        /// </summary>
        private void ShiftAllButtonAssignmentsToTheLeft()
        {
            var cachedFunctionDefinition = EsmData.EsmSwitchConfiguration.First().FunctionReference;

            var lastIndex = EsmData.EsmSwitchConfiguration.Count - 1;

            for (var i = 1; i < EsmData.EsmSwitchConfiguration.Count; i++)
            {
                var functionDefinition = EsmData.EsmSwitchConfiguration[i].FunctionReference;
                EsmData.EsmSwitchConfiguration[i - 1].FunctionReference = functionDefinition;
            }

            EsmData.EsmSwitchConfiguration[lastIndex].FunctionReference = cachedFunctionDefinition;
        }

        /// <summary>
        /// Right mode puts the static marker in slot 3 and the throttle marker in slot 7 of each
        /// eight-switch page, so page 1 uses indexes 11 and 15. The count checks skip slots beyond
        /// the configuration. The page menu then shows MaxEsmPages entries.
        /// </summary>
        private void ConfigureMultiPageRightMode()
        {
            if (_hasPageModeChanged)
            {
                ShiftAllButtonAssignmentsToTheLeft();
                _hasPageModeChanged = false;
            }

            // The loop also reaches pages for which there are no slots, so short configurations
            // are protected only by the count checks inside it.
            for (var i = 0; i < MaxEsmPages; i++)
            {
                var indexMultiOn = 3 + 8 * i;
                var indexMultiOff = 7 + 8 * i;

                if (EsmData.EsmSwitchConfiguration.Count > indexMultiOn)
                {
                    EsmData.EsmSwitchConfiguration[indexMultiOn].FunctionReference =
                        new jalvetia.x1meta.FunctionDefinition
                        {
                            EsmEnabled = 1,
                            IsPartOfDoubleFunction = true,
                            Guid = EsmStandardData.StaticFunctionGuid
                        };
                }

                if (EsmData.EsmSwitchConfiguration.Count > indexMultiOff)
                {
                    EsmData.EsmSwitchConfiguration[indexMultiOff].FunctionReference = new jalvetia.x1meta.FunctionDefinition
                    {
                        EsmEnabled = 1,
                        IsPartOfDoubleFunction = true,
                        Guid = EsmStandardData.ThrottleFunctionGuid
                    };
                }
            }
            UpdateEsmMenuItems(MaxEsmPages);
        }
        /// <summary>
        /// Left mode uses slots 0 and 4 of each page, so page 1 uses indexes 8 and 12. After a
        /// user-driven change, the contents are rotated right first, so slot 0 receives the former
        /// last assignment before the static marker overwrites it.
        /// </summary>
        private void ConfigureMultiPageLeftMode()
        {
            if (_hasPageModeChanged)
            {
                ShiftAllButtonAssignmentsToTheRight();
                _hasPageModeChanged = false;
            }

            for (var i = 0; i < MaxEsmPages; i++)
            {
                var indexMultiOn = 0 + 8 * i;
                var indexMultiOff = 4 + 8 * i;

                if (EsmData.EsmSwitchConfiguration.Count > indexMultiOn)
                {
                    EsmData.EsmSwitchConfiguration[indexMultiOn].FunctionReference =
                        new jalvetia.x1meta.FunctionDefinition
                        {
                            EsmEnabled = 1,
                            IsPartOfDoubleFunction = true,
                            Guid = EsmStandardData.StaticFunctionGuid
                        };
                }

                if (EsmData.EsmSwitchConfiguration.Count > indexMultiOff)
                {
                    EsmData.EsmSwitchConfiguration[indexMultiOff].FunctionReference = new jalvetia.x1meta.FunctionDefinition
                    {
                        EsmEnabled = 1,
                        IsPartOfDoubleFunction = true,
                        Guid = EsmStandardData.ThrottleFunctionGuid
                    };
                }
            }
            UpdateEsmMenuItems(MaxEsmPages);
        }

        /// <summary>
        /// Single-page mode keeps only the first NumberOfIosPerPage switches, clears every switch
        /// after them, and shrinks the page menu to one entry. It does not reset
        /// _hasPageModeChanged; only the multi-page configurators clear it.
        /// </summary>
        private void ConfigureSinglePageMode()
        {
            for (var i = EsmStandardData.NumberOfIosPerPage; i < EsmData.EsmSwitchConfiguration.Count; i++)
            {
                EsmData.EsmSwitchConfiguration[i].FunctionReference = null;
            }
            UpdateEsmMenuItems(1);
        }
        /// <summary>
        /// Direct-save command that writes the given configuration at once. The returned task is
        /// not awaited, and neither the baseline nor the saved flag changes here.
        /// </summary>
        public void WriteMioParamHandler(Jalvetia.Econ.Core.Utilities.EventArgs<MappedIoConfig> eventArgs)
        {
            var tmp = WriteMioParamList;
            if (tmp != null && eventArgs != null)
            {
                tmp(eventArgs.Value, UiModel.IsConnected, UiModel.TargetTab);
            }
        }

        /// <summary>
        /// Deletes all assignments.
        /// </summary>
        private void DeleteEsm(object sender)
        {
            // Clears only user assignments. The static and throttle markers stay so the current
            // page mode survives, and the result is then offered for saving.
            if (EsmData != null && EsmData.EsmSwitchConfiguration != null)
            {
                foreach (var mappedIo in EsmData.EsmSwitchConfiguration)
                {
                    if (mappedIo?.FunctionReference != null &&
                        mappedIo.FunctionReference.Guid != EsmStandardData.StaticFunctionGuid &&
                        mappedIo.FunctionReference.Guid != EsmStandardData.ThrottleFunctionGuid)
                    {
                        mappedIo.FunctionReference = null;
                    }
                }
            }

            CheckAndSaveEsm(sender);
        }
        /// <summary>
        /// Asks only when the mapping differs from the baseline and no disconnect has been
        /// reported. The prompt wording depends on whether the system is connected. A Yes sends the
        /// mapping. Any other answer, including the initial Cancel if the callback has not set a
        /// result, stores a snapshot so TabClosedHandler does not ask again for the same state.
        /// </summary>
        private void CheckAndSaveEsm(object sender)
        {
            if (CheckIfModified() && !_disConnected)
            {
                var btnResult = Prism.Services.Dialogs.ButtonResult.Cancel;
                _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation,
                    UiModel.IsConnected ? AppResources.Txt_MioSendConfig : AppResources.Txt_MioSaveConfig,
                    NotificationDialogButton.YesNo, r => { btnResult = r.Result; });

                if (btnResult == Prism.Services.Dialogs.ButtonResult.Yes)
                {
                    SendMappingToDevice(this, null);
                }
                else
                {
                    _canceledSeatSnapshot = EsmData.MioMappingData.Clone();
                }
            }
        }
        /// <summary>
        ///     Checks if current configration is modified
        /// </summary>
        protected virtual bool CheckIfModified()
        {
            // Modified means the live mapping no longer matches the baseline cloned at load time
            // or after the last successful write.
            return !EsmData.MioMappingData.Compare(_mioConfigurationOriginal);
        }
        /// <summary>
        ///     Command handler for send to device button.
        /// </summary>
        private async void SendMappingToDevice(object sender, EventArgs eventArgs)
        {
            // Both editors stay disabled for the whole write and are re-enabled after it, whatever
            // the result.
            UiModel.MioConfiguratorIsEnabled = false;
            UiModel.EsmConfigViewIsEnabled = false;
            var model = new MappedIoConfig();
            // The mapping is cloned, so the cleanup below and the write do not alter the entries
            // bound to the view.
            foreach (var mp in EsmData.MioMappingData)
            {
                model.mappedIo.Add(mp.Clone());
            }
            var cleanUpData = new EsmSupportDataContext
            {
                TextContainer = jalvetia.x1menutree.v00.XpaDataContainerBase.Current().TextContainer,
                DeviceDataList = EsmData.DeviceDataList,
                MioSwitchData = EsmData.MioSwitchData,
                MioFunctionData = EsmData.MioFunctionData,
                MioCombinedFunctionData = EsmData.MioCombinedFunctionData,
                MioMappedIoConfig = model.mappedIo
            };
            // The new baseline is taken before sending and applied only if the write succeeds.
            var sentConfiguration = new List<MappedIo>();
            foreach (var mappedIo in cleanUpData.MioMappingData)
            {
                sentConfiguration.Add(mappedIo.Clone());
            }
            // Cleanup runs only in a double-function mode and after the baseline copy, so the
            // baseline keeps the uncleaned form that still matches EsmData.
            if (UiModel.EsmMode != EsmStandardData.DoubleFunctionNone)
                cleanUpData.CleanUp();
            if (WriteMioParamList != null)
            {
                await SendDataToSystem(model);
                if (_lastWriteSucceeded)
                {
                    _mioConfigurationOriginal = sentConfiguration;
                    _saved = true;
                }
            }

            UiModel.MioConfiguratorIsEnabled = true;
            UiModel.EsmConfigViewIsEnabled = true;
        }
        /// <summary>
        /// An empty configuration is written as one entry with all ids zero and inputType false
        /// instead of an empty list. The result is kept in _lastWriteSucceeded for the caller, and
        /// the status label changes only on success.
        /// </summary>
        private async Task SendDataToSystem(MappedIoConfig mappedIoList)
        {
            bool callResult;

            if (mappedIoList.mappedIo.Count == 0)
            {
                var cleanTable = new MappedIoConfig();
                cleanTable.mappedIo.Add(new MappedIo { inputId = 0, outputID = 0, deciveId = 0, inputType = false });
                callResult = await WriteMioParamList(cleanTable, UiModel.IsConnected, UiModel.TargetTab);
            }
            else
            {
                callResult = await WriteMioParamList(mappedIoList, UiModel.IsConnected, UiModel.TargetTab);
            }
            _lastWriteSucceeded = callResult;

            if (callResult)
            {
                UiModel.StateLabelContent = AppResources.EsmMio_InputMapping + " " + AppResources.Txt_Saved;
            }
        }


        public void DisconnectedChanged(DisconnectedEventArgs disconnectedEventArgs)
        {
            _disConnected = true;
        }

        /// <summary>
        ///     Initializes the "event accessing" part of the ViewModel, i.e. the UI.
        /// </summary>
        /// <param name="sender">The UI/<see cref="System.Windows.Window" /> instance.</param>
        private void LoadedConfigurationInterface(object sender)
        {
            // The first check runs 250 ms after loading, then once a second. A timer that already
            // exists is kept.
            if (_checkModifiedTimer == null)
            {
                _checkModifiedTimer = new Timer(CheckMioConfiguration, null, TimeSpan.FromMilliseconds(250),
                    TimeSpan.FromSeconds(1));
            }

            var disconnectedEvent = CurrentEventAggregator?.GetEvent<DisconnectedEvent>();
            if (disconnectedEvent != null)
            {
                _disconnectedSubscription = disconnectedEvent.Subscribe(DisconnectedChanged);
            }

            var closeTabEvent = CurrentEventAggregator?.GetEvent<CloseTabEvent>();
            if (closeTabEvent != null)
            {
                _closeTabSubscription = closeTabEvent.Subscribe(TabClosedHandler);
            }
        }

        /// <summary>
        /// Offers to save on tab close unless the user already declined this exact mapping state.
        /// </summary>
        private void TabClosedHandler()
        {
            if (_canceledSeatSnapshot == null || !_canceledSeatSnapshot.Compare(EsmData.MioMappingData))
            {
                CheckAndSaveEsm(null);
            }
        }
        /// <summary>
        ///     Cleans up the model.
        /// </summary>
        private void CleanUp(object sender)
        {
            if (_checkModifiedTimer != null)
            {
                _checkModifiedTimer.Dispose();
                _checkModifiedTimer = null;
            }

            _disconnectedSubscription?.Dispose();
            _disconnectedSubscription = null;
            _closeTabSubscription?.Dispose();
            _closeTabSubscription = null;
        }

        /// <summary>
        /// Runs on a timer thread, so the comparison and the state update are handed to the UI
        /// thread.
        /// </summary>
        private void CheckMioConfiguration(object state)
        {
            if (EsmData != null)
            {
                ExecuteOnGuiThread(UpdateEsmMioUiState);
            }
        }

        /// <summary>
        /// Virtual so a derived class can replace how the check is marshalled. Without a running
        /// application or dispatcher, nothing is invoked.
        /// </summary>
        protected virtual void ExecuteOnGuiThread(Action<bool> callback)
        {
            // The comparison and the UI update are both marshalled to the dispatcher,
            // synchronously.
            Application.Current?.Dispatcher?.Invoke(() =>
            {
                bool isIdentical = !CheckIfModified();
                callback?.Invoke(isIdentical);
            });
        }
        /// <summary>
        /// When modified, shows "Modified" and enables both save flags. When unchanged, disables
        /// them and shows "Saved" only after a successful write in this instance; otherwise the
        /// label is empty.
        /// </summary>
        public void UpdateEsmMioUiState(bool isIdentical)
        {
            if (!isIdentical)
            {
                UiModel.StateLabelContent = AppResources.EsmMio_InputMapping + " " + AppResources.Txt_Modified;
                IsSaveMioConfigEnabled = true;
                _esmData.IsSaveEsmConfigEnabled = true;
            }
            else
            {
                IsSaveMioConfigEnabled = false;
                _esmData.IsSaveEsmConfigEnabled = false;
                UiModel.StateLabelContent = _saved ? AppResources.EsmMio_InputMapping + " " + AppResources.Txt_Saved : String.Empty;
                IsSaveMioConfigEnabled = false;
                _esmData.IsSaveEsmConfigEnabled = false;
            }
        }
        /// <summary>
        ///     Cleans up the model.
        /// </summary>
        public MappedIoConfig CleanUpModel()
        {
            // Builds a cloned, cleaned configuration the same way SendMappingToDevice does,
            // without changing EsmData or the baseline. Cleanup again applies only in a
            // double-function mode.
            var model = new MappedIoConfig();
            foreach (var mp in EsmData.MioMappingData)
            {
                model.mappedIo.Add(mp.Clone());
            }

            var cleanUp = new EsmSupportDataContext
            {
                TextContainer = jalvetia.x1menutree.v00.XpaDataContainerBase.Current().TextContainer,
                DeviceDataList = EsmData.DeviceDataList,
                MioSwitchData = EsmData.MioSwitchData,
                MioFunctionData = EsmData.MioFunctionData,
                MioCombinedFunctionData = EsmData.MioCombinedFunctionData,
                MioMappedIoConfig = model.mappedIo,
            };

            if (UiModel.EsmMode != EsmStandardData.DoubleFunctionNone)
                cleanUp.CleanUp();

            return model;
        }
        #endregion
    }
}
