/*
 * Wires the default configuration manager control to DefaultConfigHandler and keeps the control's
 * data context in step with the device's list file. When the control loads, the handler is
 * initialised and the list is read into the data context. Adding, loading and deleting entries
 * then go through the handler, and a successful add or delete ends with the whole list written
 * back to the device. Each of these actions turns the control's buttons off while it runs and on
 * again in a finally block. New device files get names of the form DEF_n.XPA, while the local
 * cache keeps the name shown in the manager.
 */
using DORRIFEN.Controls;
using DORRIFEN.Data;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Views;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DORRIFEN.Logic
{
    public class DefaultConfigPresenter
    {
        private readonly MainWindowPresenter _mainWinPresenter;
        private ProgrammerStateMachineHandler _stateMachineHandler;
        private readonly DefaultConfigHandler _handler;
        private readonly DefaultConfigDataContext _dataContext;
        private bool _IAConnected;

        public DefaultConfigPresenter(MainWindowPresenter mainWinPresenter, ProgrammerStateMachineHandler stateMachineHandler)
        {
            _mainWinPresenter = mainWinPresenter;
            _stateMachineHandler = stateMachineHandler;
            _handler = new DefaultConfigHandler();
            _dataContext = new DefaultConfigDataContext();
        }

        /// <summary>
        /// Setting true hides both add buttons and false shows them; only the data context changes,
        /// and nothing is reloaded.
        /// </summary>
        public bool IAConnected {
            get
            {
                return _IAConnected;
            }
            set
            {
                _IAConnected = value;
                if (value)
                {
                    _dataContext.BtnAddCurrentVisible = System.Windows.Visibility.Hidden;
                    _dataContext.BtnAddXpaVisible = System.Windows.Visibility.Hidden;
                }
                else
                {
                    _dataContext.BtnAddCurrentVisible = System.Windows.Visibility.Visible;
                    _dataContext.BtnAddXpaVisible = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Returns a new control bound to the shared data context, so several controls from one
        /// presenter show the same rows.
        /// </summary>
        public DefaultConfigManagerControl ShowDefaultConfigManagerControl(bool isProgrammingMode)
        {
            var ctrl = new DefaultConfigManagerControl()
            {
                DataContext = _dataContext
            };

            // Init runs on each Loaded event, but the handler queries the device paths only once;
            // the list itself is read again each time.
            ctrl.Loaded += async (sender, args) =>
            {
                await _handler.Init(isProgrammingMode);
                var data = await _handler.LoadFileListAsync();
                // Null means the list file could not be read; the buttons then stay as they were
                // and an error is shown.
                if (data == null)
                {
                    EconEnvironment.EconMessage(MessageHandler.MessageType.ERROR, Jalvetia.Econ.Resource.Localization.AppResources.DefSet_MsgReadFailed);
                    return;
                }

                _dataContext.UpdateCollection(data);
                _dataContext.BtnEnabled = true;
            };

            ctrl.LoadSelectedClicked += DoLoadSelected;

            ctrl.SaveCurrentClicked += async () =>
            {
                await DoSaveCurrent();
            };

            ctrl.DeleteSelectedClicked += DoDelSelected;

            ctrl.SaveFromFileClicked += DoSaveFromFile;

            ctrl.DataEdited += DefSetsDataEdited;

            return ctrl;
        }

        /// <summary>
        /// Stores the live online configuration as a new default. It saves the configuration to a
        /// timestamped .xpa file in the cache, uploads it under the next free DEF_n.XPA name,
        /// appends the row and rewrites the list.
        /// </summary>
        private async Task DoSaveCurrent()
        {
            try
            {
                _dataContext.BtnEnabled = false;
                // The row count is checked against MaxNumFiles; with the default 11, an eleventh
                // row blocks further additions without a message.
                if (_dataContext.DefaultConfigurationsData.Count >= _handler.MaxNumFiles)
                {
                    return;
                }

                // An empty name means every DEF_n.XPA name below MaxNumFiles is taken.
                var filename = GetNextFreeFilename();
                if (filename.Length == 0)
                {
                    return;
                }

                MessageDialog dlg;
                dlg = new MessageDialog(Jalvetia.Econ.Resource.Localization.AppResources.Btn_OK, Jalvetia.Econ.Resource.Localization.AppResources.Btn_Abort);
                dlg.MessageText = Jalvetia.Econ.Resource.Localization.AppResources.DefSet_AddCurrentQuestion;
                dlg.HeaderText = Jalvetia.Econ.Resource.Localization.AppResources.DefSet_AddCurrent;
                dlg.ShowDialog();

                if (!(dlg.DialogResult.HasValue && dlg.DialogResult.Value))
                {
                    return;
                }

                string filePath = "";
                string fileName = "";

                // save current settings in the cache as file
                if (jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName != EconEnvironment.ONLINESYSTEMFILE)
                {
                    return;
                }
                filePath = _handler.LocalCachePath;
                // The cache name carries the current time to the second, as DefaultConfig_
                // followed by year, month, day, hour, minute and second.
                fileName = string.Format("DefaultConfig_{0:yyyyMMddHHmmss}.xpa", DateTime.Now);
                await _mainWinPresenter.SaveToXpaAs(filePath, fileName);

                // FileName holds the device name and FileNameDisp the cache name; UserId is parsed
                // with int.Parse from the signed-in user's id, which must be numeric.
                var newFile = new DefaultConfigData()
                {
                    Comment = Jalvetia.Econ.Resource.Localization.AppResources.DefSet_CommentFromCurrent,
                    DateTime = DateTime.Now,
                    FileName = filename,
                    FileNameDisp = fileName,  // filename as is displayed in manager
                    UserId = int.Parse(CloudServiceProvider.GetAuthenticatedUserCredentials().UserId),
                    BtnDelVisible = true,
                    BtnLoadVisible = true
                };

                // The upload reads the cache file by its shown name and writes it to the device
                // under the DEF_n.XPA name.
                if (await _handler.UploadXpaFile(newFile.FileNameDisp, newFile.FileName))
                {
                    _dataContext.DefaultConfigurationsData.Add(newFile);
                    // The row is added before the list write so the written array includes it.
                    _dataContext.SelIndex = _dataContext.DefaultConfigurationsData.Count - 1;
                    // A list that could not be written is reported like a failed upload.
                    if (await _handler.WriteFileListAsync(_dataContext.DefaultConfigurationsData.ToArray()))
                    {
                        return;
                    }
                }

                EconEnvironment.EconMessage(MessageHandler.MessageType.ERROR, Jalvetia.Econ.Resource.Localization.AppResources.DefSet_MsgUploadFailed);
            }
            finally
            {
                _dataContext.BtnEnabled = true;
            }
        }

        /// <summary>
        /// Follows the same flow as DoSaveCurrent, but the configuration comes from an .xpa file
        /// chosen by the user, which is first copied into the cache under its own file name.
        /// </summary>
        private async void DoSaveFromFile()
        {
            try
            {
                _dataContext.BtnEnabled = false;

                if (_dataContext.DefaultConfigurationsData.Count >= _handler.MaxNumFiles)
                {
                    return;
                }

                var filename = GetNextFreeFilename();
                if (filename.Length == 0)
                {
                    return;
                }

                string name = "";
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Title = Jalvetia.Econ.Resource.Localization.AppResources.Xpa_Load;
                dlg.DefaultExt = ".xpa";
                dlg.Filter = Jalvetia.Econ.Resource.Localization.AppResources.Xpa_FileFilter;
                if (!(dlg.ShowDialog() ?? false))
                {
                    return;
                }
                name = dlg.FileName;

                //file to the cache
                var fName = System.IO.Path.GetFileName(name);
                var destName = System.IO.Path.Combine(_handler.LocalCachePath, fName);
                // Copying is skipped when the chosen file already is the cache file; otherwise a
                // cache file of that name is overwritten.
                if (name != destName)
                {
                    System.IO.File.Copy(name, destName, true);
                }

                var newFile = new DefaultConfigData()
                {
                    Comment = Jalvetia.Econ.Resource.Localization.AppResources.DefSet_CommentFromXpa,
                    DateTime = DateTime.Now,
                    FileName = filename,
                    FileNameDisp = fName,
                    UserId = int.Parse(CloudServiceProvider.GetAuthenticatedUserCredentials().UserId),
                    BtnDelVisible = true,
                    BtnLoadVisible = true
                };

                if (await _handler.UploadXpaFile(newFile.FileNameDisp, newFile.FileName))
                {
                    _dataContext.DefaultConfigurationsData.Add(newFile);
                    _dataContext.SelIndex = _dataContext.DefaultConfigurationsData.Count - 1;
                    // A list that could not be written is reported like a failed upload.
                    if (await _handler.WriteFileListAsync(_dataContext.DefaultConfigurationsData.ToArray()))
                    {
                        return;
                    }
                }

                EconEnvironment.EconMessage(MessageHandler.MessageType.ERROR, Jalvetia.Econ.Resource.Localization.AppResources.DefSet_MsgUploadFailed);
            }
            finally
            {
                _dataContext.BtnEnabled = true;
            }
        }

        /// <summary>
        /// Downloads the selected entry into the cache under its shown name and opens it. With no
        /// selection, or if the dialog is declined, nothing happens; any exception is reported as a
        /// download failure.
        /// </summary>
        private async void DoLoadSelected()
        {
            MessageDialog dlg;
            try
            {
                _dataContext.BtnEnabled = false;
                var idx = _dataContext.SelIndex;
                if (idx >= 0)
                {
                    dlg = new MessageDialog(Jalvetia.Econ.Resource.Localization.AppResources.Btn_OK, Jalvetia.Econ.Resource.Localization.AppResources.Btn_Abort);
                    dlg.MessageText = Jalvetia.Econ.Resource.Localization.AppResources.DefSet_LoadXpaQuestion;
                    dlg.HeaderText = Jalvetia.Econ.Resource.Localization.AppResources.DefSet_LoadXpa;
                    dlg.ShowDialog();
                    if (!(dlg.DialogResult.HasValue && dlg.DialogResult.Value))
                    {
                        return;
                    }

                    // Passes the device name as source and the shown name as cache destination;
                    // for the factory row, DownloadXpaFile picks the factory folder.
                    if (await _handler.DownloadXpaFile(_dataContext.DefaultConfigurationsData[idx].FileName, _dataContext.DefaultConfigurationsData[idx].FileNameDisp))
                    {
                        await _mainWinPresenter.OpenXpaFile(System.IO.Path.Combine(_handler.LocalCachePath, _dataContext.DefaultConfigurationsData[idx].FileNameDisp));
                        return;
                    }

                    EconEnvironment.EconMessage(MessageHandler.MessageType.ERROR, Jalvetia.Econ.Resource.Localization.AppResources.DefSet_MsgDownloadFailed);
                }
            }
            catch (Exception)
            {
                EconEnvironment.EconMessage(MessageHandler.MessageType.ERROR, Jalvetia.Econ.Resource.Localization.AppResources.DefSet_MsgDownloadFailed);
            }
            finally
            {
                _dataContext.BtnEnabled = true;
            }
        }

        /// <summary>
        /// After confirmation, deletes the selected entry's device file, then removes its row,
        /// moves the selection and rewrites the list.
        /// </summary>
        private async void DoDelSelected()
        {
            MessageDialog dlg;
            try
            {
                _dataContext.BtnEnabled = false;
                var idx = _dataContext.SelIndex;
                if (idx >= 0)
                {
                    var filename = _dataContext.DefaultConfigurationsData[idx].FileName;
                    dlg = new MessageDialog(Jalvetia.Econ.Resource.Localization.AppResources.Btn_OK, Jalvetia.Econ.Resource.Localization.AppResources.Btn_Abort);
                    dlg.MessageText = Jalvetia.Econ.Resource.Localization.AppResources.DefSet_DeleteQuestion;
                    dlg.HeaderText = Jalvetia.Econ.Resource.Localization.AppResources.DefSet_DeleteXpa;
                    dlg.ShowDialog();

                    // Closing the dialog without a choice leaves DialogResult empty and counts as
                    // abort.
                    if (dlg.DialogResult.HasValue)
                    {
                        if (dlg.DialogResult.Value)
                        {
                            // The row is removed only after the device file is gone or was already
                            // missing, so a failed delete leaves the list unchanged.
                            if (await _handler.DeleteFile(filename))
                            {
                                // Selection moves to the row above or stays at 0; for example,
                                // deleting index 3 selects 2.
                                var newIdx = (idx == 0) ? idx : idx - 1;
                                _dataContext.DefaultConfigurationsData.RemoveAt(idx);
                                _dataContext.SelIndex = newIdx;
                                await _handler.WriteFileListAsync(_dataContext.DefaultConfigurationsData.ToArray());
                            }
                        }
                    }
                }
            }
            finally
            {
                _dataContext.BtnEnabled = true;
            }
        }

        /// <summary>
        /// Returns the lowest unused DEF_n.XPA name with n below MaxNumFiles: with DEF_0 and DEF_2
        /// taken it returns DEF_1.XPA. Returns an empty string when all are taken.
        /// </summary>
        private string GetNextFreeFilename()
        {
            for (uint i = 0; i < _handler.MaxNumFiles; i++)
            {
                string filename = string.Format("DEF_{0}.XPA", i);
                // Names must match exactly, including case, to count as taken.
                if (_dataContext.DefaultConfigurationsData.Count((dataSet) => { return dataSet.FileName == filename; }) == 0)
                {
                    return filename;
                }
            }

            return "";
        }

        /// <summary>
        /// Any edit in the control rewrites the whole list file from the current rows.
        /// </summary>
        private async void DefSetsDataEdited()
        {
            await _handler.WriteFileListAsync(_dataContext.DefaultConfigurationsData.ToArray());
        }
    }
}
