/*
 * Converts a tree of Entry objects to and from an IR protobuf configuration made of a menu,
 * screens and code sets, and reshapes entry types when project files are imported or exported.
 * Each static method wraps the caller's entries in a temporary X1Project and runs one instance
 * pass on it. ConvertPB resets the id counters and the current code set, then ConvertEntry
 * recurses depth-first and shares them across the whole tree. UnconvertPB stores the configuration
 * and code sets so that GetIRScreen and GetIRCode can resolve ids. UnconvertEntry sets codeSetId
 * for each screen before its buttons are read, because GetIRCode searches only that set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Jalvetia.RemoteControl;
using belviVel;

namespace Jalvetia.Econ.Core.Logic.RemoteControl
{
    /// <summary>
    /// Project subclass whose XML type name comes from the attribute. The private properties and
    /// fields below hold state for a single ConvertPB or UnconvertPB pass.
    /// </summary>
    [XmlType("X1RemoteControlProject")]
    public class X1Project : Project
    {
        public X1Project()
        {}

        public X1Project(ObservableCollection<Entry> entries, bool asReference = false)
            : base(entries, asReference)
        { }

        [XmlIgnore]
        public override string XmlExtension
        {
            // Export compares the upper-cased extension of the target path with this value, so
            // ".xrp" also counts as a match.
            get { return ".XRP"; }
        }

        /// <summary>
        /// Configuration being filled by ConvertPB or read by UnconvertPB; GetIRScreen searches its
        /// irScreens.
        /// </summary>
        private IRConfiguration IRConfiguration
        { get; set; }

        /// <summary>
        /// ConvertPB appends one set per screen here; UnconvertCodes returns early when this is
        /// null.
        /// </summary>
        private List<IRCodeSet> IRCodeSets
        { get; set; }

        /// <summary>
        /// Code set of the screen currently being converted; ConvertButton writes codes only while
        /// it is non-null.
        /// </summary>
        private IRCodeSet IRCodeSet
        { get; set; }

        /// <summary>
        /// Running menu index across the whole tree. It is pre-incremented, so the first menu entry
        /// gets 1.
        /// </summary>
        private uint index;
        /// <summary>
        /// Last assigned screen id; the first screen gets 1.
        /// </summary>
        private uint screenId;
        /// <summary>
        /// While converting, it starts at a fixed value and each new set takes the next number.
        /// While unconverting, it holds the current screen's irCodeSetId.
        /// </summary>
        private uint codeSetId;
        /// <summary>
        /// Reset to 0 for every new code set, so code ids are unique only within one set.
        /// </summary>
        private uint codeId;

        /// <summary>
        /// Indices 0–4 hold the control labels and 5–14 the digits. ConvertEntry uses RemoteButton
        /// value + 1 as a 1-based function number, and ConvertEntriesTypeFromX1 splits remotes
        /// using this same order.
        /// </summary>
        public static readonly string[] RemoteButtonLabels =
		{
		    "On Off",
		    "Channel Up",
		    "Channel Down",
		    "Volume Up",
		    "Volume Down",
		    "0",
		    "1",
		    "2",
		    "3",
		    "4",
		    "5",
		    "6",
		    "7",
		    "8",
		    "9"
		};

        //
        // *** static methods ***
        //

        static public bool Export(ObservableCollection<Entry> entries, string path, bool menuOnly = false, int version = 1)
        {
            X1Project project = new X1Project(entries);

            string extension = Path.GetExtension(path);
            // For example, "a.xrp" keeps the X1 types, "a.xml" is converted to standard types, and
            // a path with no extension is saved unconverted.
            if (!string.IsNullOrEmpty(extension) && !extension.ToUpper().Equals(project.XmlExtension))
            {
                project.ConvertEntriesTypeFromX1(); // convert entries from the extended type of X1
            }
            return project.Save(path, menuOnly, version);
        }

        static public bool Import(ObservableCollection<Entry> entries, string path, bool menuOnly = false)
        {
            bool ok = false;
            if (entries != null)
            {
                X1Project project = new X1Project();
                // Conversion and copying run only when Load succeeds; entries are then replaced by
                // whatever the project holds.
                ok = project.Load(path, menuOnly);
                if (!ok)
                {
                    return ok;
                }
                // Conversion runs before copying, so entry types the protocol does not support are
                // already removed when the caller's collection is refilled.
                project.ConvertEntriesTypeToX1(); // convert entries to standard type of X1
                // The caller's collection is cleared and refilled in place rather than replaced.
                entries.Clear();
                foreach (var entry in project.Entries)
                {
                    entries.Add(entry);
                }
            }
            return ok;
        }

        static public ObservableCollection<Entry> Clone(ObservableCollection<Entry> source)
        {
            // Deep copy through a BinaryFormatter round trip. Every type reachable from the
            // entries must be marked serializable, or Serialize throws.
            using (Stream objectStream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(objectStream, source);
                // Serialize leaves the position at the end of the stream. Without this rewind,
                // Deserialize would start reading at the end.
                objectStream.Seek(0, SeekOrigin.Begin);
                return (ObservableCollection<Entry>) formatter.Deserialize(objectStream);
            }
        }

        static public bool Equals(ObservableCollection<Entry> entries1, ObservableCollection<Entry> entries2)
        {
            // Both wrapper projects are built the same way and differ only in Entries. Equality is
            // therefore textual equality of the serialized entries, so entry order matters.
            X1Project project1 = new X1Project();
            project1.Entries = entries1;
            X1Project project2 = new X1Project();
            project2.Entries = entries2;
            string text1 = Xml.WriteToString(project1);
            string text2 = Xml.WriteToString(project2);
            return text1.Equals(text2);
        }

        static public void SetEntriesParent(ObservableCollection<Entry> entries)
        {
            foreach (var entry in entries)
            {
                entry.SetEntriesParent();
            }
        }

        static public bool ConvertPB(ObservableCollection<Entry> entries, IRConfiguration configuration, List<IRCodeSet> codes)
        {
            X1Project project = new X1Project();
            project.Entries = entries;
            // The instance ConvertPB always returns true, so this returns false only if an
            // exception escapes.
            bool ok = project.ConvertPB(configuration, codes);
            return ok;
        }

        static public bool UnconvertPB(ObservableCollection<Entry> entries, IRConfiguration configuration, List<IRCodeSet> codes)
        {
            bool ok = false;
            if (entries != null)
            {
                X1Project project = new X1Project();

                // If UnconvertEntry throws, the exception leaves before Clear, and the caller's
                // entries stay untouched. A false result still replaces them.
                ok = project.UnconvertPB(configuration, codes);
                entries.Clear();
                foreach (var entry in project.Entries)
                {
                    entries.Add(entry);
                }
            }
            return ok;
        }

        // 
        // *** private methods ***
        //

        /// <summary>
        /// Convert the types of entries to standard values.
        /// </summary>
        private void ConvertEntriesTypeFromX1(ObservableCollection<Entry> entries = null)
        {
            // A null argument means the project's root entries; recursive calls pass each entry's
            // children.
            if (entries == null)
            {
                entries = Entries;
            }
            // Children are converted before their parent. Pages created below for a grid are added
            // after that child pass, so they are not converted again.
            foreach (var entry in entries)
            {
                //
                // Process sub entries
                //
                ConvertEntriesTypeFromX1(entry.Entries);

                if (entry.Type == (int) EntryType.Grid)
                {
                    // multi 6-Buttons
                    int pages = ((entry.Functions.Count - 1)/6) + 1;
                    // Integer division truncates toward zero. With 14 functions, (13/6)+1 = 3
                    // pages. With 6 functions, 1 page. With 0 functions, (-1/6)+1 = 1 page, so the
                    // grid just becomes a Button.
                    if (pages > 1)
                    {
                        // The "?" placeholder is replaced per page; for example, with 3 pages the
                        // second title reads "6-Buttons [2/3]".
                        string title = "6-Buttons [?/" + pages + "]";
                        // A multi-page grid becomes a folder whose children are Button pages. Each
                        // page is created with the grid's title and has the grid as parent.
                        entry.Type = (int)EntryType.Folder;
                        //
                        // 1. Page
                        //
                        Entry page = new Entry(title.Replace("?", "1"), (int) EntryType.Button, entry.Title, entry);
                        entry.Entries.Add(page);
                        // This branch runs only when there are at least 7 functions, so indices
                        // 0–5 exist.
                        for (int i = 0; i < 6; i++)
                        {
                            page.Functions.Add(entry.Functions[i]);
                        }
                        //
                        // 2. Page
                        //
                        page = new Entry(title.Replace("?", "2"), (int) EntryType.Button, entry.Title, entry);
                        entry.Entries.Add(page);
                        int count = entry.Functions.Count;
                        // The second page takes indices 6 up to the smaller of Count and 12. With
                        // 14 functions, it gets 6–11.
                        if (count > 12)
                        {
                            count = 12;
                        }
                        for (int i = 6; i < count; i++)
                        {
                            page.Functions.Add(entry.Functions[i]);
                        }
                        //
                        // 3. Page
                        //
                        if (pages > 2)
                        {
                            // No fourth page is built: every function from index 12 on goes here.
                            // With 20 functions, this page holds 8 functions, and the titles read
                            // "/4".
                            page = new Entry(title.Replace("?", "3"), (int) EntryType.Button, entry.Title, entry);
                            entry.Entries.Add(page);
                            for (int i = 12; i < entry.Functions.Count; i++)
                            {
                                page.Functions.Add(entry.Functions[i]);
                            }
                        }
                        // The copied functions now live on the pages, so the folder itself keeps
                        // no functions and no title.
                        entry.Functions.Clear();
                        entry.Title = null;
                    }
                    else
                    {
                        entry.Type = (int)EntryType.Button;
                    }
                }
                else if (entry.Type == (int) EntryType.Remote)
                {
                    // 3 -Remotes
                    entry.Type = (int) EntryType.Folder;
                    // A remote becomes a folder with two children and requires at least 15
                    // functions, or indexing throws. Functions 0–4 (the controls) go to "Function
                    // Remote".
                    Entry remote = new Entry("Function Remote", (int) EntryType.Button, entry.Title, entry);
                    entry.Entries.Add(remote);
                    for (int i = 0; i <= 4; i++)
                    {
                        remote.Functions.Add(entry.Functions[i]);
                    }
                    remote = new Entry("Number Remote", (int) EntryType.Keypad, entry.Title, entry);
                    entry.Entries.Add(remote);
                    // The keypad gets the digits 1–9 (indices 6–14) first, then 0 (index 5),
                    // giving 1…9,0 order.
                    for (int i = 6; i <= 14; i++)
                    {
                        remote.Functions.Add(entry.Functions[i]);
                    }
                    remote.Functions.Add(entry.Functions[5]);
                    entry.Functions.Clear();
                    entry.Title = null;
                }
                else if (entry.Type == (int) EntryType.Dashboard)
                {
                    // A dashboard becomes a plain Button and keeps its functions and title.
                    entry.Type = (int) EntryType.Button;
                }
                
            }
        }

        /// <summary>
        /// Convert the types of entries to standard values.
        /// </summary>
        private void ConvertEntriesTypeToX1(ObservableCollection<Entry> entries = null)
        {
            if (entries == null)
            {
                entries = Entries;
            }
            // Unsupported entries are collected and removed after the loop. Removing from an
            // ObservableCollection while enumerating it would throw InvalidOperationException.
            var removals = new ObservableCollection<Entry>();
            foreach (var entry in entries)
            {
                //
                // Process sub entries
                //
                ConvertEntriesTypeToX1(entry.Entries);

                // These types all become grids; any type not listed here or below is left as it
                // is, apart from its children being converted.
                if (entry.Type == (int)EntryType.Table ||
                    entry.Type == (int)EntryType.List ||
                    entry.Type == (int)EntryType.Spin ||
                    entry.Type == (int)EntryType.Gear ||
                    entry.Type == (int)EntryType.Toggle ||
                    entry.Type == (int)EntryType.Button ||
                    entry.Type == (int)EntryType.Keypad)
                {
                    // 4x6-Buttons
                    entry.Type = (int)EntryType.Grid;
                    // A grid always gets at least one function, so an empty entry becomes one
                    // blank button.
                    if (entry.Functions.Count == 0)
                    {
                        //
                        // 6-Buttons with no functions not allowed!
                        //
                        entry.Functions.Add(new Function());
                    }
                    // Pads to a multiple of 6. With 7 functions, (6-1)%6 = 5, giving 12. With 6
                    // functions, the result is 0. With 1 function, it is 5.
                    int missingButtons = (6 - (entry.Functions.Count%6))%6;
                    for (int i = 0; i < missingButtons; i++ )
                    {
                        //
                        // The other tools need complete pages!
                        //
                        entry.Functions.Add(new Function());
                    }
                }
                else if (entry.Type == (int)EntryType.Radio ||
                         entry.Type == (int)EntryType.Text ||
                         entry.Type == (int)EntryType.Data ||
                         entry.Type == (int)EntryType.Info ||
                         entry.Type == (int)EntryType.Input ||
                         entry.Type == (int)EntryType.Separator)
                {
                    //
                    // Functions not supported in the current protocol!
                    //
                    removals.Add(entry);
                }
            }
            // Removed entries are dropped together with their already converted children.
            foreach (var entry in removals)
            {
                //
                // Remove unsupported entries from list!
                //
                entries.Remove(entry);
            }
        }

        /// <summary>
        /// Unconvert the command data sets into the function entries.
        /// </summary>
        private bool UnconvertPB(IRConfiguration configuration, List<IRCodeSet> codes)
        {   
            // This stays true unless a call to UnconvertEntry clears it through the shared ref
            // parameter.
            bool ok = true;

            // unconvert into entries
            Name = "Unconverted 'proto buffer'";
            // Stored so that GetIRScreen and GetIRCode can resolve ids during the recursion.
            IRConfiguration = configuration;
            IRCodeSets = codes;
            Entries.Clear();
            // Each top-level menu entry becomes one top-level Entry, in the same order.
            foreach (var irMenuEntry in IRConfiguration.irMenu.menuEntry)
            {
                Entries.Add(UnconvertEntry(irMenuEntry, ref ok));
            }

            return ok;
        }

        /// <summary>
        /// Unconvert a command data set into a function entry.
        /// </summary>
        private Entry UnconvertEntry(IRMenuEntry menuEntry, ref bool ok, Entry parent = null)
        {
            // The menu text becomes the entry name only when it is specified; otherwise the name
            // is empty.
            var entry = new Entry(menuEntry.textSpecified ? menuEntry.text : string.Empty);
            entry.Parent = parent;
            // A screen reference makes a screen entry, a submenu makes a folder with converted
            // children, and anything else becomes an empty folder.
            if (menuEntry.irScreen != null &&
                menuEntry.irScreen.irScreenIdSpecified)
            {
                // GetIRScreen throws when no screen has this id.
                var irScreen = GetIRScreen(menuEntry.irScreen.irScreenId);
                if (irScreen != null &&
                    irScreen.screenTypeSpecified)
                {
                    // An unrecognised screen type maps to None. None matches none of the branches
                    // below, so it ends in the exception thrown further down.
                    switch(irScreen.screenType)
                    {
                        case (uint)IrScreenType.IRSCREENTYPE_6_BUTTON:
                            entry.Type = (int)EntryType.Grid;
                            break;
                        case (uint)IrScreenType.IRSCREENTYPE_REMOTE:
                            entry.Type = (int)EntryType.Remote;
                            break;
                        case (uint)IrScreenType.IRSCREENTYPE_FUNCTION_REMOTE:
                            entry.Type = (int)EntryType.Dashboard;
                            break;
                        default:
                            entry.Type = (int)EntryType.None;
                            break;
                    }
                    // This must be set before the buttons are converted: GetIRCode, reached
                    // through UnconvertButton, searches only the code set with this id.
                    codeSetId = irScreen.irCodeSetId;
                    if (entry.Type == (int)EntryType.Grid &&
                       irScreen.screen6Button != null)
                    {
                        var screen6Button = irScreen.screen6Button;

                        entry.Title = screen6Button.title;

                        bool gridOk = true;
                        int count = 0;
                        // Before each page, blank functions are added up to 6 × page index, so
                        // each page starts at a multiple of 6. For example, if page 1 yields 4
                        // functions, 2 blanks are added before page 2. The last page is not
                        // padded.
                        foreach (var page in screen6Button.pages)
                        {
                            // prepare functions to be loaded
                            for (int i = entry.Functions.Count; i < count; i++)
                            {
                                entry.Functions.Add(new Function());
                            }

                            // UnconvertButton6 adds no function for a missing or text-less button;
                            // once one fails, the remaining buttons of this grid are skipped.
                            gridOk = gridOk && UnconvertButton6(page.button1, entry);
                            gridOk = gridOk && UnconvertButton6(page.button2, entry);
                            gridOk = gridOk && UnconvertButton6(page.button3, entry);
                            gridOk = gridOk && UnconvertButton6(page.button4, entry);
                            gridOk = gridOk && UnconvertButton6(page.button5, entry);
                            gridOk = gridOk && UnconvertButton6(page.button6, entry);
                            count += 6;
                        }
                        // A grid failure also marks the whole conversion as failed, because ok is
                        // shared with sibling entries through the ref.
                        ok = ok && gridOk;
                    }
                    else
                    if (entry.Type == (int)EntryType.Remote &&
                        irScreen.screenRemote != null)
                    {
                        entry.Title = irScreen.screenRemote.title;
                        // Each of the 15 buttons adds a function labelled from RemoteButtonLabels,
                        // even when the button is absent. This keeps positions aligned with
                        // ConvertEntry's fixed numbers. After one failure, the remaining calls are
                        // skipped by short-circuit evaluation.
                        ok = UnconvertRemoteButton(entry, irScreen.screenRemote.onOff, RemoteButtonLabels[(int)RemoteButton.OnOff]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.channelUp, RemoteButtonLabels[(int)RemoteButton.ChannelUp]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.channelDown, RemoteButtonLabels[(int)RemoteButton.ChannelDown]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.volumeUp, RemoteButtonLabels[(int)RemoteButton.VolumeUp]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.volumeDown, RemoteButtonLabels[(int)RemoteButton.VolumeDown]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.number0, RemoteButtonLabels[(int)RemoteButton.Number0]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.number1, RemoteButtonLabels[(int)RemoteButton.Number1]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.number2, RemoteButtonLabels[(int)RemoteButton.Number2]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.number3, RemoteButtonLabels[(int)RemoteButton.Number3]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.number4, RemoteButtonLabels[(int)RemoteButton.Number4]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.number5, RemoteButtonLabels[(int)RemoteButton.Number5]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.number6, RemoteButtonLabels[(int)RemoteButton.Number6]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.number7, RemoteButtonLabels[(int)RemoteButton.Number7]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.number8, RemoteButtonLabels[(int)RemoteButton.Number8]);
                        ok = ok && UnconvertRemoteButton(entry, irScreen.screenRemote.number9, RemoteButtonLabels[(int)RemoteButton.Number9]);

                        if(irScreen.screenRemote.isDirectSendActiveSpecified)
                        {                        
                            // Stored as "True" or "False"; ConvertEntry reads it back with
                            // bool.Parse.
                            entry.IsDirectSendActive = 
                                irScreen.screenRemote.isDirectSendActive.ToString();

                        }
                    }
                    else
                    if (entry.Type == (int)EntryType.Dashboard &&
                       irScreen.screenFunctionRemote != null)
                    {
                        // A function remote has only the five control buttons, labelled with the
                        // first five labels.
                        entry.Title = irScreen.screenFunctionRemote.title;
                        ok = UnconvertFunctionRemoteButton(entry, irScreen.screenFunctionRemote.onOff, RemoteButtonLabels[(int)RemoteButton.OnOff]);
                        ok = ok && UnconvertFunctionRemoteButton(entry, irScreen.screenFunctionRemote.channelUp, RemoteButtonLabels[(int)RemoteButton.ChannelUp]);
                        ok = ok && UnconvertFunctionRemoteButton(entry, irScreen.screenFunctionRemote.channelDown, RemoteButtonLabels[(int)RemoteButton.ChannelDown]);
                        ok = ok && UnconvertFunctionRemoteButton(entry, irScreen.screenFunctionRemote.volumeUp, RemoteButtonLabels[(int)RemoteButton.VolumeUp]);
                        ok = ok && UnconvertFunctionRemoteButton(entry, irScreen.screenFunctionRemote.volumeDown, RemoteButtonLabels[(int)RemoteButton.VolumeDown]);
                    }
                    else
                    {
                        // Reached for type None, or when the screen's matching content object is
                        // missing.
                        throw new Exception("'IRScreen' #" + irScreen.irScreenId + " not defined!");
                    }
                }
                else
                {
                    throw new Exception("Type of 'IRScreen' #" + irScreen.irScreenId + " not defined!");
                }
            }
            else
            if (menuEntry.submenu != null)
            {
                entry.Type = (int)EntryType.Folder;
                foreach (var subMenuEntry in menuEntry.submenu.menuEntry)
                {
                    entry.Entries.Add(UnconvertEntry(subMenuEntry, ref ok, entry));
                }
            }
            else
            {
                // An entry without a screen or a submenu becomes a childless folder. ConvertEntry
                // writes such a folder back without a submenu.
                entry.Type = (int)EntryType.Folder;
            }
            return entry;
        }

        /// <summary>
        /// Unconvert a command data set of a '6-Button' into an entry page.
        /// </summary>
        private bool UnconvertButton6(IRScreen6ButtonPageButton button, Entry entry)
        {
            // Returns true without converting anything when there is nothing to convert; otherwise
            // returns UnconvertButton's result.
            bool ok = (button == null || !button.textSpecified);
            if(!ok)
            {
                ok = UnconvertButton(entry, button.text, button.irCodeReference);
            }
            return ok;
        }

        /// <summary>
        /// Unconvert a '3-Remote' command data set of a 'IRScreenRemoteButton' into an entry page.
        /// </summary>
        private bool UnconvertRemoteButton(Entry entry, IRScreenRemoteButton button, string label)
        {
            // A missing button still yields a labelled function with no codes, because a null
            // reference skips the code lookup.
            bool ok = UnconvertButton(entry, label, (button != null) ? button.irCodeReference : null);
            return ok;
        }

        /// <summary>
        /// Unconvert a '3-Remote' command data set of a 'IRScreenFunctionRemoteButton' into an entry page.
        /// </summary>
        private bool UnconvertFunctionRemoteButton(Entry entry, IRScreenFunctionRemoteButton button, string label)
        {
            bool ok = UnconvertButton(entry, label, (button != null) ? button.irCodeReference : null);
            return ok;
        }

        /// <summary>
        /// Unconvert a 'IRCodeReference' into an entry page.
        /// </summary>
        private bool UnconvertButton(Entry entry, string label, IRCodeReference codes)
        {
            // The function is added even when the code lookup fails, so button positions stay
            // aligned.
            bool ok = true;
            Function function = new Function();
            function.Label = label;
            if(codes != null &&
               codes.irCodeIdSpecified)
            {
                ok = UnconvertCodes(codes.irCodeId, function);
                if(!ok)
                {
                    // A failed lookup resets the id in the input configuration to 0.
                    // UnconvertCodes treats id 0 as "no code", so a later pass over the same data
                    // takes that path.
                    codes.irCodeId = 0;
                }
            }
            entry.Functions.Add(function);
            return ok;
        }

        /// <summary>
        /// Unconvert a 'IRCode' into a function.
        /// </summary>
        private bool UnconvertCodes(uint id, Function function)
        {
            // With no code sets, or with id 0, the function is left without codes and the result
            // is still true. Only a failed lookup returns false.
            if (IRCodeSets != null &&
                id != 0)
            {
                IRCode irCode = null;
                try
                {
                    irCode = GetIRCode(id);
                }
                catch(Exception)
                {
                    return false;
                }
                function.Repetition = irCode.multiCodeRepetition;
                int c = 0;
                // c advances only when a code is appended, so Codes[c] is the code just added,
                // provided Codes started empty.
                foreach (var singleCode in irCode.irSingleCode)
                {
                    // A single code is skipped unless its repetition, frequency and pause fields
                    // are all specified.
                    if(singleCode.repetitionCountSpecified &&
                       singleCode.carrierFrequencySpecified &&
                       singleCode.framePauseDurationSpecified)
                    {
                        // Stored frequencies are ten times the editor value, with truncating
                        // division. For example, 380 and 385 both read as 38.
                        var code = new Code(singleCode.repetitionCount, singleCode.carrierFrequency / 10, singleCode.framePauseDuration, (List<Frame>)null);
                        // A missing code type becomes Standard. A type that is present but neither
                        // RC5 nor RC6 becomes Unknown.
                        code.Type = singleCode.codeTypeSpecified ?
                            UnconvertCodeType(singleCode.codeType) : CodeType.Standard;
                        // When the toggle flag is absent, it defaults to true for RC5 and RC6
                        // codes and false otherwise.
                        code.Toggle = singleCode.considerToggleBitSpecified ?
                            singleCode.considerToggleBit : ((code.Type == CodeType.RC5) || (code.Type == CodeType.RC6));
                        function.Codes.Add(code);
                        foreach (var singleFrame in singleCode.irFrame)
                        {
                            // Frames without a repetition count are dropped.
                            if (singleFrame.repetitionCountSpecified)
                            {
                                function.Codes[c].Frames.Add(new Frame(singleFrame.repetitionCount, singleFrame.pulseTiming));
                            }
                        }
                        ++c;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the identified IRScreen by ID.
        /// </summary>
        private IRScreen GetIRScreen(uint id)
        {
            // The first screen with a matching id wins; the method throws when there is none.
            foreach (var irScreen in IRConfiguration.irScreens)
            {
                if (irScreen.irScreenIdSpecified &&
                    irScreen.irScreenId == id)
                {
                    return irScreen;
                }
            }
            throw new Exception("'IRScreen' #" + id + " not found!");
        }

        /// <summary>
        /// Returns the identified IRCode by ID.
        /// </summary>
        private IRCode GetIRCode(uint id)
        {
            // Searches only the sets whose id equals codeSetId, in list order, and returns the
            // first code with a matching id. It throws if none is found.
            foreach (var irCodeSet in IRCodeSets)
            {
                if (irCodeSet.idSpecified &&
                    irCodeSet.id == codeSetId)
                {
                    foreach (var irCode in irCodeSet.irCode)
                    {
                        if (irCode.idSpecified &&
                            irCode.id == id)
                        {
                            return irCode;
                        }
                    }
                }
            }
            throw new Exception("'IRCode' #" + id + " not found!");
        }

        /// <summary>
        /// Convert the function entries into a command data set.
        /// </summary>
        private bool ConvertPB(IRConfiguration configuration, List<IRCodeSet> codes)
        {
            // The counters restart on every call, so ids in a new configuration start again from
            // their initial values.
            index = 0;
            screenId = 0;
            codeSetId = 0x8FA00001;
            codeId = 0;
            IRConfiguration = configuration;
            IRCodeSets = codes;
            IRCodeSet = null;

            // Any existing menu is replaced. irScreens and the code set list are appended to, not
            // cleared.
            configuration.irMenu = new IRSubMenu();
            foreach(var entry in Entries)
            {
                var menuEntry = ConvertEntry(entry);
                // ConvertEntry returns null for a non-folder entry without functions; such entries
                // are left out of the menu.
                if (menuEntry != null)
                {
                    IRConfiguration.irMenu.menuEntry.Add(menuEntry);
                }
            }

            return true;
        }

        /// <summary>
        /// Convert an entry into a command data set.
        /// </summary>
        private IRMenuEntry ConvertEntry(Entry entry)
        {
            var menuEntry = new IRMenuEntry();
            // Pre-increment in depth-first pre-order: a folder gets its index before its children,
            // so top-level A with children B and C gives 1, 2, 3.
            menuEntry.index = ++index;
            menuEntry.text = entry.Name;

            // validate function exist
            if (entry.Functions.Count > 0)
            {
                // Any entry with functions becomes a screen whatever its type, and its child
                // entries are not converted. A type other than Grid, Remote or Dashboard gets a
                // screen and a code set with no screen type or content.
                menuEntry.irScreen = new IRScreenReference();
                menuEntry.irScreen.irScreenId = ++screenId;
                var irScreen = new IRScreen();
                IRConfiguration.irScreens.Add(irScreen);
                irScreen.irScreenId = screenId;
                //
                // Prepare standard formats
                //
                IRCodeSet = new IRCodeSet();
                // Every screen gets its own code set, and code ids restart at 1 within it.
                IRCodeSet.id = ++codeSetId;
                IRCodeSets.Add(IRCodeSet);
                codeId = 0;

                irScreen.irCodeSetId = codeSetId;
                if (entry.Type == (int)EntryType.Grid)
                {
                    //
                    // 6-Button screen
                    //
                    int count = 6;              // count of buttons per page

                    // Index of the last page. With 13 functions, (12/6) = 2, so three pages are
                    // built. The third page has button1 set and the rest null.
                    int last = (entry.Functions.Count - 1) / count;
                    irScreen.screenType = (uint)IrScreenType.IRSCREENTYPE_6_BUTTON;
                    irScreen.screen6Button = new IRScreen6Button();
                    irScreen.screen6Button.title = entry.Title;
                    for (int ix = 0; ix <= last; ix++)
                    {
                        // count of functions including pages' functions
                        int n = ix * count;

                        var page = new IRScreen6ButtonPage();
                        page.button1 = ConvertButton6(entry, n + 1);
                        page.button2 = ConvertButton6(entry, n + 2);
                        page.button3 = ConvertButton6(entry, n + 3);
                        page.button4 = ConvertButton6(entry, n + 4);
                        page.button5 = ConvertButton6(entry, n + 5);
                        page.button6 = ConvertButton6(entry, n + 6);
                        irScreen.screen6Button.pages.Add(page);
                    }
                }
                else if (entry.Type == (int)EntryType.Remote)
                {
                    //
                    // 3-Remote screen
                    //
                    irScreen.screenType = (uint)IrScreenType.IRSCREENTYPE_REMOTE;
                    irScreen.screenRemote = new IRScreenRemote();
                    irScreen.screenRemote.title = entry.Title;
                    // ConvertRemoteButton numbers functions from 1, hence the +1. Positions beyond
                    // the function count give null buttons.
                    irScreen.screenRemote.onOff = ConvertRemoteButton(entry, (int)RemoteButton.OnOff + 1);
                    irScreen.screenRemote.channelUp = ConvertRemoteButton(entry, (int)RemoteButton.ChannelUp + 1);
                    irScreen.screenRemote.channelDown = ConvertRemoteButton(entry, (int)RemoteButton.ChannelDown + 1);
                    irScreen.screenRemote.volumeUp = ConvertRemoteButton(entry, (int)RemoteButton.VolumeUp + 1);
                    irScreen.screenRemote.volumeDown = ConvertRemoteButton(entry, (int)RemoteButton.VolumeDown + 1);
                    irScreen.screenRemote.number0 = ConvertRemoteButton(entry, (int)RemoteButton.Number0 + 1);
                    irScreen.screenRemote.number1 = ConvertRemoteButton(entry, (int)RemoteButton.Number1 + 1);
                    irScreen.screenRemote.number2 = ConvertRemoteButton(entry, (int)RemoteButton.Number2 + 1);
                    irScreen.screenRemote.number3 = ConvertRemoteButton(entry, (int)RemoteButton.Number3 + 1);
                    irScreen.screenRemote.number4 = ConvertRemoteButton(entry, (int)RemoteButton.Number4 + 1);
                    irScreen.screenRemote.number5 = ConvertRemoteButton(entry, (int)RemoteButton.Number5 + 1);
                    irScreen.screenRemote.number6 = ConvertRemoteButton(entry, (int)RemoteButton.Number6 + 1);
                    irScreen.screenRemote.number7 = ConvertRemoteButton(entry, (int)RemoteButton.Number7 + 1);
                    irScreen.screenRemote.number8 = ConvertRemoteButton(entry, (int)RemoteButton.Number8 + 1);
                    irScreen.screenRemote.number9 = ConvertRemoteButton(entry, (int)RemoteButton.Number9 + 1);

                    if(!string.IsNullOrEmpty(entry.IsDirectSendActive))
                    {
                        // bool.Parse accepts "True" or "False" in any letter case and throws
                        // FormatException for other text.
                        irScreen.screenRemote.isDirectSendActive = bool.Parse(entry.IsDirectSendActive);
                    }
                }
                else if (entry.Type == (int)EntryType.Dashboard)
                {
                    //
                    // Function remote screen
                    //
                    irScreen.screenType = (uint)IrScreenType.IRSCREENTYPE_FUNCTION_REMOTE;
                    irScreen.screenFunctionRemote = new IRScreenFunctionRemote();
                    irScreen.screenFunctionRemote.title = entry.Title;
                    irScreen.screenFunctionRemote.onOff = ConvertFunctionRemoteButton(entry, (int)RemoteButton.OnOff + 1);
                    irScreen.screenFunctionRemote.channelUp = ConvertFunctionRemoteButton(entry, (int)RemoteButton.ChannelUp + 1);
                    irScreen.screenFunctionRemote.channelDown = ConvertFunctionRemoteButton(entry, (int)RemoteButton.ChannelDown + 1);
                    irScreen.screenFunctionRemote.volumeUp = ConvertFunctionRemoteButton(entry, (int)RemoteButton.VolumeUp + 1);
                    irScreen.screenFunctionRemote.volumeDown = ConvertFunctionRemoteButton(entry, (int)RemoteButton.VolumeDown + 1);
                }
            }
            else 
            if (entry.Type == (int)EntryType.Folder)
            {
                // only for folder is it acceptable to do not have any functions
                if (entry.Entries.Count > 0)
                {
                    // A folder with children gets a submenu. A folder without children gives a
                    // menu entry with neither screen nor submenu.
                    menuEntry.submenu = new IRSubMenu();
                    foreach (var entry1 in entry.Entries)
                    {
                        var menuEntry1 = ConvertEntry(entry1);
                        if (menuEntry1 != null)
                        {
                            menuEntry.submenu.menuEntry.Add(menuEntry1);
                        }
                    }
                }
            }
            else
            {
                // A non-folder entry without functions has no representation and is dropped by the
                // caller.
                menuEntry = null;
            }
                        
            return menuEntry;
        }

        /// <summary>
        /// Convert an entry into a command set of a '6-Button' page entry.
        /// </summary>
        private IRScreen6ButtonPageButton ConvertButton6(Entry entry, int number)
        {
            // number is 1-based. A position past the last function gives null, which
            // UnconvertButton6 treats as a missing button.
            if(number > entry.Functions.Count)
            {
                // break conversion
                return null;
            }
            var button = new IRScreen6ButtonPageButton();
            button.irCodeReference = new IRCodeReference();
            // Only six-button pages store the label as button text.
            button.text = ConvertButton(entry.Functions[number - 1], button.irCodeReference);
            return button;
        }

        /// <summary>
        /// Convert an entry into a command set of a '3-Remote' button.
        /// </summary>
        private IRScreenRemoteButton ConvertRemoteButton(Entry entry, int number)
        {
            if (number > entry.Functions.Count)
            {
                // break conversion
                return null;
            }
            var button = new IRScreenRemoteButton();
            button.irCodeReference = new IRCodeReference();
            // The label is not written for remote buttons; on reading, labels come from
            // RemoteButtonLabels instead.
            ConvertButton(entry.Functions[number - 1], button.irCodeReference);
            return button;
        }

        /// <summary>
        /// Convert an entry into a command set of a function remote button.
        /// </summary>
        private IRScreenFunctionRemoteButton ConvertFunctionRemoteButton(Entry entry, int number)
        {
            if (number > entry.Functions.Count)
            {
                // break conversion
                return null;
            }
            var button = new IRScreenFunctionRemoteButton();
            button.irCodeReference = new IRCodeReference();
            ConvertButton(entry.Functions[number - 1], button.irCodeReference);
            return button;
        }

        /// <summary>
        /// Convert a function into a command set.
        /// </summary>
        private string ConvertButton(Function function, IRCodeReference codeRef)
        {
            // A code is written only while a screen's code set is active and the function has a
            // code. Otherwise the reference gets no id.
            if (IRCodeSet != null &&
                function.HasCode)
            {
                // The same id goes into the reference and into the IRCode, linking the button to
                // its code within the current set.
                codeRef.irCodeId = ++codeId;
                var irCode = new IRCode();
                irCode.multiCodeRepetition = function.Repetition;
                foreach (var code in function.Codes)
                {
                    var irSingleCode = new IRSingleCode();
                    irSingleCode.codeType = ConvertCodeType(code.Type);
                    // The toggle flag is written only for RC5 and RC6; every other type is written
                    // as false.
                    irSingleCode.considerToggleBit = ((code.Type == CodeType.RC5) || (code.Type == CodeType.RC6)) ?
                        code.Toggle : false;
                    // This multiplies by 10, the inverse of the division in UnconvertCodes; for
                    // example, 38 is written as 380.
                    irSingleCode.carrierFrequency = (uint)(code.Frequency*10);
                    irSingleCode.repetitionCount = (uint)code.Repetition;
                    irSingleCode.framePauseDuration = (uint)code.FramePause;
                    foreach (var frame in code.Frames)
                    {
                        var irFrame = new IRFrame();
                        irFrame.repetitionCount = (uint)frame.Repetition;
                        foreach (var time in frame.Times)
                        {
                            irFrame.pulseTiming.Add((uint)time);
                        }
                        irSingleCode.irFrame.Add(irFrame);
                    }
                    irCode.irSingleCode.Add(irSingleCode);
                }
                irCode.id = codeId;
                IRCodeSet.irCode.Add(irCode);
            }
            return function.Label;
        }

        /// <summary>
        /// Convert the code format into an enabler format.
        /// </summary>
        private IrCodeType ConvertCodeType(CodeType type)
        {
            // Every type other than RC5 and RC6 is written as standard. UnconvertCodeType reads
            // standard back as Unknown, so a Standard code returns as Unknown.
            switch(type)
            {
                case CodeType.RC5:
                    return IrCodeType.IRCT_RC5;
                case CodeType.RC6:
                    return IrCodeType.IRCT_RC6;
                default:
                    return IrCodeType.IRCT_STANDARD;
            }
        }

        /// <summary>
        /// Convert the code format into an editor format.
        /// </summary>
        private CodeType UnconvertCodeType(IrCodeType type)
        {
            switch(type)
            {
                case IrCodeType.IRCT_RC5:
                    return CodeType.RC5;
                case IrCodeType.IRCT_RC6:
                    return CodeType.RC6;
                default:
                    return CodeType.Unknown;
            }
        }
    }

}
