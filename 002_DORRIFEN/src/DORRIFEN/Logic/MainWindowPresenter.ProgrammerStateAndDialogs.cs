/*
 * Runs the programmer-facing side of the main window: it reacts to programmer connection states,
 * checks the tool version against loaded device data, and builds and caches the parameter menu
 * screen. It also opens the file, settings, login and update dialogs, and switches the detail area
 * between the photo album, battery statistics and infrared screens. Factory defaults are read from
 * the programmer, registered as an XPA container and shown as a fixed first tab. XPA files are
 * loaded and validated against CRC, language texts, consistency and version. Shared state such as
 * the active container name, the component container cache and the menu presenter links these
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;
using jalvetia.monitortree;
using jalvetia.x1menutree.v00;
using jalvetia.systemfunctions;
using jalvetia_ex1_bbc_battery_statistic;
using belviVel;
using DORRIFEN.Controls;
using DORRIFEN.Controls.DataModel;
using DORRIFEN.Dialogs;
using DORRIFEN.Dialogs.Input;
using DORRIFEN.Logic.CloudService;
using Core.Logic.ProgrammerAccess;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using Microsoft.Win32;
using MessageHandler;
using MessageHandler.Interface;

using Jalvetia.Econ.Core.Logic.CloudClient;
using Keyboard = System.Windows.Input.Keyboard;

namespace DORRIFEN.Logic
{
	public partial class MainWindowPresenter : IDisposable, IReceiveMessage
	{
		#region Private methods

		/// <summary>
		/// Checks the tool's version against the minimum recorded on the logical master of a device
		/// list. Fewer than two devices fails. A missing master, a missing minimum, or the minimums
		/// 0.0 and 257.257 pass with a warning. Otherwise majors are compared first, and minors
		/// only when the majors are equal. For example, a minimum of 3.5 fails against tool 3.4 and
		/// passes against 3.5 or 4.0.
		/// </summary>
		private bool ProgrammerVersionIsValid(List<X1TopoDevice> devices)
		{
			if (devices.Count < 2)
			{
				EconLogger.Log.Error("Device list has fewer than two parameters!");
				return false;
			}

			// The master may be null; the null-conditional test below sends that case to the
			// warning branch.
			X1TopoDevice logicalmaster = devices.GetLogicalMaster();

			if (logicalmaster?.MainApplicationToolSupportMinVersion != null)
			{
				if ((logicalmaster.MainApplicationToolSupportMinVersion.DorriFen_Major == 0 && logicalmaster.MainApplicationToolSupportMinVersion.DorriFen_Minor == 0) ||
					(logicalmaster.MainApplicationToolSupportMinVersion.DorriFen_Major == 257 && logicalmaster.MainApplicationToolSupportMinVersion.DorriFen_Minor == 257))
				{
					// do not check, main application software version is invalid, this is fallback for "old" graph versions
					EconEnvironment.EconMessage(MessageType.Warning, AppResources.Msg_Missing_minimum);
					return true;
				}

				// check for valid main application software version
				if (logicalmaster.MainApplicationToolSupportMinVersion.DorriFen_Major > EconEnvironment.GetProgrammerMajorVersion ||
					(logicalmaster.MainApplicationToolSupportMinVersion.DorriFen_Major == EconEnvironment.GetProgrammerMajorVersion &&
					 logicalmaster.MainApplicationToolSupportMinVersion.DorriFen_Minor > EconEnvironment.GetProgrammerMinorVersion))
				{
					// No. Application software is outdated
					ShowProgrammerVersionError(AppResources.Invalid_ProgrammerVersion, logicalmaster.MainApplicationToolSupportMinVersion.DorriFen_Major,
						logicalmaster.MainApplicationToolSupportMinVersion.DorriFen_Minor,
						EconEnvironment.GetProgrammerMajorVersion, EconEnvironment.GetProgrammerMinorVersion);
					// LoadAndCheckXpaFile returns this value as its own result, so an outdated
					// tool makes the whole file load fail.
					return false;
				}
			}
			else
			{
				EconEnvironment.EconMessage(MessageType.Warning, AppResources.Msg_Missing_minimum);
				return true;
			}

			return true;
		}

		/// <summary>
		/// Runs the check against the current topology devices, each cast to X1TopoDevice.
		/// </summary>
		private bool ProgrammerVersionIsValid()
		{
			return ProgrammerVersionIsValid(_netTopoDevs?.Select(netDevice => (X1TopoDevice) netDevice).ToList());
		}

		/// <summary>
		/// The message needs two placeholders, the required version first and then the running one,
		/// each formatted as major.minor, for example "3.5" and "3.4".
		/// </summary>
		public void ShowProgrammerVersionError(string message, int majorVersion, int minorVersion,
			int actualMajorVersion, int actualMinorVersion)
		{
			EconEnvironment.EconMessage(MessageType.Error,
				string.Format(message, majorVersion + "." + minorVersion, actualMajorVersion + "." + actualMinorVersion));
		}

		/// <summary>
		/// The disconnect is queued on the UI dispatcher at ApplicationIdle priority, so it runs
		/// after pending UI work. The Bluetooth marker is cleared at once, before that queued
		/// disconnect has run.
		/// </summary>
		private void CloseConnection(string amessage)
		{ 
			// Main window
			_mainWindowDialog?.ApplicationDispatcher?.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
			{
				DoDisconnect(true);
			}));

			_bluetoothIsHere = null;
		}

		/// <summary>
		/// If neither the cable nor the Bluetooth connection is marked, it disconnects and stops.
		/// Otherwise it updates the OK flag, the node states and the indicator data. On a resetting
		/// state it also disconnects, but only while _canConnected is set.
		/// </summary>
		private void ShowProgrammerState(StateInfo stateInfo)
		{
			if (_connected == false && _bthConnected == false)
			{
				DoDisconnect(true);
				return;
			}

			// Only E_CONNECTED counts as OK; every other state, including errors and timeouts,
			// clears the flag.
			_programmerstateOK = stateInfo.TriggeredState == State.E_CONNECTED;
			
			foreach (var netDevice in _netTopoDevs)
			{
				// Every node gets the same state: Operational on a connection error, otherwise
				// PreOperational.
				netDevice.NodeState = stateInfo.TriggeredState == State.E_CONNECTED_ERROR ? NodeState.Operational : NodeState.PreOperational;
			}

			//Provide data for Indicator
			GetDataContext.ApplicationFunctionParams.ProgrammerStateInfo = stateInfo;
			// The state info and its colour are set together, so the indicator always shows a
			// matching pair.
			GetDataContext.ApplicationFunctionParams.ProgrammerAccessStateColor = SetProgrammerAccessStateColor(stateInfo);
			
			if (stateInfo.TriggeredState == State.E_CONNECTED_RESETING)
			{
				if (_canConnected)
					DoDisconnect(true);
			}
		}

		/// <summary>
		/// Shows the parameter menu for the active XPA container, building it once and reusing it
		/// afterwards. Top buttons and search are reset on every call. The menu itself appears only
		/// when a menu tree and a model root exist and metadata for the current access level is
		/// returned.
		/// </summary>
		private void MenuItemsCreate()
		{
			// Stored access levels numerically 11 or above are lowered to OEM before that level is
			// used to fetch metadata.
			if ((int)ApplicationStettingsProvider.ApplicationSettings.AccessLevel >= 11)
				ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.OEM;

			_lastMenuScreen = MainWindowCommandTyps.Parameter;
			
			DisableAllTopButtons();
			GetDataContext.ApplicationFunctionParams.ParameterActivated = true;
			GetDataContext.ApplicationFunctionParams.MinMenuPanelWidth = 350;
			SearchTrigger.Reset();
			GetDataContext.SearchDataContext.IsEnabled = true;

			if (_menuTreeData == null || _modelRoot == null)
				return;
			
			//with AccessLvel
			List<MenuModelNode> menutreenodes = GetMetaData(ApplicationStettingsProvider.ApplicationSettings.AccessLevel);
			
			if (menutreenodes != null)
			{
				// This is a cache lookup: there is one ParameterOverviewControl container per
				// active container name, so a second call for the same file reuses its control and
				// presenter.
				ComponentContainer container = _componentContainerList.Find(item =>
					item.Control is ParameterOverviewControl && item.Identifier == XpaDataContainerBase.ActiveContainerName);
				if (container == null)
				{
					// The active item's model root feeds the new presenter.
					XpaContainerItem activeXpaContainerItem = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
					_menuItemPresenter = new MenuItemPresenter(_mainWindowDialog.MenuIconViewerHolder, _programmerStateMachineHandler, 
						activeXpaContainerItem.Modelroot, _isOnlineSystem, _remoteConnected, IsReadAccessOnly());
					
					// Handlers are attached only when a presenter is created, so a reused
					// presenter keeps a single subscription.
					_menuItemPresenter.OnChanged +=ParameterHasChanged;
					_menuItemPresenter.FunctionIsActivated += FunctionActivated;
					
					container = new ComponentContainer
					{
						Control = _menuItemPresenter.GenerateMenuStructure(menutreenodes, _systemFunctionData),
						Identifier = XpaDataContainerBase.ActiveContainerName,
						Presenter = _menuItemPresenter,
					};
					
					_componentContainerList.Add(container);
				}
				else
				{
					// Restoring the field makes later calls such as RedefineParameterSettings act
					// on the menu that is being shown.
					_menuItemPresenter = (MenuItemPresenter) container.Presenter;
				}
				
				_mainWindowDialog.DisplayInDetailScreen(container.Control);
			}
		}

		private void FunctionActivated(object sender, bool isRunning)
		{
			GetDataContext.ApplicationFunctionParams.FunctionIsRunning = isRunning;
		}

		/// <summary>
		/// The changed flag arrives as the sender, boxed as a bool, rather than in the event data.
		/// The sender must therefore be a bool.
		/// </summary>
		private void ParameterHasChanged(object sender, EventArgs e)
		{
			XpaContainerItem activeXpaModelRoot = _xpaDataContainer.Search(XpaDataContainerBase.ActiveContainerName);
			if (activeXpaModelRoot != null)
				activeXpaModelRoot.HasChanged = (bool) sender;
		}
		
		/// <summary>
		/// Both file dialogs set Aborted when ShowDialog returns false or null. FileName holds
		/// whatever the dialog contains, so callers must check Aborted first.
		/// </summary>
		private FileData GetFileName()
		{
			var dlg = new OpenFileDialog {Title = AppResources.Xpa_Load, DefaultExt = ".xpa", Filter = AppResources.Xpa_FileFilter};

			bool? result = dlg.ShowDialog();

			return new FileData
			{
				Aborted = result == null || result == false,
				FileName = dlg.FileName
			};
		}
		
		/// <summary>
		/// The given name pre-fills the save dialog.
		/// </summary>
		private FileData SetFileName(string aFilename)
		{
			var dlg = new SaveFileDialog {Title = AppResources.Xpa_Export, FileName = aFilename};
			dlg.DefaultExt = ".xpa";
			dlg.Filter = AppResources.Xpa_FileFilter;

			bool? result = dlg.ShowDialog();
			
			return new FileData
			{
				Aborted = result == null || result == false,
				FileName = dlg.FileName
			};
		}

		#region Setting Dialogs

		/// <summary>
		/// The main window owns this dialog only when it is a Window; otherwise the cast yields
		/// null and the dialog has no owner.
		/// </summary>
		private void DoClockSetting()
		{
			var dlg = new SystemClockSettingDialog();
			dlg.Owner = _mainWindowDialog as Window;
			dlg.ShowDialog();
		}

		private void DoXpaLanguages()
		{
			XpaLanguageSettingsDialog dialog = new XpaLanguageSettingsDialog(GetDataContext.ApplicationFunctionParams.LanguageItems);
			dialog.Owner = _mainWindowDialog as Window;
			dialog.ShowDialog();
		}
		#endregion

		#region Login Dialog

		/// <summary>
		/// Applies the outcome of cloud authentication. A result of 1 signs in: it copies the
		/// user's level to both the current and the maximum access level, rebuilds the screens and
		/// shows the user details. A result of 0 signs out: it sets both levels to Invalid and
		/// rebuilds the parameter menu. Any other result leaves login state and levels unchanged.
		/// On startup, the web update check follows in every case.
		/// </summary>
		private async void DisplayLoginDialog(bool onStartup)
		{
			bool developer = false;

			int result;
			if (developer)
			{
				result = _cloudProvider.CheckAuthenticationDeveloper();
			}
			else
			{
				result = await _cloudProvider.CheckAuthentication();
			}

			if (result == 1)
			{
				GetDataContext.ApplicationFunctionParams.LoggedToCloudService = true;
				ApplicationStettingsProvider.ApplicationSettings.AccessLevel = (EAccessLevel)_cloudProvider.GetAuthenticatedUserAccessLevel();
				ApplicationStettingsProvider.ApplicationSettings.MaxAccessLevel = (EAccessLevel)_cloudProvider.GetAuthenticatedUserAccessLevel();

				// Clearing the cache makes MenuItemsCreate and the other screens rebuild at the
				// new access level instead of reusing controls built for the old one.
				_componentContainerList.Clear();
				DisplaySelectedControl();
				EnableApplicationFunctions();

				if (!developer)
				{
					UserAccessLevelResponse credentials = CloudServiceProvider.GetAuthenticatedUserCredentials();
					var detailsDialog = new UserDetailsDialog {DataContext = credentials, Owner = _mainWindowDialog.CurrentWindow};
					detailsDialog.ShowDialog();
				}
			}
			else if (result == 0)
			{
				GetDataContext.ApplicationFunctionParams.LoggedToCloudService = false;
				ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.Invalid;
				ApplicationStettingsProvider.ApplicationSettings.MaxAccessLevel = EAccessLevel.Invalid;
				MenuItemsCreate();
				EnableApplicationFunctions();
			}

			if (onStartup)
			{
				CheckWebUpdate();
			}
		}
		
		#endregion
		
		/// <summary>
		/// Maps programmer states to indicator brushes; states not listed share DarkGray with
		/// E_CONNECTED_ERROR.
		/// </summary>
		private SolidColorBrush SetProgrammerAccessStateColor(StateInfo aStateInfo)
		{
			switch (aStateInfo.TriggeredState)
			{
				case State.E_CONNECTED_TIMEOUT:
					return Brushes.Chocolate;
				
				case State.E_LOST_CONNECTION:
					return Brushes.Crimson;
				
				case State.E_CONNECTED_ERROR:
					return Brushes.DarkGray;
				
				case State.E_BASE_CLIPPER_ERROR:
					return Brushes.Green;
				
				case State.E_CONNECTED:
					return Brushes.Gold;
				
				case State.E_DISCONNECTED_TIMEOUT:
					return Brushes.LightCoral;
				
				default:
					return Brushes.DarkGray;
			}
		}

		/// <summary>
		/// Opens each argument after the program path whose upper-cased text contains ".XPA", in
		/// order, awaiting each open before the next. The match is case-insensitive and may occur
		/// anywhere in the text, so "a.xpa.bak" also matches.
		/// </summary>
		private async void CheckApplicationParameter()
		{
			// Check, if an application parameter file was provided during launch.
			string[] cmdl = Environment.GetCommandLineArgs();
			if (cmdl.Length > 1)
			{
				for (int i = 1; i < cmdl.Length; ++i)
				{
					if (cmdl[i].ToUpper().Contains(".XPA"))
						await OpenXpaFile(cmdl[i]);
				}
			}
		}

		/// <summary>
		/// Probes internet access with a blocking HTTP GET to a fixed public site, on the calling
		/// thread. Any exception is logged and gives false; a response body that is read gives
		/// true.
		/// </summary>
		private bool CheckWebIsAvailable()
		{
			WebRequest webRequest = WebRequest.Create("http://www.google.com");
			try
			{
				var response = (HttpWebResponse) webRequest.GetResponse();
				using (var strm = new StreamReader(response.GetResponseStream()))
				{
					string line = strm.ReadToEnd();
					return (line != null);
				}
			}
			catch (Exception e)
			{
				EconLogger.Log.Error(e, "No online web access available");
			}

			return false;
		}

		/// <summary>
		/// When the main window is active it owns the update dialog; otherwise the dialog gets its
		/// own taskbar entry so it can still be found. If the dialog asks for it, the main window
		/// is terminated.
		/// </summary>
		private void DisplayWebUpdater()
		{
			if (_mainWindowDialog?.CurrentWindow == null)
			{
				return;
			}

			WebUpdateDialog dialog = new WebUpdateDialog {};

			if (_mainWindowDialog.CurrentWindow.IsActive)
			{
				dialog.Owner = _mainWindowDialog.CurrentWindow;
			}

			dialog.ShowInTaskbar = !_mainWindowDialog.CurrentWindow.IsActive;

			dialog.ShowDialog();
			if (dialog.DoTerminateApplication)
			{
				_mainWindowDialog.Terminate();
			}
		}

		/// <summary>
		/// Does nothing while the photo album screen is already active. Its transfer events lock
		/// the general functions and the main menu for the length of a transfer, and progress goes
		/// to the shared ProgressState.
		/// </summary>
		private void DisplayPhotoAlbumManager()
		{
			if (GetDataContext.ApplicationFunctionParams.PhotoAlbumManagerActivated)
				return;
			
			Clear();
			DisableAllTopButtons();
			
			GetDataContext.ApplicationFunctionParams.PhotoAlbumManagerActivated = true;
			var control = new PhotoAlbumManagerControl(_programmerStateMachineHandler, _photoAlbumPath);
			control.OnTransferProgress += OnTransferProgress;
			control.OnStartImageTransfer += OnStartTransfer;
			control.OnStopImageTransfer += OnStopTransfer;
			control.OnProgressInfo += DisplayProgressInfo;
			
			_mainWindowDialog.DisplayInDetailScreen(control);
		}

		private void DisplayProgressInfo(string aProgressinfo)
		{
			GetDataContext.ApplicationFunctionParams.ProcessLoadInfo = aProgressinfo;
		}
		
		/// <summary>
		/// This start handler and the stop handler below toggle the same two flags. A start without
		/// a matching stop leaves the menu disabled.
		/// </summary>
		private void OnStartTransfer(object sender, EventArgs e)
		{
			GetDataContext.ApplicationFunctionParams.GeneralFunctionsAvailable = false;
			GetDataContext.ApplicationFunctionParams.MainMenuEnabled = false;
		}

		private void OnStopTransfer(object sender, EventArgs e)
		{
			GetDataContext.ApplicationFunctionParams.GeneralFunctionsAvailable = true;
			GetDataContext.ApplicationFunctionParams.MainMenuEnabled = true;
		}

		/// <summary>
		/// Progress may arrive off the UI thread, so the value is posted to the dispatcher
		/// asynchronously and not waited for.
		/// </summary>
		private void OnTransferProgress(int aProgress)
		{
			_mainWindowDialog.ApplicationDispatcher.InvokeAsync(()=> 
				GetDataContext.ApplicationFunctionParams.ProgressState = aProgress);
		}

		/// <summary>
		/// Unlike the photo album and infrared screens, there is no already-active check here, so
		/// each call builds a new control.
		/// </summary>
		private void DisplayBatteryStatistics()
		{
			Clear();
			DisableAllTopButtons();
			
			GetDataContext.ApplicationFunctionParams.BatteryStatisticsActivated = true;
			var control = new BatteryStastisticsControl(_programmerStateMachineHandler, _batteryStatistics, _isOnlineSystem);
			_mainWindowDialog.DisplayInDetailScreen(control);
		}
		
		private void DisplayInfrared()
		{
			if (GetDataContext.ApplicationFunctionParams.InfraredActivated)
				return;
			
			Clear();
			DisableAllTopButtons();
			
			GetDataContext.ApplicationFunctionParams.InfraredActivated = true;
			
			var control = new InfraredConfiguratorControl(_programmerStateMachineHandler, _isOnlineSystem);
			control.OnTransferProgress += OnTransferProgress;
			control.OnStartTransfer += OnStartTransfer;
			control.OnStopTransfer += OnStopTransfer;
			
			_mainWindowDialog.DisplayInDetailScreen(control);
		}
		
		/// <summary>
		/// Reads the factory defaults from the programmer file at _defaultParamFilePath and
		/// registers them under FACTORYDEFAULTFILE. It then binds them, rebuilds the menu and adds
		/// a non-closable tab in first position. If the raw data fails to load, it shows the error
		/// and returns before anything is registered, and _factoryDefaultsAvailable keeps its
		/// value.
		/// </summary>
		private async void ReturnToFactoryDefault()
		{
			byte[] data = await ReadFileAsync();
			ParameterHandler parameterHandler = new ParameterHandler(String.Empty);

			try
			{
				parameterHandler.LoadXpaFromRawData(data);
			}
			catch (Exception ex)
			{
				EconEnvironment.EconMessage(MessageType.Error, ex.Message);
				return;
			}

			// The error handler is subscribed only after the raw data has loaded.
			parameterHandler.OnParameterHandlerError += XpaError;

			XpaContainerItem factoryDefaultsXpaContainerItem = XpaDataContainer.CreateDataContainerItem(parameterHandler, EconEnvironment.GetVersionsInfo);
			factoryDefaultsXpaContainerItem.Identifier = EconEnvironment.FACTORYDEFAULTFILE;
			_xpaDataContainer.Add(factoryDefaultsXpaContainerItem);
			XpaDataBinding(factoryDefaultsXpaContainerItem, EconEnvironment.FACTORYDEFAULTFILE);
			
			MenuItemsCreate();
			AddXpaTabSheet(EconEnvironment.FACTORYDEFAULTFILE, false, true);
			
			GetDataContext.ApplicationFunctionParams.ProgressState = 0;
			_factoryDefaultsAvailable = true;
		}
		
		/// <summary>
		/// Requires a connection and an online-system container, then asks the user for
		/// confirmation. It passes the EndUserProtected menu tree, the current model root, the
		/// online model root and the topology devices to ParameterCloneHandler to write the
		/// parameters. After writing, it disconnects.
		/// </summary>
		private void CloneFactoryDefaults()
		{
			if (_connected)
			{
				List<MenuModelNode> menutreenodes = GetMetaData(EAccessLevel.EndUserProtected);
				XpaContainerItem onlineSystemModelRoot = _xpaDataContainer.Search(EconEnvironment.ONLINESYSTEMFILE);

				if (onlineSystemModelRoot == null)
					return;
				
				ParameterCloneHandler handler = new ParameterCloneHandler(_programmerStateMachineHandler.ProgrammersStateMachine, _modelRoot, onlineSystemModelRoot.Modelroot, _netTopoDevs);
				handler.WriteSeatParam += WriteClonedSeatParam;
				handler.WriteMioConfiguration += WriteMioConfig;

				bool disconnect = true;
				
				// Declining returns before anything is written; the handler already created and
				// subscribed is simply dropped.
				if (MessageBox.Show(AppResources.Msg_StartWriteDefautSettings_Confirmation,
					    AppResources.Txt_Confirmation, MessageBoxButton.YesNo,
					    MessageBoxImage.Question) == MessageBoxResult.No)
				{
					return;
				}
				
				handler.DoWriteParameter(menutreenodes, true, _mainWindowDialog as Window);
				
				if (disconnect)
				{
					DoDisconnect(false);
				}
			}
			else
			{
				//fire Message => DeviceNotConnected
				EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_SystemNotConnectd);
			}
		}

		/// <summary>
		/// Reads through the shared GobexHandler instance, reports progress through
		/// DisplayProgress, and resets the progress bar to 0 once the read is complete.
		/// </summary>
		private async Task<byte[]> ReadFileAsync()
		{
			byte[] data = await GobexHandler.GetInstance().ReadFileAsync(_defaultParamFilePath, DisplayProgress, false);
			GetDataContext.ApplicationFunctionParams.ProgressState = 0;
			return data;
		}

		/// <summary>
		/// Invoke is synchronous, so the reading side waits until the UI thread has applied the
		/// value at ApplicationIdle priority.
		/// </summary>
		private void DisplayProgress(object sender, int e)
		{
			_mainWindowDialog.ApplicationDispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
				GetDataContext.ApplicationFunctionParams.ProgressState = e));
		}

		/// <summary>
		/// Makes the file the active container and registers its tab; the closable flag is stored
		/// inverted as WithoutCloseButton. The bound list is replaced with a fresh copy each time,
		/// and the selected index is looked up again by file name.
		/// </summary>
		private void AddXpaTabSheet(string aFileName, bool aCloseAble, bool aRootPosition)
		{
			XpaDataContainerBase.ActiveContainerName = aFileName;

			XpaTabItem loadedxpaFiles = new XpaTabItem
			{
				FileName = aFileName,
				WithoutCloseButton = !aCloseAble
			};

			if (aRootPosition)
			{
				_xpaInfoProvider.AddXpaItemAtFirstPosition(loadedxpaFiles); 
			}
			else
			{
				_xpaInfoProvider.AddXpaItem(loadedxpaFiles);
			}
			
			GetDataContext.ApplicationFunctionParams.LoadedXPAFiles = new ObservableCollection<XpaTabItem>(_xpaInfoProvider.GetXpaTabs);
			GetDataContext.ApplicationFunctionParams.SelectedXPAFileIndex = _xpaInfoProvider.GetActiveXpaFileIndex(aFileName);
		}

		private void RedefineParameterSettings(MenuItemPresenter.ParamChangeDirection aChangeDirection)
		{
			_menuItemPresenter.RedefineParameterSettings(aChangeDirection);
		}

		/// <summary>
		/// Names are compared by exact string equality, so paths that differ only in letter case
		/// count as different files.
		/// </summary>
		private bool RecentFileAlreadyLoaded(string aFileName)
		{
			return GetDataContext.ApplicationFunctionParams.LoadedXPAFiles.Any(loadedXpaFile =>loadedXpaFile.FileName == aFileName);
		}

		/// <summary>
		/// Keeps, in their original order, all entries whose name differs from aFileName; for
		/// example, removing a from [a, b, a, c] gives [b, c]. The bound collection is cleared and
		/// refilled in place rather than replaced, and the remaining names are written back through
		/// _xpaInfoProvider.
		/// </summary>
		private void RemoveRecentFile(string aFileName)
		{
			ObservableCollection<RecentFileData> tempRecentFiles = new ObservableCollection<RecentFileData>();
			
			foreach (RecentFileData recentFileData in GetDataContext.RecentFiles)
			{
				if (recentFileData.FileName != aFileName)
				{
					tempRecentFiles.Add(recentFileData);
				}
			}
			
			GetDataContext.RecentFiles.Clear();

			List<string> recentFileNames = new List<string>();
			
			foreach (RecentFileData fileData in tempRecentFiles)
			{
				GetDataContext.RecentFiles.Add(fileData);
				recentFileNames.Add(fileData.FileName);
			}
			
			_xpaInfoProvider.RewriteRecentFileData(recentFileNames);
		}
		
		/// <summary>
		/// Creates the collection on first use. There is no duplicate check, so adding the same
		/// name twice lists it twice.
		/// </summary>
		private void ToRecentFileData(string aRecentFileItem)
		{
			if (GetDataContext.RecentFiles == null)
				GetDataContext.RecentFiles = new ObservableCollection<RecentFileData>();

			GetDataContext.RecentFiles.Add(new RecentFileData
			{
				FileName = aRecentFileItem,
			});
		}

		#endregion

		#region traking parameters
		
		/// <summary>
		/// Disposes and replaces every parsed metadata holder with an empty one and drops both
		/// presenters, so the next load starts from a clean state. Null entries are skipped, and
		/// battery statistics are replaced without being disposed.
		/// </summary>
		private void ClearMetaData()
		{
			_dataLoaded = false;

			if (_mioConfig != null)
			{
				foreach (MappedIo mappedIo in _mioConfig.mappedIo)
				{
					mappedIo?.Dispose();
				}
			}

			_mioConfig = new MappedIoConfig();

			_monitorRoot?.Dispose();
			_monitorRoot = new MonitorRoot();
			
			_modelRoot?.Dispose();
			_modelRoot = new ModelRoot();

			if (_menuTreeData != null)
			{
				foreach (var data in _menuTreeData.Values)
				{
					if (data != null)
					{
						foreach (X1MenuNode node in data)
						{
							node?.Dispose();
						}
					}
				}
			}

			_menuTreeData = new Dictionary<uint, List<X1MenuNode>>();

			if (_monitorTreeData != null)
			{
				foreach (var data in _monitorTreeData.Values)
				{
					if (data != null)
					{
						foreach (MonitorNode node in data)
						{
							node?.Dispose();
						}
					}
				}
			}

			_monitorTreeData = new Dictionary<uint, List<MonitorNode>>();

			if (_systemFunctionData != null)
			{
				foreach (SystemFunction systemFunction in _systemFunctionData.SystemFunctions)
				{
					systemFunction?.Dispose();
				}
				
				// The list is emptied after disposal so it holds no disposed items.
				_systemFunctionData?.SystemFunctions?.Clear();
			}

			_systemFunctionData = new SystemFunctionData();

			_batteryStatistics = new BatteryStatisticData();
			
			_menuItemPresenter?.Dispose();
			_menuItemPresenter = null;
			
			_monitorItemPresenter?.Dispose();
			_monitorItemPresenter = null;
		}

		/// <summary>
		/// Loads an XPA file into the given handler and returns false on a load failure, a CRC
		/// failure (logged only, with no user message) or an exception. After loading it warns
		/// about missing languages, attaches the text container and reports consistency deviations.
		/// Its final result comes from the version check against the handler's device list.
		/// </summary>
		private bool LoadAndCheckXpaFile(string fileName, ParameterHandler parameterHandler)
		{
			try
			{
				if (!parameterHandler.LoadXpaFile(fileName, out bool crcOk))
				{
					EconEnvironment.EconMessage(MessageType.Error, AppResources.Msg_ErrorWhileLoadXpaFile + ":" + XpaDataContainerBase.ActiveContainerName);
					return false; // The file could not be loaded.
				}
				
				if (!crcOk)
				{
					EconLogger.Log.Warn("Unable to load XPA File '" + fileName + "' due CRC Error(s)!");
					return false;
				}
			}
			catch (Exception e)
			{
				EconLogger.Log.Error(e);
				EconEnvironment.EconMessage(MessageType.Error, e.Message);
				return false;
			}

			foreach (ELanguage extraLanguage in FilePreloadContentProvider.AdditionalLanguages)
			{
				// Each extra language with an empty text stream gets its own message box, with the
				// EE_LANGUAGE_ prefix removed from its name. Loading still continues.
				if (FilePreloadContentProvider.AdditionalTextStreams[extraLanguage].Length == 0)
				{
					String extraLanguageAsString = extraLanguage.ToString().Replace("EE_LANGUAGE_", "");
					MessageBox.Show(_mainWindowDialog.CurrentWindow, AppResources.Txt_missingLanguage + " " + extraLanguageAsString);
				}
			}
			
			SystemLanguageStorage textContainer = new SystemLanguageStorage(parameterHandler.GetDefaultTextData,
				parameterHandler.GetActiveTextData, parameterHandler.GetDefaultHelpData, parameterHandler.GetActiveHelpData,
				ProtoApplicationContext.CurrentLanguage);

			parameterHandler.GetMetaData.SetTextContainer(textContainer);

			EconLogger.Log.Trace("XPA File '" + fileName + "' loaded");

			GetMetaData(EAccessLevel.OEMProtected);

			List<MenuModelNode> menutreenodes = new List<MenuModelNode>();
			if (parameterHandler.GetMenuTree != null)
			{
				// Only the OEMProtected tree is used to collect parameter ids. If that tree is
				// missing, no ids are collected.
				menutreenodes = parameterHandler.GetMenuTree.Where(menutree => menutree.Key == (uint)EAccessLevel.OEMProtected).
					Select(menutree => menutree.Value.BuildSubNodesList(textContainer)).FirstOrDefault() ?? new List<MenuModelNode>();
			}

			// Parameter ids from all nodes are collected and then deduplicated, so a parameter
			// that appears in several menus is checked once.
			List<uint> guids = new List<uint>();
			foreach (MenuModelNode menutreenode in menutreenodes)
			{
				guids.AddRange(menutreenode.GetAllParameters().Select(parameter => parameter.Guid));
			}

			// Deviations are shown only as hints and do not make the load fail.
			if (!(parameterHandler.GetMetaData.IsConsistent(out List<string> inconsistentItems, guids.Distinct().ToList())))
			{
				EconEnvironment.EconMessage(MessageType.Hint, "Loaded XPA File is NOT consistent! Deviations: ");
				foreach (string message in inconsistentItems)
				{
					EconEnvironment.EconMessage(MessageType.Hint, message);
				}
			}

			return ProgrammerVersionIsValid(parameterHandler.GetDeviceList);
		}
		
		/// <summary>
		/// In local mode it returns _isPatchMode. When remote, it returns whether the remote access
		/// level is below the local one; for example, a remote level under a local OEM level gives
		/// true.
		/// </summary>
		private bool IsReadAccessOnly()
		{
			var accessLevelWritable = _isPatchMode;

			if (_remoteConnected)
			{
				accessLevelWritable = GetDataContext.ApplicationFunctionParams.RemoteAccessLevel < ApplicationStettingsProvider.ApplicationSettings.AccessLevel;
			}

			return accessLevelWritable;
		}

		#endregion
	}
}
