/*
 * Drives an infrared remote-menu configurator: it owns the data context holding a tree of Entry
 * objects, hands the view a command callback, and turns each command into an edit of that tree, a
 * file open or save through X1Project, or a transfer through InfraredDeviceAccess. The constructor
 * blocks while it reads the device's node, level and screen limits and whether a configuration
 * already exists. Each transfer clears IsCommunicationIdle and raises OnStartTransfer before the
 * work, then restores both afterwards, while device progress is relayed through
 * OnTransferProgress. Dispose offers to write or save edits that were not stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using DORRIFEN.Data;
using DORRIFEN.DataTypes.Enums.Dialogs;
using Jalvetia.Econ.Core.Logic.RemoteControl;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.RemoteControl;
using Prism.Services.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Dialogs.Input;
using Jalvetia.Econ.Core.Logic;

namespace DORRIFEN.Logic
{
    public class InfraredDialogPresenter
    {
        /// <summary>
        /// Values of Entry.Type: MenuTypeMenu marks a plain menu node without a screen layout,
        /// while the other three are the screen layouts that SetType assigns and HasTypeSet counts
        /// as set.
        /// </summary>
        private const int MenuTypeMenu = 9;
        private const int MenuTypeButtons = 20;
        private const int MenuTypeRemote = 21;
        private const int MenuTypeRemoteFKeys = 22;
        /// <summary>
        /// With the six-button layout the function count is PagesCount times this, e.g. 3 pages
        /// give 18 functions.
        /// </summary>
        private const int ButtonsPerPage = 6;
        private const int RemoteFKeysFunctionCount = 5;
        private const int RemoteFunctionCount = 15;

        private readonly InfraredDeviceAccess _deviceAccess;
        private readonly INotificationDialogService _notificationDialogService;
        /// <summary>
        /// Created by the field initializer so it exists before the constructor body calls
        /// CreateCommand, which writes into it.
        /// </summary>
        private readonly InfraredConfiguratorDataContext _dataContext = new InfraredConfiguratorDataContext();
        public event ProgressEvent OnTransferProgress;
        public event EventHandler OnStartTransfer;
        public event EventHandler OnStopTransfer;
        public InfraredConfiguratorDataContext DataContext { get { return _dataContext; } }

        /// <summary>
        /// Limits and the config flag are read synchronously, so both are in the data context
        /// before the constructor returns.
        /// </summary>
        public InfraredDialogPresenter(ProgrammerStateMachineHandler programmerStateMachineHandler, bool isOnlineSystem, INotificationDialogService notificationDialogService)
        {
            CreateCommand();

            _deviceAccess = new InfraredDeviceAccess(programmerStateMachineHandler, isOnlineSystem);
            _deviceAccess.TransferProgress += DisplayProgress;

            DataContext.IsOnlineSystem = isOnlineSystem;
            _notificationDialogService = notificationDialogService;

            int maxIndentLevels = 0;
            int maxMenuNodes = 0;
            int maxScreens = 0;
            // Wait() blocks until the limits are read; an exception thrown inside arrives here
            // wrapped in an AggregateException.
            Task.Run(() => _deviceAccess.ReadLimits(out maxIndentLevels, out maxMenuNodes, out maxScreens)).Wait();
            DataContext.MaxLevels = maxIndentLevels;
            DataContext.MaxNodes = maxMenuNodes;
            DataContext.MaxScreens = maxScreens;
            DataContext.IsCommunicationIdle = true;
            DataContext.ConfigOnDeviceExists = ConfigExists();
        }

        /// <summary>
        /// A busy flag at this point means a transfer has not finished, so it is reset and the
        /// write error is reported. Pending edits are offered for writing when the device is online
        /// and powered, otherwise for saving to file. Download is async void, so Dispose returns
        /// before that write ends.
        /// </summary>
        public void Dispose()
        {
            if (!DataContext.IsCommunicationIdle)
            {
                DataContext.IsCommunicationIdle = true;
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_InfraredDataWriteError);
            }

            if (DataContext.HasChanges)
            {
                if (_deviceAccess.IsOnlineSystem && _deviceAccess.IsSystemOn)
                {
                    if (ShowMessage(AppResources.Msg_Ir_Write_Question))
                    {
                        Download();
                    }
                }
                else
                {
                    if (ShowMessage(AppResources.Msg_Ir_Save_Question))
                    {
                        SaveFile();
                    }
                }
            }
        }

        /// <summary>
        /// Pads the newly selected entry's functions to the size its screen layout needs.
        /// </summary>
        public void SelectedItemChanged()
        {
            InitScreenFunctions();
        }

        private void CreateCommand()
        {
            InfraredConfiguratorControlCommand controlCommand =
                new InfraredConfiguratorControlCommand { Function = Command };
            _dataContext.InfraredConfiguratorControlCommandParameter =
                new InfraredConfiguratorCommandParam { ControlCommand = controlCommand };
        }

        /// <summary>
        /// Close returns false without acting; every other type is dispatched and returns true.
        /// </summary>
        private bool Command(InfraredConfiguratorControlCommandTypes aParameter)
        {
            if (aParameter == InfraredConfiguratorControlCommandTypes.Close)
            {
                return false;
            }

            InvokeButtonCommandEvent(aParameter);
            return true;
        }

        /// <summary>
        /// Types without a case here are ignored, and Delete does nothing without a selection.
        /// </summary>
        private void InvokeButtonCommandEvent(InfraredConfiguratorControlCommandTypes aCommandType)
        {
            switch (aCommandType)
            {
                case InfraredConfiguratorControlCommandTypes.Download:
                    Download();
                    break;
                case InfraredConfiguratorControlCommandTypes.Upload:
                    Upload();
                    break;
                case InfraredConfiguratorControlCommandTypes.OpenFile:
                    OpenFile(true);
                    break;
                case InfraredConfiguratorControlCommandTypes.SaveFile:
                    SaveFile();
                    break;
                case InfraredConfiguratorControlCommandTypes.Import:
                    OpenFile(false);
                    break;
                case InfraredConfiguratorControlCommandTypes.New:
                    DeleteAll();
                    break;
                case InfraredConfiguratorControlCommandTypes.NewMenuEntry:
                    AddNewEntry();
                    break;
                case InfraredConfiguratorControlCommandTypes.NewSubMenuEntry:
                    AddNewSubEntry();
                    break;
                case InfraredConfiguratorControlCommandTypes.Delete:
                    if (DataContext.SelectedItem != null)
                    {
                        DeleteMenuItem(DataContext.SelectedItem);
                    }
                    break;
                case InfraredConfiguratorControlCommandTypes.MoveUp:
                    MoveUp();
                    break;
                case InfraredConfiguratorControlCommandTypes.MoveDown:
                    MoveDown();
                    break;
                case InfraredConfiguratorControlCommandTypes.MoveLevelUp:
                    MoveLevelUp();
                    break;
                case InfraredConfiguratorControlCommandTypes.MoveLevelDown:
                    MoveLevelDown();
                    break;
                case InfraredConfiguratorControlCommandTypes.SixButtons:
                    SetType(MenuTypeButtons);
                    break;
                case InfraredConfiguratorControlCommandTypes.FunctionRemote:
                    SetType(MenuTypeRemoteFKeys);
                    break;
                case InfraredConfiguratorControlCommandTypes.Remote:
                    SetType(MenuTypeRemote);
                    break;
            }
        }

        /// <summary>
        /// Refuses when entries exist but no leaf anywhere has a screen layout, or when CheckLimits
        /// reports an exceeded limit. Otherwise it marks communication busy and asks before
        /// overwriting an existing configuration or before the state change to power cycle. A No
        /// skips the write, but the idle flag, the stop event and the existence check still run.
        /// Being async void, it cannot be awaited by callers.
        /// </summary>
        private async void Download()
        {
            // The Count check lets an empty list through, since CheckForTypesSet returns false for
            // it.
            if (DataContext.MenuEntries.Count > 0 && !CheckForTypesSet(DataContext.MenuEntries))
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Ir_No_Screens_Set);
                return;
            }

            if (CheckLimits())
            {
                DataContext.IsCommunicationIdle = false;
                OnStartTransfer?.Invoke(this, null);
                if (await _deviceAccess.DoesIrConfigExist())
                {
                    if (ShowMessage(AppResources.Msg_Ir_Override))
                    {
                        await WriteToDevice();
                    }
                }
                else
                {
                    if (_deviceAccess.IsStateChangeNeeded())
                    {
                        if (ShowMessage(string.Format("{0} {1}", AppResources.Msg_ChangeToState, AppResources.Txt_PrgState_PowerCycle)))
                        {
                            await WriteToDevice();
                        }
                    }
                    else
                    {
                        await WriteToDevice();
                    }
                }
                DataContext.IsCommunicationIdle = true;
                OnStopTransfer?.Invoke(this, null);
                // Queried again after every attempt, even a declined one, so the flag reflects the
                // device's current state.
                DataContext.ConfigOnDeviceExists = ConfigExists();
            }
        }

        /// <summary>
        /// Stops with an error when there is no SD card. On success the written entries are cloned
        /// into OriginalMenuEntries. On failure the error is shown only while IsCommunicationIdle
        /// is still false: Dispose sets the flag to true and shows the same message itself, so a
        /// transfer ended by Dispose reports the error once.
        /// </summary>
        private async Task WriteToDevice()
        {
            if (!await _deviceAccess.DoesSdCardExist())
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_InfraredDataWriteError + Environment.NewLine + AppResources.Msg_NoSDCard);
                return;
            }

            if (await _deviceAccess.WriteToDevice(DataContext.MenuEntries))
            {
                EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_InfraredDataWritten);
                DataContext.OriginalMenuEntries = X1Project.Clone(DataContext.MenuEntries);
            }
            else if (!DataContext.IsCommunicationIdle)
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_InfraredDataWriteError);
            }
        }

        /// <summary>
        /// Unsaved edits are offered for saving first. If the user agrees but cancels the save
        /// dialog, a second question decides whether to load anyway; declining the save loads and
        /// drops the edits. The device read may then need the user's consent to a state change.
        /// </summary>
        private async void Upload()
        {
            if (DataContext.HasChanges)
            {
                if (ShowMessage(AppResources.Msg_Ir_Save_Question))
                {
                    if (!SaveFile())
                    {
                        if (!ShowMessage(AppResources.Msg_Ir_Load_Question))
                        {
                            return;
                        }
                    }
                }
            }

            DataContext.IsCommunicationIdle = false;
            OnStartTransfer?.Invoke(this, null);

            if (_deviceAccess.IsStateChangeNeeded())
            {
                if (ShowMessage(string.Format("{0} {1}", AppResources.Msg_ChangeToState, AppResources.Txt_PrgState_PowerCycle)))
                {
                    await ReadFromDevice();
                }
            }
            else
            {
                await ReadFromDevice();
            }

            DataContext.IsCommunicationIdle = true;
            OnStopTransfer?.Invoke(this, null);
        }

        /// <summary>
        /// Clears the current entries before reading, so the old tree is gone even if the read
        /// throws. A false second tuple item only adds a corruption message: the entries from the
        /// first item are still shown and become the new OriginalMenuEntries.
        /// </summary>
        public async Task ReadFromDevice()
        {
            DataContext.MenuEntries.Clear();

            Tuple<ObservableCollection<Jalvetia.RemoteControl.Entry>, bool> tuple = await _deviceAccess.ReadFromDevice();
            ObservableCollection<Jalvetia.RemoteControl.Entry> menuEntries = tuple.Item1;

            bool irConfigIsCorrupted = !tuple.Item2;
            if (irConfigIsCorrupted)
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Ir_Corrupted);
            }

            foreach (Jalvetia.RemoteControl.Entry entry in menuEntries)
            {
                DataContext.MenuEntries.Add(entry);
            }

            DataContext.OriginalMenuEntries = X1Project.Clone(DataContext.MenuEntries);
        }

        /// <summary>
        /// clear is true for OpenFile, which replaces the tree, and false for Import, which appends
        /// the file's entries after the current ones. Entries are imported into a fresh collection
        /// and then added one by one. Either way the whole result becomes OriginalMenuEntries.
        /// CheckLimits only warns here, so loading goes on past exceeded limits. A cancelled dialog
        /// changes nothing.
        /// </summary>
        private void OpenFile(bool clear)
        {
            System.Windows.Forms.OpenFileDialog openFile = new System.Windows.Forms.OpenFileDialog
            {
                Title = AppResources.Ir_LoadProject,
                Filter = AppResources.Xrp_FileFilter_Load
            };

            if (openFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (clear)
                {
                    DataContext.MenuEntries.Clear();
                }

                ObservableCollection<Jalvetia.RemoteControl.Entry> entries = new ObservableCollection<Jalvetia.RemoteControl.Entry>();

                X1Project.Import(entries, openFile.FileName, false);
                foreach (Jalvetia.RemoteControl.Entry entry in entries)
                {
                    DataContext.MenuEntries.Add(entry);
                }

                DataContext.OriginalMenuEntries = X1Project.Clone(DataContext.MenuEntries);

                CheckLimits();
            }
        }

        /// <summary>
        /// Returns true only when the user picked a file and the export ran; Upload uses false to
        /// detect a cancelled save.
        /// </summary>
        private bool SaveFile()
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                Title = AppResources.Ir_SaveProject,
                Filter = AppResources.Xrp_FileFilter_Save
            };

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                X1Project.Export(DataContext.MenuEntries, saveFileDialog.FileName, false, 1);
                DataContext.OriginalMenuEntries = X1Project.Clone(DataContext.MenuEntries);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Refuses at the node limit. The new plain menu entry goes right after the selection among
        /// its siblings; e.g. a selection at index 1 of three gives index 2. With nothing selected,
        /// it goes at the end of the top level. It is then selected and put into edit mode.
        /// </summary>
        private void AddNewEntry()
        {
            if (DataContext.CheckMaxNodes(true))
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Ir_Max_Nodes);
                return;
            }

            Jalvetia.RemoteControl.Entry entry = new Jalvetia.RemoteControl.Entry { Name = AppResources.Ir_NewMenu, Type = MenuTypeMenu };

            if (DataContext.SelectedItem == null)
            {
                DataContext.MenuEntries.Add(entry);
            }
            else
            {
                if (DataContext.SelectedItem.Parent == null)
                {
                    int selectedIndex = DataContext.MenuEntries.IndexOf(DataContext.SelectedItem) + 1;
                    if (selectedIndex > DataContext.MenuEntries.Count)
                    {
                        DataContext.MenuEntries.Add(entry);
                    }
                    else
                    {
                        DataContext.MenuEntries.Insert(selectedIndex, entry);
                    }
                }
                else
                {
                    entry.Parent = DataContext.SelectedItem.Parent;
                    int selectedIndex = DataContext.SelectedItem.Parent.Entries.IndexOf(DataContext.SelectedItem) + 1;
                    if (selectedIndex > DataContext.SelectedItem.Parent.Entries.Count)
                    {
                        DataContext.SelectedItem.Parent.Entries.Add(entry);
                    }
                    else
                    {
                        DataContext.SelectedItem.Parent.Entries.Insert(selectedIndex, entry);
                    }
                }
            }

            SelectItem(entry);
            DataContext.IsInEditMode = true;
        }

        /// <summary>
        /// Turns the selection into a plain menu node, which discards its functions, and adds a new
        /// child to it; nothing happens without a selection.
        /// </summary>
        private void AddNewSubEntry()
        {
            if (DataContext.SelectedItem != null)
            {
                if (DataContext.CheckMaxNodes(true))
                {
                    EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Ir_Max_Nodes);
                    return;
                }
                Jalvetia.RemoteControl.Entry selectedEntry = DataContext.SelectedItem;
                selectedEntry.Functions.Clear();
                selectedEntry.Type = MenuTypeMenu;

                Jalvetia.RemoteControl.Entry entry = new Jalvetia.RemoteControl.Entry { Parent = selectedEntry, Name = AppResources.Ir_NewMenu, Type = MenuTypeMenu };
                // The selection is not among its own children, so IndexOf gives -1 and the new
                // child is inserted at index 0, ahead of any existing children.
                int selectedIndex = selectedEntry.Entries.IndexOf(DataContext.SelectedItem) + 1;
                if (selectedIndex > selectedEntry.Entries.Count)
                {
                    selectedEntry.Entries.Add(entry);
                }
                else
                {
                    selectedEntry.Entries.Insert(selectedIndex, entry);
                }
                SelectItem(entry);
                DataContext.IsInEditMode = true;
            }
        }

        /// <summary>
        /// Swaps the selection with its previous sibling in whichever collection holds it, the
        /// top-level list or its parent's Entries; a first entry stays put.
        /// </summary>
        private void MoveUp()
        {
            if (DataContext.SelectedItem != null)
            {
                Jalvetia.RemoteControl.Entry entry = DataContext.SelectedItem;
                if (entry.Parent == null)
                {
                    int selectedIndex = DataContext.MenuEntries.IndexOf(entry);
                    int newIndex = selectedIndex - 1;

                    if (selectedIndex >= 0 && newIndex >= 0)
                    {
                        DataContext.MenuEntries.Move(selectedIndex, newIndex);
                    }
                }
                else
                {
                    int selectedIndex = entry.Parent.Entries.IndexOf(entry);
                    int newIndex = selectedIndex - 1;
                    if (selectedIndex >= 0 && newIndex >= 0)
                    {
                        entry.Parent.Entries.Move(selectedIndex, newIndex);
                    }
                }
                DataContext.SelectedItem = entry;
            }
        }

        /// <summary>
        /// Mirror of MoveUp: swaps the selection with its next sibling, and a last entry stays put.
        /// </summary>
        private void MoveDown()
        {
            if (DataContext.SelectedItem != null)
            {
                Jalvetia.RemoteControl.Entry entry = DataContext.SelectedItem;
                if (entry.Parent == null)
                {
                    int selectedIndex = DataContext.MenuEntries.IndexOf(entry);
                    int newIndex = selectedIndex + 1;
                    if (selectedIndex >= 0 && newIndex < DataContext.MenuEntries.Count)
                    {
                        DataContext.MenuEntries.Move(selectedIndex, newIndex);
                    }
                }
                else
                {
                    int selectedIndex = entry.Parent.Entries.IndexOf(entry);
                    int newIndex = selectedIndex + 1;
                    if (selectedIndex >= 0 && newIndex < entry.Parent.Entries.Count)
                    {
                        entry.Parent.Entries.Move(selectedIndex, newIndex);
                    }
                }
                DataContext.SelectedItem = entry;
            }
        }

        /// <summary>
        /// Outdents the selection so it directly follows its former parent among that parent's
        /// siblings; top-level entries are left alone. The parent's index is read before removal,
        /// e.g. a parent at top-level index 1 puts the entry at index 2.
        /// </summary>
        private void MoveLevelUp()
        {
            if (DataContext.SelectedItem != null && DataContext.SelectedItem.Parent != null)
            {
                Jalvetia.RemoteControl.Entry entry = DataContext.SelectedItem;
                if (DataContext.SelectedItem.Parent.Parent != null)
                {
                    Jalvetia.RemoteControl.Entry grandParent = entry.Parent.Parent;
                    int parentIndex = grandParent.Entries.IndexOf(entry.Parent) + 1;
                    DeleteMenuItem(entry);
                    if (parentIndex > grandParent.Entries.Count)
                    {
                        grandParent.Entries.Add(entry);
                    }
                    else
                    {
                        grandParent.Entries.Insert(parentIndex, entry);
                    }
                }
                else
                {
                    int parentIndex = DataContext.MenuEntries.IndexOf(DataContext.SelectedItem.Parent) + 1;
                    DataContext.SelectedItem.Parent.Entries.Remove(entry);
                    if (parentIndex > DataContext.MenuEntries.Count)
                    {
                        DataContext.MenuEntries.Add(entry);
                    }
                    else
                    {
                        DataContext.MenuEntries.Insert(parentIndex, entry);
                    }
                    entry.Parent = null;
                }

                foreach (Jalvetia.RemoteControl.Entry indentEntry in DataContext.MenuEntries)
                {
                    indentEntry.SetEntriesParent();
                }
                SelectItem(entry);
            }
        }

        /// <summary>
        /// Indents the selection: it becomes the last child of its previous sibling, and a first
        /// sibling stays put. When that previous sibling is a screen with code, a new plain menu
        /// entry is created after the selection to receive it instead.
        /// </summary>
        private void MoveLevelDown()
        {
            if (DataContext.SelectedItem != null)
            {
                Jalvetia.RemoteControl.Entry entry = DataContext.SelectedItem;

                if (entry.Parent != null)
                {
                    int indexOfEntry = entry.Parent.Entries.IndexOf(entry) - 1;
                    if (indexOfEntry >= 0)
                    {
                        if (entry.Parent.Entries[indexOfEntry].IsScreen && entry.Parent.Entries[indexOfEntry].HasCode)
                        {
                            // AddNewEntry inserts after the selection and selects the new entry.
                            // If the selection is still the entry, e.g. because the node limit
                            // stopped AddNewEntry, nothing is moved.
                            AddNewEntry();
                            if (DataContext.SelectedItem == entry)
                            {
                                return;
                            }
                            DeleteMenuItem(entry);
                            DataContext.SelectedItem.Entries.Add(entry);
                        }
                        else
                        {
                            DeleteMenuItem(entry);
                            entry.Parent.Entries[indexOfEntry].Entries.Add(entry);
                        }
                    }
                }
                else
                {
                    int indexOfEntry = DataContext.MenuEntries.IndexOf(entry) - 1;
                    if (indexOfEntry >= 0)
                    {
                        // indexOfEntry lies before the removed entry, so the removal leaves that
                        // index on the same previous sibling.
                        DeleteMenuItem(entry);
                        DataContext.MenuEntries[indexOfEntry].Entries.Add(entry);
                    }
                }

                foreach (Jalvetia.RemoteControl.Entry indentEntry in DataContext.MenuEntries)
                {
                    indentEntry.SetEntriesParent();
                }
                SelectItem(entry);
            }
        }

        /// <summary>
        /// Top-level entries are removed from MenuEntries directly; nested ones go through
        /// Entry.Delete.
        /// </summary>
        private void DeleteMenuItem(Jalvetia.RemoteControl.Entry menuItem)
        {
            if (menuItem.Parent == null)
            {
                DataContext.MenuEntries.Remove(menuItem);
            }
            else
            {
                menuItem.Delete();
            }
        }

        /// <summary>
        /// Offers to save pending edits, then clears the tree whatever the answer or the save
        /// dialog's outcome.
        /// </summary>
        private void DeleteAll()
        {
            if (DataContext.HasChanges)
            {
                if (ShowMessage(AppResources.Msg_Ir_Save_Question))
                {
                    SaveFile();
                }
            }

            DataContext.MenuEntries.Clear();
        }

        /// <summary>
        /// Applies a screen layout to the selection, only for entries marked IsScreen and only
        /// below the screen limit. Functions are cleared when switching from one layout to a
        /// different one, and kept when coming from a plain menu or reapplying the same layout;
        /// they are then padded. E.g. Remote with 15 functions switched to FunctionRemote is
        /// cleared and padded to 5.
        /// </summary>
        private void SetType(int irMenuType)
        {
            Jalvetia.RemoteControl.Entry entry = DataContext.SelectedItem;
            if (entry != null && entry.IsScreen)
            {
                if (DataContext.CheckMaxScreens(true))
                {
                    EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Ir_Max_Screens);
                    return;
                }

                if (entry.Type != MenuTypeMenu && entry.Type != irMenuType)
                {
                    entry.Functions.Clear();
                }

                entry.Type = irMenuType;
                InitScreenFunctions();
                DataContext.TextChanged();
            }
        }

        /// <summary>
        /// Plain menu entries get no padding; the six-button layout also resets ActivePageNo to 1.
        /// </summary>
        private void InitScreenFunctions()
        {
            if (DataContext.SelectedItem != null)
            {
                if (DataContext.SelectedItem.Type == MenuTypeButtons)
                {
                    int size = DataContext.PagesCount * ButtonsPerPage;
                    InitFunctions(size);
                    DataContext.ActivePageNo = 1;
                }
                else if (DataContext.SelectedItem.Type == MenuTypeRemoteFKeys)
                {
                    InitFunctions(RemoteFKeysFunctionCount);
                }
                else if (DataContext.SelectedItem.Type == MenuTypeRemote)
                {
                    InitFunctions(RemoteFunctionCount);
                }
            }
        }

        /// <summary>
        /// Only grows the list: an entry with 7 functions and a target of 5 keeps all 7. Needs a
        /// non-null SelectedItem, which its caller checks.
        /// </summary>
        private void InitFunctions(int functionCount)
        {
            Jalvetia.RemoteControl.Entry entry = DataContext.SelectedItem;
            while (entry.Functions.Count < functionCount)
            {
                entry.Functions.Add(new Function());
            }
        }

        private void DisplayProgress(object sender, int e)
        {
            OnTransferProgress?.Invoke(e);
        }

        /// <summary>
        /// Selects entry in the tree view by walking down from its root. The stack holds the path
        /// with the root on top; each level is expanded and laid out, then the matching child
        /// container is taken. entry must not be null. If the root has no container yet, nothing
        /// gets selected. If a path element is not found among an item's children, the last matched
        /// ancestor is selected instead.
        /// </summary>
        public void SelectItem(Jalvetia.RemoteControl.Entry entry)
        {
            Stack<Jalvetia.RemoteControl.Entry> path = new Stack<Jalvetia.RemoteControl.Entry>();

            Jalvetia.RemoteControl.Entry current = entry;
            while (current != null)
            {
                path.Push(current);
                current = current.Parent;
            }

            Jalvetia.RemoteControl.Entry root = entry;
            while (root.Parent != null)
            {
                root = root.Parent;
            }

            TreeViewItem tvItem = DataContext.MenuTree.ItemContainerGenerator.ContainerFromItem(root) as TreeViewItem;

            current = path.Pop();

            // The root container must show this root, otherwise nothing is selected.
            if (tvItem != null && tvItem.Header != current)
            {
                return;
            }

            while (path.Count > 0)
            {
                if (tvItem != null && !tvItem.IsExpanded)
                {
                    tvItem.IsExpanded = true;
                    // UpdateLayout makes the expanded item generate its child containers now, so
                    // ContainerFromItem below can find them.
                    tvItem.UpdateLayout();
                }

                current = path.Pop();

                if (tvItem != null)
                {
                    foreach (Jalvetia.RemoteControl.Entry item in tvItem.Items)
                    {
                        if (item == current)
                        {
                            tvItem = tvItem.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                            break;
                        }
                    }
                }
            }

            if (tvItem != null)
            {
                tvItem.IsSelected = true;
            }
        }

        #region Commands
        /// <summary>
        /// Shows a Yes/No confirmation and returns true only if the callback stored Yes before
        /// ShowNotificationDialog returned; if the callback is never invoked, the default No
        /// stands.
        /// </summary>
        private bool ShowMessage(string messageText)
        {
            ButtonResult btnResult = ButtonResult.No;

            _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, messageText, NotificationDialogButton.YesNo,
                                                              r =>
                                                              {
                                                                  btnResult = r.Result;
                                                              });
            return btnResult == ButtonResult.Yes;
        }

        /// <summary>
        /// Checks all three limits and reports each exceeded one in its own message rather than
        /// stopping at the first; true means none is exceeded.
        /// </summary>
        private bool CheckLimits()
        {
            bool everythingOk = true;
            if (DataContext.CheckMaxNodes(false))
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Ir_Max_Nodes + " " + AppResources.Msg_Ir_Unable_Write);
                everythingOk = false;
            }

            if (DataContext.CheckMaxScreens(false))
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Ir_Max_Screens + " " + AppResources.Msg_Ir_Unable_Write);
                everythingOk = false;
            }

            if (DataContext.CheckMaxLevels(false))
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_Ir_Max_Levels + " " + AppResources.Msg_Ir_Unable_Write);
                everythingOk = false;
            }

            return everythingOk;
        }

        /// <summary>
        /// Offline systems report false without touching the device; online ones block on the
        /// existence check.
        /// </summary>
        private bool ConfigExists()
        {
            bool exists = false;
            if (DataContext.IsOnlineSystem)
            {
                Task.Run(async () => exists = await _deviceAccess.DoesIrConfigExist()).Wait();
            }

            return exists;
        }

        /// <summary>
        /// True if at least one leaf anywhere below has a screen layout; the Type of entries that
        /// have children is ignored. E.g. A with children B (Type 9) and C (Type 20) gives true,
        /// and an empty collection gives false.
        /// </summary>
        private bool CheckForTypesSet(ObservableCollection<Jalvetia.RemoteControl.Entry> entries)
        {
            bool typesAreSet = false;

            foreach (Jalvetia.RemoteControl.Entry entry in entries)
            {
                if (entry.Entries.Count == 0)
                {
                    if (HasTypeSet(entry))
                    {
                        typesAreSet = true;
                    }
                }
                else
                {
                    if (CheckForTypesSet(entry.Entries))
                    {
                        typesAreSet = true;
                    }
                }
            }

            return typesAreSet;
        }

        private bool HasTypeSet(Jalvetia.RemoteControl.Entry entry)
        {
            return entry.Type == MenuTypeButtons || entry.Type == MenuTypeRemoteFKeys || entry.Type == MenuTypeRemote;
        }
        #endregion
    }
}
