/*
 * Drives the main window's device connections: a remote session opened with a channel name and
 * shared secret, a Bluetooth session picked from a device dialog, and the follow-up work once any
 * connector reports an open session. ConnectRemote and DislayBluetoothSelector build a connector,
 * subscribe this view model's handlers to its events and let it run. GetSessionData then records
 * which of the Bluetooth, CAN or remote proxies is live and builds the programmer state machine
 * handler that later menu actions query. The remote connect task, the proxy's event handlers and
 * the error display share _remoteProxy, _cancelRemoteConnect and _remoteErrorShown. As a result, a
 * fatal communication error cancels an attempt in progress, and the error texts from
 * ShowRemoteError and RemoteCommunicationError appear at most once per attempt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Jalvetia.Econ.Core.Comm.RemoteAccess;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Client;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.CloudClient;
using Core.Logic.ProgrammerAccess;
using Jalvetia.Econ.Core.ModelsAndServices.Comm.RemoteAccess;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core.Utilities.Caching;
using Jalvetia.Econ.Core.Utilities.Logging;
using jalvetia.x1menutree.v00;
using DORRIFEN.Communication;
using DORRIFEN.Communication.BluetoothAccess;
using DORRIFEN.Communication.CanAccess;
using DORRIFEN.Communication.RemoteAccess;
using DORRIFEN.Data;
using DORRIFEN.DataTypes.Enums.Command;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Interfaces.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Logic.Connector;
using DORRIFEN.Models.MainWindow;
using DORRIFEN.ViewModels.Fullscreen.Settings;
using DORRIFEN.Views.AccessLog;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using InTheHand.Windows.Forms;
using Prism.Services.Dialogs;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;
using HandlerException = jalvetia.ex1.logicalMaster.errorHandling.Exception;
using ProgState = Core.Logic.ProgrammerAccess.State;
using DORRIFEN.Views;

namespace DORRIFEN.ViewModels.Main
{
	public partial class MainWindowViewModel : DisposableBaseViewModel
	{
		private void CheckSystemClockSync()
		{
			// The check runs only for an online system with clock sync enabled in the settings;
			// otherwise nothing is read from the device.
			if (!_isOnlineSystem) return;
			if (!ApplicationStettingsProvider.ApplicationSettings.EnableSystemClockSync) return;

			_systemClockSettingsViewModel.ReadSystemDateTime();
			// Duration makes the difference absolute, so either clock may be ahead. Example: PC
			// 10:01:45 and chair 10:00:30 differ by 75 s, which is at least one minute, so the
			// user is asked.
			if ((DateTime.Now - _systemClockSettingsViewModel.ChairTime).Duration() >= TimeSpan.FromMinutes(1))
			{
				_mainWindowDialog.CurrentWindow.Dispatcher.Invoke(() =>
				{
					// btnResult starts as No and is read right after ShowNotificationDialog
					// returns, so the clock dialog opens only if the callback has set Yes by then.
					var btnResult = ButtonResult.No;
					_notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation,
						AppResources.Msg_SyncClock,
						NotificationDialogButton.YesNo,
						r => { btnResult = r.Result; });
					if (btnResult == ButtonResult.Yes) _notificationDialogService.ShowSystemClockDialog();
				});
			}
		}
		/// <summary>
		/// The UI-thread part runs the disclaimer and the connection dialog and resets the menu on
		/// refusal. The returned task then opens the proxy, retries on wrong channel or key, tests
		/// link quality and connects the device, in that order. It yields true only if every step
		/// succeeds and the attempt was not cancelled.
		/// </summary>
		private Task<bool> ConnectRemote()
		{
			// Each attempt gets a fresh token source; RemoteCommunicationError cancels it, and
			// OpenRemoteConnection hands it to the device connector.
			_cancelRemoteConnect?.Dispose();
			_cancelRemoteConnect = new CancellationTokenSource();
			var disclaimerConfirmed = true;
			if (!ApplicationStettingsProvider.ApplicationSettings.DisclaimerConfirmed)
			{
				EconLogger.Log.Trace("Showing disclaimer for remote connection...");
				disclaimerConfirmed = _notificationDialogService.ShowDisclaimerDialog(confirmable: true);
				if (disclaimerConfirmed)
				{
					ApplicationStettingsProvider.ApplicationSettings.DisclaimerConfirmed = true;
					EconLogger.Log.Trace("...disclaimer confirmed");
				}
				else
				{
					EconLogger.Log.Trace("...disclaimer refused");
				}
			}
			// Both strings need a value because the short-circuit below skips the out-parameter
			// call when the disclaimer was refused.
			var channelName = "";
			var sharedSecret = "";
			var userChoice = disclaimerConfirmed &&
				             _notificationDialogService.ShowRemoteConnectionDialog(out channelName, out sharedSecret);
			// A refused disclaimer or a cancelled connection dialog restores the connect features
			// and main menu here, before the task starts.
			if (userChoice == false)
			{
				RefreshConnectFeatures(true);
				CommandParam.ApplicationFunctionParams.MainMenuEnabled = true;
			}

			return Task.Run(() =>
			{
				// userChoice was fixed before Task.Run, so a refusal ends the task at once without
				// creating a proxy.
				if (userChoice == false) return false;

				var result = OpenRemoteConnection(out var deviceConnector, channelName, sharedSecret);
				// Only EnvironmentError, which ShowRemoteError maps to the wrong channel or key
				// text, leads to another prompt; any other result leaves the loop.
				while (result == ConnectError.EnvironmentError)
				{
					// The prompt must run on the window's dispatcher because this loop runs on a
					// pool thread; userChoice, channelName and sharedSecret are captured and
					// overwritten by the lambda.
					_mainWindowDialog.CurrentWindow.Dispatcher.Invoke(() =>
					{
						var btnResult = ButtonResult.No;
						_notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation,
							AppResources.Msg_RemoteConnectError + Environment.NewLine +
							AppResources.Msg_WrongChannelOrKey,
							NotificationDialogButton.YesNo,
							r => { btnResult = r.Result; });
						if (btnResult == ButtonResult.Yes)
							userChoice = _notificationDialogService.ShowRemoteConnectionDialog(out channelName, out sharedSecret);
						else
						{
							_remoteErrorShown = true;
							userChoice = false;
						}
					});
					// Choosing No sets _remoteErrorShown, so the final ShowRemoteError call only
					// logs UserAbort and shows no second message.
					if (userChoice == false || result == ConnectError.UserAbort) result = ConnectError.UserAbort;
					else
					{
						// The proxy from the failed try is disposed before OpenRemoteConnection
						// assigns a new one to _remoteProxy.
						if (_remoteProxy != null && _remoteProxy.Interface != null)
						{
							_remoteProxy.Interface.Dispose();
							_remoteProxy = null;
						}

						GobexHandler.GetInstance()?.Dispose();
						result = OpenRemoteConnection(out deviceConnector, channelName, sharedSecret);
					}

				}

				// The quality test runs only while the session has not been cancelled. Only
				// Bad aborts the connection; Slow and VerySlow are logged as warnings and the
				// session continues.
				if (result == ConnectError.Success)
				{
					if (_cancelRemoteConnect.IsCancellationRequested == false)
					{
						// we have a remote connection - do the latency test for monitoring options
						ShowConnectState(ConnectState.TestConnection);
						var quality = _remoteProxy.Interface.CheckConnectionQuality();
						UpdateConnectionQuality(this, quality);
						EconLogger.Log.Trace($"Remote Connection Quality: {quality.Quality},  Ping: {quality.Ping}ms, PingServer: {quality.PingServer}ms," +
							$" ReceiveBitrate: {quality.ReceiveBitrate:F1} kByte/s, SendBitrate: {quality.SendBitrate:F1} kByte/s");
						switch (quality.Quality)
						{
							case ConnectionQuality.Good:
								break;
							case ConnectionQuality.Slow:
							case ConnectionQuality.VerySlow:
								EconLogger.Log.Warn(AppResources.Msg_Connection_Slow);
								break;
							case ConnectionQuality.Bad:
								result = ConnectError.ConnectionTooSlow;
								break;
						}
					}

				}

				// The device connection is made only after the quality test passed and no
				// cancellation arrived; a Bad link has already turned result into
				// ConnectionTooSlow.
				if (result == ConnectError.Success && _cancelRemoteConnect.IsCancellationRequested == false)
				{
					// we have latency for online monitoring
					result = deviceConnector.Connect(CommandParam.ApplicationFunctionParams).GetAwaiter().GetResult();
				}
				// Cancellation overrides any earlier result, including Success, so a fatal error
				// signalled during the attempt always ends it as UserCancel.
				if (_cancelRemoteConnect.IsCancellationRequested)
				{
					result = ConnectError.UserCancel;
				}
				// On any failure the proxy is disposed and the disconnected state, connect
				// features and main menu are restored, whether the failure came from the loop, the
				// quality test or the device connect.
				if (result != ConnectError.Success)
				{
					ShowRemoteError(result);
					if (_remoteProxy != null && _remoteProxy.Interface != null)
					{
						_remoteProxy.Interface.Dispose();
						_remoteProxy = null;
					}

					GobexHandler.GetInstance()?.Dispose();

					ShowConnectState(ConnectState.Disconnected);
					RefreshConnectFeatures(true);
					CommandParam.ApplicationFunctionParams.MainMenuEnabled = true;
				}

				return result == ConnectError.Success;
			});
		}

		/// <summary>
		/// The error is always logged; the message box appears only once until OpenRemoteConnection
		/// clears _remoteErrorShown for a new attempt.
		/// </summary>
		private void ShowRemoteError(ConnectError error)
		{
			EconLogger.Log.Error($"Remote Error occurred: {error}");
			if (!_remoteErrorShown)
			{
				_remoteErrorShown = true;
				string message;
				switch (error)
				{
					case ConnectError.ConnectionTooSlow: message = AppResources.Msg_Connection_Too_Slow; break;
					case ConnectError.NotAllowed: message = AppResources.Msg_Same_User_Not_Allowed; break;
					case ConnectError.EnvironmentError: message = AppResources.Msg_WrongChannelOrKey; break;
					case ConnectError.ConnectionRefused: message = AppResources.Msg_Connection_Refused; break;
					case ConnectError.UniversalError: message = AppResources.Msg_Certificate_Error; break;
					default: message = AppResources.Msg_RemoteConnectError; break;
				}
				EconEnvironment.EconMessage(NotificationType.Error,message);
			}
		}
		/// <summary>
		/// Blocks the calling thread until OpenConnection completes, so it must run off the UI
		/// thread, as ConnectRemote does inside Task.Run.
		/// </summary>
		private ConnectError OpenRemoteConnection(out RemoteDeviceConnector deviceConnector, string channelName,
			string sharedSecret)
		{

			ShowConnectState(ConnectState.OpenConnection);
			// Clearing the flag here makes each attempt, including every retry, eligible for one
			// error message again.
			_remoteErrorShown = false;

			// Overwrites any previous proxy without disposing it; ConnectRemote's retry loop
			// disposes the old one first.
			_remoteProxy = new RemoteProxy();
			_remoteProxy.CreateInterface(new RemoteClientSettings());
			_remoteProxy.CloudService = _cloudServiceProvider;
			_remoteProxy.Interface.ChatMessageReceived += ChatMessageReceived;
			_remoteProxy.Interface.MediaFileReceived += MediaFileReceived;
			_remoteProxy.Interface.Command += CommandReceived;
			_remoteProxy.Interface.CommunicationFatalError += RemoteCommunicationError;
			_remoteProxy.Interface.RemoteTimeoutCountdown += RemoteTimeoutCountdown;
			_remoteProxy.Interface.UpdateConnectionQuality += UpdateConnectionQuality;
			// The connector shares _cancelRemoteConnect, so cancelling that source also reaches
			// the connector's own work.
			deviceConnector = new RemoteDeviceConnector(_mainWindowDialog.ApplicationDispatcher,
				CurrentEventAggregator,
				_cloudServiceProvider, _caching, _remoteProxy, _cancelRemoteConnect, _notificationDialogService);
			AuthenticationProvider = deviceConnector.AuthenticationProvider;

			deviceConnector.OnFirmwareData += GetFirmwareData;
			deviceConnector.OnConnectState += ShowConnectState;
			deviceConnector.OnError += OnConnectingError;
			deviceConnector.OnGetExceptionHandlerData += GetErrorList;
			deviceConnector.OnRemoteOpenSession += GetSessionData;
			deviceConnector.OnUploadProgress += ShowUploadProgress;
			// The connector disposes itself when its connection process reports done; no reference
			// to it is kept here beyond the out parameter.
			deviceConnector.ConnectionProcessDone += (sender, data) =>
			{
				(sender as RemoteDeviceConnector)?.Dispose();
			};

			// The server address comes from CommunicationSettings.Uri_FunnyToad, and the
			// certificate name is passed along with the channel and secret.
			return deviceConnector
				.OpenConnection(new Uri(CommunicationSettings.Uri_FunnyToad), channelName,
					sharedSecret, CommunicationSettings.ReferenceCertificateName)
				.GetAwaiter().GetResult();
		}

		/// <summary>
		/// Only the AuthLost trigger is handled; every other trigger string is ignored.
		/// </summary>
		private void CommandReceived(object sender, string trigger)
		{
			if (trigger.Equals(CommandTypes.AuthLost))
			{
				_notificationDialogService.ShowNotificationDialog(NotificationType.Error,
					AppResources.Txt_ECON_R_LostAuthentication,
					NotificationDialogButton.Ok);
			}
		}

		/// <summary>
		/// Called both as the proxy's event handler and directly from ConnectRemote after the
		/// initial quality test.
		/// </summary>
		private void UpdateConnectionQuality(object sender, ConnectionQualityEventArgs quality)
		{
			CommandParam.ApplicationFunctionParams.RemotePingText = $"Ping: {quality.Ping} ms (Server: {quality.PingServer} ms)";
			// When a bitrate equals int.MaxValue, the previous bitrate text is kept rather than
			// overwritten.
			if(quality.SendBitrate != int.MaxValue)
				CommandParam.ApplicationFunctionParams.RemoteSendBitrateText = $"SendRate: {quality.SendBitrate:F1} kByte/s";
			if(quality.ReceiveBitrate != int.MaxValue)
				CommandParam.ApplicationFunctionParams.RemoteReceiveBitrateText = $"ReceiveRate: {quality.ReceiveBitrate:F1} kByte/s";
			CommandParam.ApplicationFunctionParams.RemoteConnectionQuality = quality.Quality;
			if (quality.Quality != ConnectionQuality.Good)
			{
				EconLogger.Log.Trace(
					$"Poor remote connection quality: {quality.Quality}, {CommandParam.ApplicationFunctionParams.RemotePingText} ms");
			}
		}

		/// <summary>
		/// As an async void handler, its exceptions are not returned to the proxy that raised the
		/// event.
		/// </summary>
		private async void RemoteCommunicationError(object sender, string message)
		{
			// After a 200 ms delay, the cancel makes ConnectRemote end an attempt in progress as
			// UserCancel, and the UI is disconnected.
			await Task.Delay(200);
			_cancelRemoteConnect.Cancel();
			_mainWindowDialog?.CurrentWindow?.Dispatcher?.Invoke(() =>
			{
				DoDisconnect(true);
			});
			// A session end is logged to the cloud only while a session id exists; clearing it
			// afterwards keeps a second error from logging the same session twice.
			if (!string.IsNullOrEmpty(_remoteProxy?.Interface?.SessionId))
			{
				// The termination text uses the English resource for the message key, or the raw
				// message if no resource exists, and is cut to its first 100 characters; a
				// 130-character text keeps characters 0–99.
				var sessionLogout = AppResources.ResourceManager.GetString(message, new System.Globalization.CultureInfo("en"));
				var connectionLogSessionEnd = new ConnectionLogSessionEnd
				{
					SessionID = _remoteProxy.Interface.SessionId,
					ConnectionTermination = string.IsNullOrEmpty(sessionLogout) ? message : sessionLogout
				};
				if (connectionLogSessionEnd.ConnectionTermination.Length > 100)
					connectionLogSessionEnd.ConnectionTermination = connectionLogSessionEnd.ConnectionTermination.Substring(0, 100);
				await _cloudServiceProvider.EndConnectionLogSessionAsync(connectionLogSessionEnd);
				_remoteProxy.Interface.SessionId = null;
			}
			// The user sees the message in the default thread culture, falling back to the key
			// itself, unless ShowRemoteError or an earlier call already showed one.
			if (!_remoteErrorShown)
			{
				_remoteErrorShown = true;
				var translated = AppResources.ResourceManager.GetString(message, System.Globalization.CultureInfo.DefaultThreadCurrentCulture);
				EconEnvironment.EconMessage(NotificationType.Error, string.IsNullOrEmpty(translated)?message:translated);
			}
			EconLogger.Log.Debug(message);
		}

		/// <summary>
		/// The type check throws on the calling thread before anything is dispatched; the state
		/// updates then run asynchronously on the window's dispatcher.
		/// </summary>
		private void GetSessionData(ICommunicationProxy communicationProxy,
			List<X1NetTopoDevice> systemTopoDevices)
		{
			if (!(communicationProxy is BthProxy || communicationProxy is CanProxy || communicationProxy is RemoteProxy))
				throw new ArgumentOutOfRangeException("communicationProxy",
					"Parameter communicationProxy is out of range [BthProxy, CanProxy, RemoteProxy]");

			_mainWindowDialog.CurrentWindow?.Dispatcher?.InvokeAsync(() =>
			{
				_connected = true;
				_dataLoaded = true;
				_bthProxy = communicationProxy as BthProxy;
				_canProxy = communicationProxy as CanProxy;
				// The "as" casts leave exactly one of the three proxy fields non-null, so later
				// code such as RefreshErrorHistory can test each field for null.
				_remoteProxy = communicationProxy as RemoteProxy;
				_bthConnected = communicationProxy is BthProxy;
				_canConnected = communicationProxy is CanProxy;
				RemoteConnected = communicationProxy is RemoteProxy;
				_netTopoDevs = systemTopoDevices;

				// Topology entries that are not X1TopoDevice become null entries in this list
				// rather than being dropped.
				ParameterVisibilityHandler.DeviceData =
					_netTopoDevs.Select(netTopoDevice => netTopoDevice as X1TopoDevice).ToList();

				if (communicationProxy is BthProxy)
				{
					_programmerStateMachineHandler =
						ProgrammerStateMachineHandler.CreateHandler(_bthProxy);
				}
				else if (communicationProxy is CanProxy)
				{
					// Only the CAN interface has its status error wired to CloseConnection here.
					_canProxy.Interface.OnStatusEror += CloseConnection;
					_programmerStateMachineHandler =
						ProgrammerStateMachineHandler.CreateHandler(_canProxy);
				}
				else if (communicationProxy is RemoteProxy)
				{
					_programmerStateMachineHandler =
						ProgrammerStateMachineHandler.CreateHandler(_remoteProxy);
				}
				_programmerStateMachineHandler.OnStateChanged += ShowProgrammerState;

				Clear();

				ProgrammerVersionIsValid(_netTopoDevs?.Select(netDevice => netDevice as X1TopoDevice), true);
			});
		}

		/// <summary>
		/// The object argument is not used. The result is IsBluetoothAvailable, read after the
		/// connect attempt, not the connect result itself.
		/// </summary>
		private async Task<bool> DislayBluetoothSelector(object o, bool resetConnector)
		{
			var bthConnector = new BthConnector(_mainWindowDialog.ApplicationDispatcher,
				CurrentEventAggregator,
				_cloudServiceProvider, _caching, _notificationDialogService);
			AuthenticationProvider = bthConnector.AuthenticationProvider;

			if(resetConnector)
			{
				// Patching is re-enabled only when the caller asks for a reset connector;
				// otherwise the static flag keeps its current value.
				DeviceConnectorBase.PatchingDisabled = false;
			}

			bthConnector.OnFirmwareData += GetFirmwareData;
			bthConnector.OnConnectState += ShowConnectState;
			bthConnector.OnError += OnConnectingError;
			bthConnector.OnFirmwareError += OnConnectFirmwareError;
			bthConnector.OnGetExceptionHandlerData += GetErrorList;
			bthConnector.OnBthOpenSession += GetSessionData;
			bthConnector.OnBthCloseSession += OnBthCloseSession;
			bthConnector.OnUploadProgress += ShowUploadProgress;
			bthConnector.ConnectionProcessDone += (sender, data) =>
			{
				(sender as BthConnector)?.Dispose();
			};

			var dlg = new SelectBluetoothDeviceDialog {ForceAuthentication = true};

			// A cancelled selection is logged and the connect attempt is abandoned.
			if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				EconLogger.Log.Error(AppResources.Msg_SelDeviceCanceled);
				bthConnector.Dispose();
				RefreshConnectFeatures(true);
				CommandParam.ApplicationFunctionParams.MainMenuEnabled = true;
				return false;
			}

			var bluetoothDeviceInfo = dlg.SelectedDevice;
			// On failure only the connect features and menu are restored; the method still goes on
			// to end processes and return IsBluetoothAvailable.
			if (!await bthConnector.Connect(BluetoothService.SerialPort, bluetoothDeviceInfo).ConfigureAwait(false))
			{
				RefreshConnectFeatures(true);
				CommandParam.ApplicationFunctionParams.MainMenuEnabled = true;
			}
			try
			{
				// Every process named SystemSettings is ended; any exception, such as access being
				// denied, is logged and does not stop the method.
				var processlist = Process.GetProcessesByName("SystemSettings");
				foreach (var process in processlist)
					process.Kill();
			}
			catch (Exception ex)
			{
				EconLogger.Log.Error(ex);
			}

			return IsBluetoothAvailable;
		}

		/// <summary>
		/// The list is cached for offline display and also attached to the OnlineSystem.XPA
		/// container item when that item exists.
		/// </summary>
		private void GetErrorList(List<HandlerException> exceptionData)
		{
			_exceptionData = exceptionData;
			var item = _xpaDataContainer.Search("OnlineSystem.XPA") as XpaContainerItem;
			if (item != null) item.ExceptionData = exceptionData;
		}

		/// <summary>
		/// The disconnect runs synchronously on the UI thread and only while a Bluetooth session is
		/// marked connected.
		/// </summary>
		private void OnBthCloseSession(object sender, EventArgs eventArgs)
		{
			if (_bthConnected)
				_mainWindowDialog.CurrentWindow.Dispatcher.Invoke(() => { DoDisconnect(true); });
		}

		/// <summary>
		/// Online, each non-null proxy gets a short-lived connector that reloads the history and is
		/// disposed when the await completes; offline, the list cached by GetErrorList is shown
		/// instead.
		/// </summary>
		private async Task RefreshErrorHistory()
		{
			if (_isOnlineSystem)
			{
				// The wait cursor is cleared only by the handler that fires when the error data is
				// displayed.
				Mouse.OverrideCursor = Cursors.Wait;
				if (_canProxy != null)
				{
					OnStartTransfer(this, EventArgs.Empty);
					using (var deviceConnector = new CanConnector(_mainWindowDialog.ApplicationDispatcher,
						CurrentEventAggregator, _cloudServiceProvider, _caching, _canProxy, _notificationDialogService))
					{
						AuthenticationProvider = deviceConnector.AuthenticationProvider;
						deviceConnector.OnDisplayExceptionHandlerData += DisplayErrorList;
						deviceConnector.OnDisplayExceptionHandlerData += data =>
						{
							_mainWindowDialog.ApplicationDispatcher.InvokeAsync(() => { Mouse.OverrideCursor = null; });
						};
						await deviceConnector.DoRefreshErrorHistory();
					}
				}

				if (_bthProxy != null)
				{
					OnStartTransfer(this, EventArgs.Empty);
					using (var deviceConnector = new BthConnector(_mainWindowDialog.ApplicationDispatcher,
						CurrentEventAggregator, _cloudServiceProvider, _caching, _bthProxy, _notificationDialogService))
					{
						AuthenticationProvider = deviceConnector.AuthenticationProvider;
						deviceConnector.OnDisplayExceptionHandlerData += DisplayErrorList;
						deviceConnector.OnDisplayExceptionHandlerData += data =>
						{
							_mainWindowDialog.ApplicationDispatcher.InvokeAsync(() => { Mouse.OverrideCursor = null; });
						};
						await deviceConnector.DoRefreshErrorHistory();
					}
				}

				if (_remoteProxy != null)
				{
					OnStartTransfer(this, EventArgs.Empty);
					// The remote connector here gets no cancellation source, unlike the one built
					// in OpenRemoteConnection.
					using (var deviceConnector = new RemoteDeviceConnector(_mainWindowDialog.ApplicationDispatcher,
						CurrentEventAggregator, _cloudServiceProvider, _caching, _remoteProxy, null, _notificationDialogService))
					{
						AuthenticationProvider = deviceConnector.AuthenticationProvider;
						deviceConnector.OnDisplayExceptionHandlerData += DisplayErrorList;
						deviceConnector.OnDisplayExceptionHandlerData += data =>
						{
							_mainWindowDialog.ApplicationDispatcher.InvokeAsync(() => { Mouse.OverrideCursor = null; });
						};
						await deviceConnector.DoRefreshErrorHistory();
					}
				}
			}
			else
			{
				DisplayErrorList(_exceptionData);
			}
		}

		private async void DisplayAccessAndChangeLog()
		{
			EconLogger.Log.Trace("");

			// The user is asked to switch to Programming unless the state is already
			// NotProvisioned or Programming.
			if (_programmerStateMachineHandler.GetActualProgrammerState() != ProgState.NotProvisioned &&
			    _programmerStateMachineHandler.GetActualProgrammerState() != ProgState.Programming)
			{
				var btnResult = ButtonResult.Cancel;
				_notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation,
					AppResources.Msg_ChangeToState + " " + AppResources.Txt_PrgState_Programming,
					NotificationDialogButton.OkCancel,
					r => { btnResult = r.Result; });
				if (btnResult == ButtonResult.OK)
					// Change the programmerstate but do not introduce changes to device 
					await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.PROGRAMMING);
			}

			// Indicate that the last menuscreen is the AccessAndChangelog one
			_lastMenuScreen = MainWindowCommandType.AccessAndChangeLog;

			// The state is read again, so declining the switch leaves the view closed, although
			// _lastMenuScreen has already been set.
			if (_programmerStateMachineHandler.GetActualProgrammerState() == ProgState.NotProvisioned ||
			    _programmerStateMachineHandler.GetActualProgrammerState() == ProgState.Programming)
			{
				// Clear the current UI
				Clear();
				// Disable everything on the mainwindow except for the access and changelog button
				DisableAllTopButtons();

				CommandParam.ApplicationFunctionParams.AccessLogActivated = true;
				DisplayInMainDetailSector(App.ResolveInstance<AccessAndChangeLogView>());
			}
		}

		private async void DisplayDefaultSettings()
		{
			// The prompt is shown only for the OnlineSystem.XPA container and any state other than
			// NotProvisioned, which includes Programming itself.
			if (XpaDataContainerBase.ActiveContainerName == "OnlineSystem.XPA" &&
			    _programmerStateMachineHandler.GetActualProgrammerState() != ProgState.NotProvisioned)
			{
				var btnResult = ButtonResult.Cancel;
				_notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation,
					AppResources.Msg_ChangeToState + " " + AppResources.Txt_PrgState_Programming,
					NotificationDialogButton.OkCancel,
					r => { btnResult = r.Result; });
				if (btnResult == ButtonResult.OK)
					// Change the programmerstate but do not introduce changes to device 
					await _programmerStateMachineHandler.DoChangeProgrammerStateAsync(EAccessMode.PROGRAMMING);
			}

			// As with the access log, the view opens only once the state is NotProvisioned or
			// Programming, so declining the switch shows nothing.
			if (_programmerStateMachineHandler.GetActualProgrammerState() == ProgState.NotProvisioned ||
			    _programmerStateMachineHandler.GetActualProgrammerState() == ProgState.Programming)
			{
				Clear();
				// Disable everything on the mainwindow except for the default button
				DisableAllTopButtons();
				CommandParam.ApplicationFunctionParams.DefaultSetsActivated = true;
				DisplayInMainDetailSector(App.ResolveInstance<SystemConfigurationsView>());
			}
		}
	}
}
