/*
 * Backs the default configurations view. It lists the XPA files stored on the connected device and
 * lets the user add, load and delete them through bound commands. All device work is delegated to
 * a DefaultConfigHandler. The handler is initialised when the view loads, and only when the active
 * container is the online system. Every command disables the buttons while it runs and re-enables
 * them in finally. Each change to the collection is followed by rewriting the whole list file on
 * the device.
 */
namespace DORRIFEN.ViewModels.SystemConfigurations
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using global::Core.Logic.ProgrammerAccess;
    using Jalvetia.Econ.Core.Utilities.Logging;
    using Jalvetia.Econ.Resource.Localization;
    using Dialogs;
    using DORRIFEN.DataTypes.Enums.Dialogs;
    using Logic;
    using Logic.CloudService;
    using Main;
    using Models.SystemConfigurations;
    using Prism.Commands;
    using Prism.Services.Dialogs;
    using XpaDataContainerBase = jalvetia.x1menutree.v00.XpaDataContainerBase;

    public class SystemConfigurationsViewModel : BaseViewModel
    {
        private SystemConfigurationsModel _dataContext;
        private readonly DefaultConfigHandler _handler;
        private bool _iaConnected;
        private readonly MainWindowViewModel _mainWinPresenter;
        private readonly ICloudServiceProvider _cloudServiceProvider;
        private readonly INotificationDialogService _notificationDialogService;

        public SystemConfigurationsViewModel(MainWindowViewModel mainWinPresenter,
            ICloudServiceProvider cloudServiceProvider, INotificationDialogService notificationDialogService)
        {
            _mainWinPresenter = mainWinPresenter;
            _cloudServiceProvider = cloudServiceProvider;
            _notificationDialogService = notificationDialogService;

            _handler = new DefaultConfigHandler();
            _dataContext = new SystemConfigurationsModel();

            // Commands are attached to the model created just above. Replacing DataModel later
            // would leave the new model without them.
            DataModel.LoadSelectedCommand = new DelegateCommand<object>(LoadSelected);
            DataModel.SaveCurrentCommand = new DelegateCommand<object>(SaveCurrent);
            DataModel.DeleteSelectedCommand = new DelegateCommand<object>(DeleteSelected);
            DataModel.SaveFromFileCommand = new DelegateCommand<object>(SaveFromFile);
            DataModel.DataEditedCommand = new DelegateCommand<object>(DefSetsDataEdited);
            DataModel.ViewLoadedCommand =
                new DelegateCommand<RoutedEventArgs>(DefaultConfigurationControlLoaded);
        }

        /// <summary>
        /// The setter only switches the two add buttons: they are hidden while a remote connection
        /// is active and shown otherwise.
        /// </summary>
        public bool IAConnected
        {
            get { return _iaConnected; }
            set
            {
                _iaConnected = value;

                // In remote mode, call from menu not possible
                if (value == true)
                {
                    DataModel.BtnAddCurrentVisible = Visibility.Hidden;
                    DataModel.BtnAddXpaVisible = Visibility.Hidden;
                }
                else
                {
                    DataModel.BtnAddCurrentVisible = Visibility.Visible;
                    DataModel.BtnAddXpaVisible = Visibility.Visible;
                }
            }
        }

        public SystemConfigurationsModel DataModel
        {
            get { return _dataContext; }
            set { SetProperty(ref _dataContext, value); }
        }

        /// <summary>
        /// With any other container the buttons are disabled and the offline hint shown, and the
        /// handler is never initialised. The handler is started in programming mode only when the
        /// programmer state is Walk.
        /// </summary>
        private async void DefaultConfigurationControlLoaded(object o)
        {
            if (XpaDataContainerBase.ActiveContainerName == "OnlineSystem.XPA")
            {
                await _handler.Init(
                    ProgrammerStateMachineHandler.GetInstance().GetActualProgrammerState() == State.Walk);

                IAConnected =
                    _mainWinPresenter
                        .RemoteConnected;

                var actualDefDataList = await _handler.LoadFileListAsync();
                // A null list means the device list file could not be read or created. The
                // collection is left as it was.
                if (actualDefDataList == null)
                {
                    EconEnvironment.EconMessage(NotificationType.Error, AppResources.DefSet_MsgReadFailed);
                    return;
                }

                DataModel.UpdateCollection(actualDefDataList);
                DataModel.BtnEnabled = true;
                DataModel.OfflineHintVisible = Visibility.Collapsed;
            }
            else
            {
                DataModel.BtnEnabled = false;
                DataModel.OfflineHintVisible = Visibility.Visible;
            }
        }

        /// <summary>
        ///     Get an instant from the current RAM-Data
        /// </summary>
        /// <param name="o"></param>
        private async void SaveCurrent(object o)
        {
            try
            {
                DataModel.BtnEnabled = false;
                // A null name means the maximum count was reached. The user has already been told,
                // so nothing more happens.
                var targetSysFileName = FindFreeTargetSystemFileName();

                if (!string.IsNullOrEmpty(targetSysFileName))
                {
                    var result = ButtonResult.No;
                    _notificationDialogService.ShowNotificationDialog(
                        NotificationType.Confirmation,
                        AppResources.DefSet_AddCurrentQuestion,
                        NotificationDialogButton.YesNo,
                        r =>
                        {
                            result = r.Result;
                        });

                    // The answer is read right after the dialog call. Only a callback that has run
                    // by then counts; otherwise result stays No and nothing is saved.
                    if (ButtonResult.Yes == result)
                    {
                        // The cache name is built from the current local time to the second. The
                        // data is saved into the cache under that name before uploading.
                        var fileName = string.Format("eX1Parameter_{0:yyyyMMddHHmmss}.xpa", DateTime.Now);
                        _mainWinPresenter.SaveToXpaAs(_handler.LocalCachePath, fileName);
                        await UploadXpaFileAndUpdateFileList(fileName, targetSysFileName,
                            AppResources.DefSet_CommentFromCurrent);
                    }
                }
            }
            catch (Exception ex)
            {
                var exMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                EconLogger.Log.Error("Default configuration download to system failed: " + exMessage);
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.DefSet_MsgDownloadFailed);
            }
            finally
            {
                DataModel.BtnEnabled = true;
            }
        }

        /// <summary>
        ///     Open a XPA file via open dialog. The RAM-Data will be set to the file content
        /// </summary>
        /// <param name="o"></param>
        private async void SaveFromFile(object o)
        {
            try
            {
                DataModel.BtnEnabled = false;
                var targetSysFileName = FindFreeTargetSystemFileName();

                if (!string.IsNullOrEmpty(targetSysFileName))
                {
                    var localCacheFileName = SaveXpaFileToLocalCache();

                    if (!string.IsNullOrEmpty(localCacheFileName))
                    {
                        await UploadXpaFileAndUpdateFileList(localCacheFileName, targetSysFileName,
                            AppResources.DefSet_CommentFromXpa);
                    } // nothing selected
                }
            }
            catch (Exception ex)
            {
                var exMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                EconLogger.Log.Error("XPA file download to system failed: " + exMessage);
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.DefSet_MsgDownloadFailed);
            }
            finally
            {
                DataModel.BtnEnabled = true;
            }
        }

        /// <summary>
        /// Counts the current entries against the handler's maximum, then returns the first
        /// "DEF_i.XPA" not used by any entry. For example, with DEF_0 and DEF_1 taken and a maximum
        /// of 10, it returns DEF_2. It throws when every slot name up to the maximum is already
        /// used.
        /// </summary>
        private string FindFreeTargetSystemFileName()
        {
            if (DataModel.DefaultConfigurationsData.Count < _handler.MaxNumFiles)
            {
                for (var i = 0; i < _handler.MaxNumFiles; i++)
                {
                    var fileName = string.Format("DEF_{0}.XPA", i);
                    if (DataModel.DefaultConfigurationsData.Count(dataSet =>
                            dataSet.FileName == fileName) <= 0)
                    {
                        return fileName;
                    }
                }

                throw new Exception("No free target file name found!");
            }
            else
            {
                EconLogger.Log.Warn("Max. number of stored xpa files reached!");
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.DefSet_MsgMaxFilesReached);
                return null;
            }
        }

        /// <summary>
        /// Returns only the bare file name, or null when the dialog is cancelled. The chosen file
        /// is copied into the cache, overwriting a cache file of the same name, unless it was
        /// picked from the cache itself.
        /// </summary>
        private string SaveXpaFileToLocalCache()
        {
            string fileName = null;
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = AppResources.Xpa_Load, DefaultExt = ".xpa", Filter = AppResources.Xpa_FileFilter
            };

            if (dialog.ShowDialog().Value)
            {
                fileName = Path.GetFileName(dialog.FileName);

                // Copy file from source to local path
                var tmpFileName = Path.Combine(_handler.LocalCachePath, fileName);
                if (dialog.FileName != tmpFileName)
                {
                    File.Copy(dialog.FileName, tmpFileName, true);
                }
            }

            return fileName;
        }

        private async Task UploadXpaFileAndUpdateFileList(string srcFileName, string destFileName, string comment)
        {
            // A user id is required for the list entry. Without user details the method throws
            // before anything is uploaded, and the command's catch block reports the error.
            if (_cloudServiceProvider?.CurrentUserDetails == null)
            {
                throw new NullReferenceException(
                    "No user id! Cloud server provider or user details is null.");
            }

            var data = new DefaultConfigData
            {
                Comment = comment,
                DateTime = DateTime.Now,
                FileName = destFileName, // physical file name on the device
                FileNameDisp = srcFileName, // dispplay file name shown in the file list
                UserId = _cloudServiceProvider.CurrentUserDetails.Id,
                BtnDelVisible = true,
                BtnLoadVisible = true
            };

            var result = await _handler.UploadXpaFile(data.FileNameDisp, data.FileName);
            if (result)
            {
                // The entry is added and selected before the list is written, so the written list
                // includes it. Either failure throws to the calling command.
                DataModel.DefaultConfigurationsData.Add(data);
                DataModel.SelIndex = DataModel.DefaultConfigurationsData.Count - 1;
                if (!await _handler.WriteFileListAsync(DataModel.DefaultConfigurationsData.ToArray()))
                {
                    throw new Exception("WriteFileListAsync function failed");
                }
            }
            else
            {
                throw new Exception("UploadXpaFile function failed");
            }
        }

        /// <summary>
        ///     Loads the selected XPA file from the flash to RAMData
        /// </summary>
        /// <param name="obj"></param>
        private async void LoadSelected(object obj)
        {
            try
            {
                DataModel.BtnEnabled = false;
                var selIdx = DataModel.SelIndex;

                if (selIdx >= 0)
                {
                    var btnResult = ButtonResult.Cancel;
                    _notificationDialogService.ShowNotificationDialog(
                        NotificationType.Confirmation,
                        AppResources.DefSet_LoadXpaQuestion,
                        NotificationDialogButton.OkCancel,
                        r =>
                        {
                            btnResult = r.Result;
                        });

                    if (btnResult != ButtonResult.OK)
                    {
                        return;
                    }

                    // The device file is stored in the cache under its display name, and that same
                    // cache path is then opened.
                    var result = await _handler.DownloadXpaFile(DataModel.DefaultConfigurationsData[selIdx].FileName,
                        DataModel.DefaultConfigurationsData[selIdx].FileNameDisp);
                    if (result)
                    {
                        await _mainWinPresenter.OpenXpaFile(
                            Path.Combine(_handler.LocalCachePath,
                                DataModel.DefaultConfigurationsData[selIdx].FileNameDisp));
                    }
                    else
                    {
                        EconEnvironment.EconMessage(NotificationType.Error,
                            AppResources.DefSet_MsgDownloadFailed);
                        EconLogger.Log.Error("Failed to download XPA file from the system!");
                    }
                }
            }
            catch (Exception ex)
            {
                var exMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                EconLogger.Log.Error("Loading XPA file from the system failed: " + exMessage);
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.DefSet_MsgDownloadFailed);
            }
            finally
            {
                DataModel.BtnEnabled = true;
            }
        }

        private async void DeleteSelected(object obj)
        {
            try
            {
                DataModel.BtnEnabled = false;
                var selIdx = DataModel.SelIndex;

                if (selIdx >= 0)
                {
                    var filename = DataModel.DefaultConfigurationsData[selIdx].FileName;
                    var btnResult = ButtonResult.Cancel;

                    _notificationDialogService.ShowNotificationDialog(
                        NotificationType.Confirmation,
                        AppResources.DefSet_DeleteQuestion,
                        NotificationDialogButton.OkCancel,
                        r =>
                        {
                            btnResult = r.Result;
                        });

                    if (btnResult != ButtonResult.OK)
                    {
                        return;
                    }

                    if (btnResult == ButtonResult.OK)
                    {
                        if (await _handler.DeleteFile(filename))
                        {
                            // Selection moves to the previous entry, e.g. index 3 becomes 2, while
                            // index 0 stays 0. The result of rewriting the list is not checked.
                            var nSelIdx = selIdx == 0 ? selIdx : selIdx - 1;
                            DataModel.DefaultConfigurationsData.RemoveAt(selIdx);
                            DataModel.SelIndex = nSelIdx;
                            await _handler.WriteFileListAsync(DataModel.DefaultConfigurationsData.ToArray());
                        }
                        else
                        {
                            // A failed delete is only logged; the entry stays in the list and no
                            // message is shown.
                            EconLogger.Log.Error("Error while deleting the configuration file!");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var exMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                EconLogger.Log.Error("Deleting XPA file from the system failed: " + exMessage);
            }
            finally
            {
                DataModel.BtnEnabled = true;
            }
        }

        /// <summary>
        ///     Save default configurations list if data has been changed
        /// </summary>
        private async void DefSetsDataEdited(object o)
        {
            EconLogger.Log.Debug("Updating list file in system");
            // Rewrites the entire list from the current collection. The result is not checked.
            await _handler.WriteFileListAsync(DataModel.DefaultConfigurationsData.ToArray());
        }
    }
}
