/*
 * Moves an infrared remote-control menu between the editor's entry collection and files on the
 * device, reached through GobexHandler. Writing converts the entries into a configuration and code
 * sets, deletes the device directory, then writes the configuration file, screen files and one
 * folder of code files per set. Reading loads the configuration, adds numbered screen files when
 * the configuration holds none, works out the code file paths from the screens' buttons and
 * converts everything back into entries. Both transfers need an online system and a successful
 * EnterStatePowerCycleRequired call first. The _fileCount and _filesDone counters link the
 * transfer loops with DisplayProgress, which turns per-file progress into one overall percentage
 * sent through TransferProgress.
 */
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.MetaExport;
using Jalvetia.Econ.Core.Logic.RemoteControl;
using Jalvetia.Drarodex.Output;
using belviVel;
using DORRIFEN.DataTypes.Enums.Dialogs;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RemoteControl = Jalvetia.RemoteControl;

namespace DORRIFEN.Logic
{
    public class InfraredDeviceAccess
    {
        /// <summary>
        /// Used for the configuration file and for every IR code file.
        /// </summary>
        public const string FileExtension = ".bin";
        private const string ScreenExtension = ".scr";
        /// <summary>
        /// Starts with a backslash because it is appended directly to the directory path.
        /// </summary>
        private const string ScreensSubfolder = "\\screens";
        /// <summary>
        /// Highest suffix DeleteFolder probes, so at most 51 subfolders (suffixes 0 to 50) are
        /// checked.
        /// </summary>
        private const int MaxCodeSets = 50;
        /// <summary>
        /// Gobex key whose string value is the IR menu directory on the device. File names are
        /// concatenated directly onto that string.
        /// </summary>
        private const uint IrMenuDirectoryPathGuid = 0x81E20014;
        /// <summary>
        /// Also names the configuration file: ToString("X") gives "8FA00001", so the file is
        /// 8FA00001.bin. DeleteFolder derives its subfolder names from this value plus 1 and more.
        /// </summary>
        private const uint IrConfigurationMetaId = 0x8FA00001;

        private readonly ProgrammerStateMachineHandler _programmerStateMachineHandler;
        private readonly bool _isOnlineSystem;
        /// <summary>
        /// Total number of files in the running transfer. DisplayProgress divides by it, and each
        /// transfer resets it.
        /// </summary>
        private int _fileCount = 0;
        /// <summary>
        /// Files already finished. Each one adds a full share of 100/_fileCount percent to the
        /// reported progress.
        /// </summary>
        private int _filesDone = 0;

        public event EventHandler<int> TransferProgress;

        public InfraredDeviceAccess(ProgrammerStateMachineHandler programmerStateMachineHandler, bool isOnlineSystem)
        {
            _programmerStateMachineHandler = programmerStateMachineHandler;
            _isOnlineSystem = isOnlineSystem;
        }

        public bool IsOnlineSystem => _isOnlineSystem;
        /// <summary>
        /// True whenever the handler holds a state machine; no device query is made.
        /// </summary>
        public bool IsSystemOn => _programmerStateMachineHandler.ProgrammersStateMachine != null;

        public void ReadLimits(out int maxIndentLevels, out int maxMenuNodes, out int maxScreens)
        {
            // Offline systems skip the device reads. A read that fails also returns 0, so both
            // cases fall through to the defaults below: 4 indent levels, 50 menu nodes and 20
            // screens.
            if (_isOnlineSystem)
            {
                maxIndentLevels = ReadGobexInt(Guids.Key_IR_Menu_Max_Indent_Level);
                maxMenuNodes = ReadGobexInt(Guids.Key_IR_Menu_Max_Menu_Nodes);
                maxScreens = ReadGobexInt(Guids.Key_IR_Menu_Max_Screens);
            }
            else
            {
                maxIndentLevels = 0;
                maxMenuNodes = 0;
                maxScreens = 0;
            }

            if (maxIndentLevels == 0)
            {
                maxIndentLevels = 4;
            }

            if (maxMenuNodes == 0)
            {
                maxMenuNodes = 50;
            }

            if (maxScreens == 0)
            {
                maxScreens = 20;
            }
        }

        public async Task<bool> WriteToDevice(ObservableCollection<RemoteControl.Entry> entries)
        {
            // Returns false without touching the device when the system is offline.
            if (!_isOnlineSystem)
            {
                return false;
            }

            IRConfiguration irConfig = new IRConfiguration();
            List<IRScreen> irScreens = new List<IRScreen>();
            List<IRCodeSet> irCodes = new List<IRCodeSet>();
            // Fills irConfig and irCodes from the entries. The state change below runs only if
            // this conversion succeeded.
            bool operationOk = X1Project.ConvertPB(entries, irConfig, irCodes);

            operationOk = operationOk && _programmerStateMachineHandler.ProgrammersStateMachine.EnterStatePowerCycleRequired(false);
            if (operationOk)
            {
                bool useLegacyFormat = true;
                //Older system software releases require the legacy rev1 format for the IR config file and do not support menu screens
                if (ReadGobexInt(Guids.Key_IRConfig_Revision) >= 2)
                {
                    useLegacyFormat = false;
                }

                // One file for the configuration, plus one per code, plus one per screen in the
                // new format. For example, sets with 3 and 4 codes and 5 screens give 1 + 7 + 5 =
                // 13.
                _fileCount = 1;
                _filesDone = 0;

                foreach (var set in irCodes)
                {
                    _fileCount += set.irCode.Count;
                }

                if (!useLegacyFormat)
                {
                    _fileCount += irConfig.irScreens.Count;
                }

                string path = await GobexHandler.GetInstance().ReadGobexStringAsync(IrMenuDirectoryPathGuid);

                // The old directory is removed first. With no entries the method stops here,
                // leaving no IR configuration on the device, and the result is the deletion's
                // result.
                operationOk = await DeleteFolder(path);
                if ((entries.Count > 0) && operationOk)
                {
                    operationOk = await GobexHandler.GetInstance().MakeDirectory(path);

                    if (operationOk)
                    {
                        if (!useLegacyFormat)
                        {
                            // In the new format the screens are moved out before serializing, so
                            // the configuration file holds none and each screen gets its own file.
                            // In the legacy format they stay inside the configuration.
                            irScreens = new List<IRScreen>(irConfig.irScreens);
                            irConfig.irScreens.Clear();
                        }

                        MemoryStream config;
                        InfraredExporter.SerializeIrMenuConfig(irConfig, out config);
                        string filePath = path + IrConfigurationMetaId.ToString("X") + FileExtension;
                        try
                        {
                            operationOk = await GobexHandler.GetInstance().WriteFileAsync(filePath, config.ToArray(), DisplayProgress);
                        }
                        catch (Exception ex)
                        {
                            EconEnvironment.EconMessage(NotificationType.Trace, "Exception in WriteFileAsync: path=" + filePath + ", message=" + ex.Message);
                            operationOk = false;
                        }

                        if (operationOk)
                        {
                            filePath = path + ScreensSubfolder;
                            // The screens folder is created only when there are screens to write;
                            // otherwise operationOk stays true and the loop is skipped.
                            if (irScreens.Count > 0)
                            {
                                operationOk = await GobexHandler.GetInstance().MakeDirectory(filePath);
                            }

                            if (operationOk)
                            {
                                foreach (var screen in irScreens)
                                {
                                    // The counter rises before the write, so the configuration
                                    // write counts as file 0 and each screen's progress is added
                                    // on top of the files before it.
                                    _filesDone++;
                                    MemoryStream irScreenConfig;
                                    InfraredExporter.SerializeIrScreen(screen, out irScreenConfig);
                                    // Named after irScreenId, for example screens\3.scr.
                                    // ReadFromDevice probes 1.scr, 2.scr and so on, and stops at
                                    // the first number that is missing.
                                    string irScreenFilePath = filePath + "\\" + screen.irScreenId + ScreenExtension;
                                    try
                                    {
                                        operationOk = await GobexHandler.GetInstance().WriteFileAsync(irScreenFilePath, irScreenConfig.ToArray(), DisplayProgress);
                                    }
                                    catch (Exception ex)
                                    {
                                        EconEnvironment.EconMessage(NotificationType.Trace, "Exception in WriteFileAsync: path=" + irScreenFilePath + ", message=" + ex.Message);
                                        operationOk = false;
                                    }

                                    if (!operationOk)
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        if (operationOk)
                        {
                            foreach (var set in irCodes)
                            {
                                // One folder per code set, named by the set id in hex. The folder
                                // is created even when the set has no codes.
                                filePath = path + "\\" + set.id.ToString("X");
                                operationOk = await GobexHandler.GetInstance().MakeDirectory(filePath);

                                if (operationOk && (set.irCode != null) && (set.irCode.Count > 0))
                                {
                                    // A failed code write is logged and stops both the code loop
                                    // and the set loop.
                                    foreach (var element in set.irCode)
                                    {
                                        _filesDone++;
                                        MemoryStream irCodeConfig;
                                        InfraredExporter.SerializeIrCodeConfig(element, out irCodeConfig);
                                        // The code id is written in decimal. ReadFromDevice
                                        // rebuilds the same relative name from the buttons' code
                                        // references.
                                        string irCodeFilePath = filePath + "\\" + element.id + FileExtension;
                                        try
                                        {
                                            operationOk = await GobexHandler.GetInstance().WriteFileAsync(irCodeFilePath, irCodeConfig.ToArray(), DisplayProgress);
                                            // Fills this file's share of the bar after the write.
                                            // For the last code of the 13-file example, _filesDone
                                            // is 12, and 12 × 100/13 + 100/13 gives 100.
                                            DisplayProgress(this, 100);
                                        }
                                        catch (Exception ex)
                                        {
                                            EconEnvironment.EconMessage(NotificationType.Trace, "Exception in WriteFileAsync: path=" + irCodeFilePath + ", message=" + ex.Message);
                                            operationOk = false;
                                        }

                                        if (!operationOk)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (!operationOk)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Resets the bar to 0 whether the transfer succeeded or not.
            OnTransferProgress(0);
            return operationOk;
        }

        /// <summary>
        /// Returns the entries with a success flag. Offline or a refused state change gives an
        /// empty list and false, a missing configuration gives an empty list and true, and any
        /// exception gives the entries collected so far and false.
        /// </summary>
        public async Task<Tuple<ObservableCollection<RemoteControl.Entry>, bool>> ReadFromDevice()
        {
            ObservableCollection<RemoteControl.Entry> entries = new ObservableCollection<RemoteControl.Entry>();

            try
            {
                if (!_isOnlineSystem)
                {
                    return new Tuple<ObservableCollection<RemoteControl.Entry>, bool>(entries, false);
                }

                if (!_programmerStateMachineHandler.ProgrammersStateMachine.EnterStatePowerCycleRequired(true))
                {
                    return new Tuple<ObservableCollection<RemoteControl.Entry>, bool>(entries, false);
                }

                string path = await GobexHandler.GetInstance().ReadGobexStringAsync(IrMenuDirectoryPathGuid);

                bool isExisting = await GobexHandler.GetInstance().IsFileExisting(path + IrConfigurationMetaId.ToString("X") + FileExtension);
                if (!isExisting)
                {
                    return new Tuple<ObservableCollection<RemoteControl.Entry>, bool>(entries, true);
                }
                // The real file count is not known yet, so 100 is used. The configuration and all
                // screen reads then move the bar only between 0 and 1 percent, because _filesDone
                // stays 0.
                _fileCount = 100;
                _filesDone = 0;

                byte[] config = await GobexHandler.GetInstance().ReadFileAsync(path + IrConfigurationMetaId.ToString("X") + FileExtension, DisplayProgress);
                IRConfiguration infraredConfig = Serializer.Deserialize<IRConfiguration>(new MemoryStream(config, false));

                isExisting = await GobexHandler.GetInstance().IsDirectoryExisting(path + ScreensSubfolder);
                // Screens are read from files only when the configuration has none, which matches
                // the new write format. A legacy configuration already carries its screens.
                if (isExisting && (infraredConfig.irScreens.Count == 0))
                {
                    int screenId = 1;
                    // Probes consecutive numbers from 1 until a file is missing. A file that
                    // exists but fails to read or deserialize is skipped, and numbering continues.
                    while (isExisting)
                    {
                        string filePath = path + ScreensSubfolder + @"\" + screenId + ScreenExtension;
                        isExisting = await GobexHandler.GetInstance().IsFileExisting(filePath);
                        if (isExisting)
                        {
                            try
                            {
                                byte[] file = await GobexHandler.GetInstance().ReadFileAsync(filePath, DisplayProgress);
                                IRScreen irScreen = Serializer.Deserialize<IRScreen>(new MemoryStream(file, false));
                                infraredConfig.irScreens.Add(irScreen);
                            }
                            catch (Exception)
                            {
                            }

                            screenId++;
                        }
                    }
                }

                // One entry for each button reference, so a code used by several buttons is
                // listed, read and added once per reference.
                List<string> codeFiles = GetCodeFiles(infraredConfig);
                // The configuration counts as the first finished file. For example, 9 code files
                // give 10 shares of 10 percent, and the bar starts at 10.
                _fileCount = codeFiles.Count + 1;
                _filesDone = 1;

                List<IRCodeSet> codeSets = new List<IRCodeSet>();
                foreach (string codeFile in codeFiles)
                {
                    // The set id is the hex text before the first backslash, so "1A\7.bin" gives
                    // 26.
                    uint codeSetId = Convert.ToUInt32(codeFile.Remove(codeFile.IndexOf('\\')), 16);
                    string filePath = path + codeFile;
                    isExisting = await GobexHandler.GetInstance().IsFileExisting(filePath);
                    if (isExisting)
                    {
                        try
                        {
                            byte[] file = await GobexHandler.GetInstance().ReadFileAsync(filePath, DisplayProgress);
                            IRCode irCode = Serializer.Deserialize<IRCode>(new MemoryStream(file, false));
                            // A new set starts whenever the id differs from the previous code's
                            // id. Codes of one set that are not next to each other in the list
                            // therefore end up in separate sets with the same id.
                            if ((codeSets.Count == 0) || (codeSets.Last().id != codeSetId))
                            {
                                IRCodeSet newSet = new IRCodeSet { id = codeSetId };
                                codeSets.Add(newSet);
                            }

                            codeSets.Last().irCode.Add(irCode);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Missing or unreadable files still fill their share and advance the counter,
                    // so the bar always reaches the end.
                    DisplayProgress(this, 100);
                    _filesDone++;
                }

                // Converts the configuration and code sets back into entries; its result becomes
                // the success flag.
                bool operationOk = X1Project.UnconvertPB(entries, infraredConfig, codeSets);

                OnTransferProgress(0);
                return new Tuple<ObservableCollection<RemoteControl.Entry>, bool>(entries, operationOk);
            }
            catch (Exception)
            {
                return new Tuple<ObservableCollection<RemoteControl.Entry>, bool>(entries, false);
            }
        }

        public async Task<bool> DoesIrConfigExist()
        {
            string path = await GobexHandler.GetInstance().ReadGobexStringAsync(IrMenuDirectoryPathGuid);
            // True only when the configuration file is present in the directory named by the
            // device's path key.
            return await GobexHandler.GetInstance().IsFileExisting(path + IrConfigurationMetaId.ToString("X") + FileExtension);
        }

        /// <summary>
        /// Creates the directory when it is missing. The result is true if it already existed or
        /// was created.
        /// </summary>
        public async Task<bool> DoesSdCardExist()
        {
            string path = await GobexHandler.GetInstance().ReadGobexStringAsync(IrMenuDirectoryPathGuid);
            bool operationOk = await GobexHandler.GetInstance().IsDirectoryExisting(path);
            if (!operationOk)
            {
                operationOk = await GobexHandler.GetInstance().MakeDirectory(path);
            }

            return operationOk;
        }

        public bool IsStateChangeNeeded()
        {
            // True unless the state machine is already waiting for a power cycle.
            return _programmerStateMachineHandler.ProgrammersStateMachine.CurrentState != global::Core.Logic.ProgrammerAccess.State.WaitForPowerCycle;
        }

        private void DisplayProgress(object sender, int progress)
        {
            // Overall percent = (_filesDone + progress/100) × 100/_fileCount. For example, 4
            // files, 1 done and 50 on the current one give 25 + 12.5 = 37.5, which Convert.ToInt32
            // rounds to even, giving 38.
            double scale = 100.0 / _fileCount;
            double previousFiles = scale * _filesDone;
            double currentProgress = scale * (progress / 100.0);
            double totalProgress = previousFiles + currentProgress;

            int result;
            try
            {
                result = Convert.ToInt32(totalProgress);
            }
            catch
            {
                // Convert.ToInt32 throws for NaN, infinity or values out of range. This happens,
                // for example, when _fileCount is still 0 before any transfer, and such values are
                // reported as 0.
                result = 0;
            }

            OnTransferProgress(result);
        }

        private void OnTransferProgress(int e)
        {
            TransferProgress?.Invoke(this, e);
        }

        private int ReadGobexInt(Guids guid)
        {
            // The request names only the key and the type. The read is expected to return a filled
            // Int32Parameter.
            Int32Parameter temp = new Int32Parameter
            {
                DataType = ParameterDataType.Int32,
                Guid = (uint)guid,
                Int32ParamTypeRef = new Int32ParameterType()
            };
            // A null result or any other parameter type counts as a failed read and gives 0.
            // Callers use 0 to pick defaults or the legacy format.
            if (!(GobexHandler.GetInstance().DoReadGobexValue(temp) is Int32Parameter readValue))
            {
                return 0;
            }

            return readValue.ActualValue;
        }

        private async Task<bool> DeleteFolder(string path)
        {
            // A directory that does not exist counts as already deleted, and the method returns
            // true.
            bool operationOk = true;
            bool exist = await GobexHandler.GetInstance().IsDirectoryExisting(path);
            int suffixValue = 0;
            if (exist)
            {
                while (exist && suffixValue <= MaxCodeSets)
                {
                    // Probes subfolders named path + hex(0x8FA00001 + 1 + n), from 8FA00002 up to
                    // 8FA00034, and stops at the first one that does not exist.
                    string filePath = path + (IrConfigurationMetaId + 1 + suffixValue).ToString("X");
                    exist = await GobexHandler.GetInstance().IsDirectoryExisting(filePath);
                    if (exist)
                    {
                        // After one removal fails, probing continues but nothing more is removed,
                        // and the parent directory is left in place. The method then returns
                        // false.
                        if (operationOk)
                        {
                            operationOk = await GobexHandler.GetInstance().RemoveDirectory(filePath);
                        }
                    }

                    suffixValue++;
                }

                if (operationOk)
                {
                    operationOk = await GobexHandler.GetInstance().RemoveDirectory(path);
                }
            }

            return operationOk;
        }

        /// <summary>
        /// Builds relative paths of the form "setIdHex\codeId.bin" for every button with a
        /// specified code id. Each screen contributes only its first non-null layout, checked in
        /// this order: six-button pages, function remote, full remote.
        /// </summary>
        private static List<string> GetCodeFiles(IRConfiguration irConfig)
        {
            List<string> codeFiles = new List<string>();

            foreach (IRScreen irScreen in irConfig.irScreens)
            {
                if (irScreen.screen6Button != null)
                {
                    foreach (IRScreen6ButtonPage page in irScreen.screen6Button.pages)
                    {
                        AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, page.button1);
                        AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, page.button2);
                        AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, page.button3);
                        AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, page.button4);
                        AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, page.button5);
                        AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, page.button6);
                    }
                }
                else if (irScreen.screenFunctionRemote != null)
                {
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenFunctionRemote.channelDown);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenFunctionRemote.channelUp);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenFunctionRemote.onOff);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenFunctionRemote.volumeDown);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenFunctionRemote.volumeUp);
                }
                else if (irScreen.screenRemote != null)
                {
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.channelDown);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.channelUp);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.number0);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.number1);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.number2);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.number3);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.number4);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.number5);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.number6);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.number7);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.number8);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.number9);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.onOff);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.volumeDown);
                    AddButtonCodeFile(codeFiles, irScreen.irCodeSetId, irScreen.screenRemote.volumeUp);
                }
            }

            return codeFiles;
        }

        /// <summary>
        /// Adds nothing for a missing button or a reference without a code id. The other two
        /// overloads apply the same rule to the other button types.
        /// </summary>
        private static void AddButtonCodeFile(ICollection<string> codeFiles, uint codeSetId, IRScreen6ButtonPageButton button)
        {
            if ((button != null) && button.irCodeReference.irCodeIdSpecified)
            {
                codeFiles.Add(codeSetId.ToString("X") + "\\" + button.irCodeReference.irCodeId + FileExtension);
            }
        }

        private static void AddButtonCodeFile(ICollection<string> codeFiles, uint codeSetId, IRScreenFunctionRemoteButton button)
        {
            if ((button != null) && button.irCodeReference.irCodeIdSpecified)
            {
                codeFiles.Add(codeSetId.ToString("X") + "\\" + button.irCodeReference.irCodeId + FileExtension);
            }
        }

        private static void AddButtonCodeFile(ICollection<string> codeFiles, uint codeSetId, IRScreenRemoteButton button)
        {
            if ((button != null) && button.irCodeReference.irCodeIdSpecified)
            {
                codeFiles.Add(codeSetId.ToString("X") + "\\" + button.irCodeReference.irCodeId + FileExtension);
            }
        }
    }
}
