/*
 * Loads and saves a tree of Entry objects in several forms, chosen by path. An XML file with the
 * XmlExtension is handled by the Xml helper and a .CPF file by CPF.ParseIR. Any other file is a
 * line-based text project that ParseIRM reads and Save writes, and a folder tree of .IRC files is
 * read by ParseDirectory and written by the folder SaveEntry. The fileVersion field, set by a text
 * or CPF load and by Save, ties these together. At 102 and above the text form uses Entry blocks
 * with icon lines; below it, Menu blocks without icons or types above 10.
 */
namespace Jalvetia.RemoteControl
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Xml.Serialization;

    [XmlType("RemoteControlProject")]
    public class Project
    {
        #region Vars

        /// <summary>
        /// Text files at or above this version use the newer layout, and .RCM saves always use it.
        /// </summary>
        const int FileVersionRCM = 102;
        /// <summary>
        /// Stays 0 until a text or CPF load or a text save sets it; Save treats 0 as not yet known.
        /// </summary>
        int fileVersion;
        #endregion

        public Project()
        {
            Name = "New";
            Entries = new ObservableCollection<Entry>();
        }

        public Project(string path, bool menuOnly = false)
            : this()
        {
            Load(path, menuOnly);
        }

        /// <summary>
        /// With asRef the given collection is shared. Otherwise each entry is deep-copied with
        /// Clone, and a null collection leaves the project empty.
        /// </summary>
        public Project(ObservableCollection<Entry> entries, bool asRef = false)
            : this()
        {
            if (asRef)
            {
                Entries = entries;
                return;
            }

            if (entries != null)
            {
                foreach (var entry in entries)
                    Entries.Add(entry.Clone());
            }
        }

        #region Members

        /// <summary>
        /// The extension which this Project is saved as in XML form.
        /// </summary>
        [XmlIgnore]
        public virtual string XmlExtension
        {
            // IsExtension compares this with the uppercased file extension, so an override must
            // return it in upper case with the leading dot.
            get { return ".RCX"; }
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("Entry")]
        public ObservableCollection<Entry> Entries { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Name takes the full path even when loading fails. An existing file is routed by
        /// extension, and the text and folder readers add to the current Entries instead of
        /// replacing them. A path that is neither an existing file nor a folder returns false.
        /// </summary>
        public bool Load(string path, bool menuOnly = false)
        {
            Name = path;

            if (File.Exists(path))
            {
                if (IsExtension(path, XmlExtension))
                {
                    // GetType() lets a derived project deserialize as its own type, and parent
                    // links are rebuilt because the XML does not carry them.
                    Entries = ((Project)Xml.Read(path, GetType())).Entries;
                    foreach (var entry in Entries)
                        entry.SetEntriesParent();
                    return true;
                }

                else if (IsExtension(path, ".CPF"))
                {
                    // A result above zero counts as success and is kept as the file version for
                    // later saves.
                    fileVersion = CPF.ParseIR(path, Entries);
                    return fileVersion > 0;
                }

                else
                    return ParseIRM(path, menuOnly);
            }

            if (System.IO.Directory.Exists(path))
                return ParseDirectory(path, menuOnly);

            return false;
        }

        /// <summary>
        /// A path with an extension is saved as one file: XML for XmlExtension, the text form
        /// otherwise. A path without one is treated as a folder and filled by the folder SaveEntry.
        /// Always returns true.
        /// </summary>
        public bool Save(string path, bool menuOnly = false, int version = 1)
        {
            Name = System.IO.Path.GetFileNameWithoutExtension(path);
            string extension = System.IO.Path.GetExtension(path);

            if (extension != null && extension.Length > 0)
            {
                if (IsExtension(path, XmlExtension))
                {
                    Xml.Write(path, this);
                    return true;
                }

                // A project that loaded no version takes the argument (1 by default). Otherwise
                // .IRM forces 1, .RCM forces 102, and any other extension keeps the loaded
                // version. E.g. a version 1 .IRM project saved as .RCM is written with Entry
                // blocks and icons.
                if (fileVersion == 0)
                    fileVersion = version;
                else if (extension.ToUpper().Equals(".IRM"))
                    fileVersion = 1;
                else if (extension.ToUpper().Equals(".RCM"))
                    fileVersion = FileVersionRCM;

                var text = new List<string>
                    {
                        "Project:",
                        "{",
                        "Type=IR Menu Project"
                    };

                text.Add("Name=" + path);
                text.Add("FileVersion=" + fileVersion);
                text.Add("IRCodeFormatVersion=1");
                text.Add("Date=" + DateTime.Now);
                // The last header item carries embedded line breaks, so WriteAllLines puts
                // "Scrambled=off", "}" and an empty line on separate lines. This makes the ninth
                // line the bare brace that ParseIRM checks for; the Name line holds the full path,
                // and ParseIRM only checks its prefix.
                text.Add("Scrambled=off\r\n}\r\n");

                foreach (var entry in Entries)
                    SaveEntry(text, entry, menuOnly);

                text.Add(string.Empty);
                System.IO.File.WriteAllLines(path, text.ToArray());
            }
            else
            {
                if (!System.IO.Directory.Exists(path))
                    System.IO.Directory.CreateDirectory(path);

                foreach (var entry in Entries)
                    SaveEntry(entry, System.IO.Path.Combine(path, entry.Name), menuOnly);
            }

            return true;
        }

        /// <summary>
        /// Writes one folder per entry that has code somewhere below it. Unless menuOnly is set, it
        /// saves each function under its label with the .IRC and .XRF extensions. The result is not
        /// used by callers.
        /// </summary>
        bool SaveEntry(Entry entry, string path, bool menuOnly)
        {
            if (!entry.HasCode)
                return false;

            if (!System.IO.Directory.Exists(path))
                System.IO.Directory.CreateDirectory(path);

            foreach (var entryEntry in entry.Entries)
                SaveEntry(entryEntry, System.IO.Path.Combine(path, entryEntry.Name), menuOnly);

            if (!menuOnly)
            {
                foreach (var function in entry.Functions)
                {
                    function.Save(System.IO.Path.Combine(path, function.Label + ".IRC"), 1, false);
                    function.Save(System.IO.Path.Combine(path, function.Label + ".XRF"), 1, false);
                }
            }

            return true;
        }

        /// <summary>
        /// Appends one block per entry, indented two spaces per level, then recurses into the
        /// children with level + 1. Entries with no name, children or functions are skipped.
        /// </summary>
        void SaveEntry(List<string> lines, Entry entry, bool menuOnly, int level = 0)
        {
            if (string.IsNullOrEmpty(entry.Name) && entry.Entries.Count == 0 && entry.Functions.Count == 0)
                return;

            string offset = new string(' ', level * 2);
            bool hasEntries = false;

            List<string> labels = new List<string>();
            List<List<string>> codes = new List<List<string>>();

            foreach (var function in entry.Functions)
            {
                hasEntries = true;

                // A null function still takes a slot, with an empty label and no codes, so the
                // numbering of later labels and codes does not shift.
                if (function == null)
                {
                    labels.Add(string.Empty);
                    codes.Add(new List<string>());
                }
                else
                {
                    labels.Add(function.Label);
                    codes.Add(function.HexStrings);
                }
            }

            // Below version 102, entries with a type above 10 are left out together with their
            // whole subtree.
            if (entry.Type > 10 && fileVersion < FileVersionRCM)
                return;

            // The block opener carries an embedded line break, producing a type line and a "{"
            // line that ParseIRM skips together.
            lines.Add(offset + (fileVersion < FileVersionRCM ? "Menu" : "Entry") + ":" + "\r\n" + offset + "{");
            lines.Add(offset + "Name=" + entry.Name);
            lines.Add(offset + "Level=" + level);
            lines.Add(offset + "ScreenType=" + entry.Type);

            if (fileVersion >= FileVersionRCM)
            {
                var icon = entry.Icon;

                // A missing icon is written as a new text icon, so every newer block has both icon
                // lines.
                if (icon == null)
                    icon = new Icon(IconType.Text);

                lines.Add(offset + "IconNo=" + (int)icon.Type);
                lines.Add(offset + "IconOverlay=" + icon.Label);
            }
            int labelCounter = 0;

            // Types below 20 number title, subtitle and function labels in one sequence.
            // KeyField6/12 put Title in Label1, User2/4 also put SubTitle in Label2, and the
            // function labels follow.
            if (entry.Type < 20)
            {
                bool hasSubTitle = entry.Type == EntryType.User2 ||
                                     entry.Type == EntryType.User4;

                if (((entry.Type == EntryType.KeyField6) ||
                    (entry.Type == EntryType.KeyField12)) |
                    hasSubTitle)
                {
                    labelCounter++;
                    lines.Add(offset + "Label1=" + entry.Title);
                }

                if (hasSubTitle)
                {
                    labelCounter++;
                    lines.Add(offset + "Label2=" + entry.SubTitle);
                }

                foreach (var label in labels)
                {
                    labelCounter++;
                    lines.Add(offset + "Label" + labelCounter + "=" + label);
                }

                // Entries with functions are padded with empty labels through Label13; e.g. a
                // User2 entry with three functions writes Label1 to Label5, then Label6 to Label13
                // empty.
                if (hasEntries && fileVersion > 0 && entry.Type < 20)
                {
                    labelCounter++;

                    for (int i = labelCounter; i <= 13; i++)
                        lines.Add(offset + "Label" + i + "=");
                }
            }
            else
            {
                // Types 20 and up write Title and SubTitle as named lines and number the function
                // labels from 1.
                if (entry.Title != null)
                    lines.Add(offset + "Title=" + entry.Title);

                if (entry.SubTitle != null)
                    lines.Add(offset + "SubTitle=" + entry.SubTitle);

                foreach (var label in labels)
                {
                    labelCounter++;
                    lines.Add(offset + "Label" + labelCounter + "=" + label);
                }
            }

            // Codes are numbered by function position, not by label number: in a User2 entry the
            // function written as Label3 has its codes as IRCode1_1, IRCode1_2 and so on. Empty
            // code strings are skipped but keep their index.
            if (!menuOnly)
            {
                labelCounter = 0;
                foreach (var code in codes)
                {
                    labelCounter++;
                    for (int index = 1; index <= code.Count; index++)
                    {
                        var str = code[index - 1];
                        if (!string.IsNullOrEmpty(str))
                            lines.Add(offset + "IRCode" + labelCounter + "_" + index + "=" + str);
                    }
                }
            }

            lines.Add(offset + "}");

            // Children are written only for entries without functions, so an entry that has both
            // leaves its children out of the text form.
            if (!hasEntries)
                foreach (var subEntry in entry.Entries)
                    SaveEntry(lines, subEntry, menuOnly, level + 1);
        }

        /// <summary>
        /// A path without an extension gives false. The comparison is exact after upper-casing, so
        /// ext must be upper case with its dot.
        /// </summary>
        bool IsExtension(string path, string ext)
        {
            string extension = System.IO.Path.GetExtension(path);
            return extension.Length > 0 && extension.ToUpper().Equals(ext);
        }

        /// <summary>
        /// Turns a folder tree into Menu entries. The folder given first (level 0) gets no entry of
        /// its own, and its subfolders become top-level entries. Folders with no .IRC file anywhere
        /// below them are skipped.
        /// </summary>
        bool ParseDirectory(string path, bool menuOnly, int level = 0)
        {
            if (!HasCodes(path))
                return false;

            string entryName = System.IO.Path.GetFileName(path.TrimEnd(System.IO.Path.DirectorySeparatorChar));
            Entry entry = new Entry(entryName);

            if (level > 0)
            {
                if (level == 1)
                    Entries.Add(entry);
                else if (level > 1)
                {
                    // Relies on the sorted depth-first walk: the latest entry at the level above
                    // is the parent. E.g. at level 3 the new entry goes under the last child of
                    // the last top-level entry.
                    var parent = Entries[Entries.Count - 1];
                    for (int i = 2; i < level; i++)
                        parent = parent.Entries[parent.Entries.Count - 1];
                    parent.Entries.Add(entry);
                }
            }

            entry.Type = EntryType.Menu;

            var directories = new List<string>(System.IO.Directory.GetDirectories(path));
            var files = new List<string>(System.IO.Directory.GetFiles(path, "*.IRC"));

            directories.Sort();
            foreach (var dir in directories)
                ParseDirectory(dir, menuOnly, level + 1);

            // The root folder's own .IRC files are not read, and menuOnly stops before any file is
            // turned into a function.
            if (level < 1 | menuOnly)
                return true;

            files.Sort();
            foreach (var file in files)
            {
                var function = new Function(file);

                // Strips a leading copy of the folder name and one underscore, so in folder TV the
                // label TV_Power becomes Power; a label equal to the folder name is kept whole.
                if (function.Label.StartsWith(entryName) && function.Label.Length > entryName.Length)
                {
                    function.Label = function.Label.Substring(entryName.Length);

                    if (function.Label.StartsWith("_"))
                        function.Label = function.Label.Substring(1);
                }

                entry.Functions.Add(function);
            }

            return true;
        }

        /// <summary>
        /// Depth-first search that returns true as soon as any folder at or below path holds a .IRC
        /// file.
        /// </summary>
        bool HasCodes(string path)
        {
            var directories = new List<string>(System.IO.Directory.GetDirectories(path));

            foreach (var dir in directories)
            {
                if (HasCodes(dir))
                    return true;
            }

            var files = new List<string>(System.IO.Directory.GetFiles(path, "*.IRC"));
            return files.Count > 0;
        }

        /// <summary>
        /// Returns false, changing nothing, unless the first nine lines match the header Save
        /// writes. An opener ending in Menu: or Entry: (by version), followed by a brace line,
        /// starts an entry. Key lines then fill it in, and a closing brace flushes its buffered
        /// codes; lines outside a block are ignored. Keys are found with Contains in a fixed order,
        /// so that order decides which key a line is read as.
        /// </summary>
        bool ParseIRM(string path, bool menuOnly)
        {
            string[] lines = System.IO.File.ReadAllLines(path);

            if (lines.Length >= 9 &&
                lines[0].Equals("Project:") &&
                lines[1].Equals("{") &&
                lines[2].Equals("Type=IR Menu Project") &&
                lines[3].StartsWith("Name=") &&
                lines[4].StartsWith("FileVersion=") &&
                lines[5].Equals("IRCodeFormatVersion=1") &&
                lines[6].StartsWith("Date=") &&
                lines[7].StartsWith("Scrambled=") &&
                lines[8].Equals("}"))
            {
                fileVersion = int.Parse(lines[4].Substring("FileVersion=".Length));
                string entryElement = fileVersion < FileVersionRCM ? "Menu" : "Entry";
                Entry entry = null;
                int labelOffset = 1;
                bool hasSubTitle = false;
                string prevTag = string.Empty;
                List<string> codes = new List<string>();
                // Holds the latest entry at each depth of the current branch; index i is the
                // parent for an entry at file level i + 1.
                List<Entry> entryHierarchy = new List<Entry> { null };

                for (int index = 9; index < lines.Length; index++)
                {
                    string str = lines[index];

                    if (str.EndsWith(entryElement + ":") && lines[index + 1].EndsWith("{"))
                    {
                        // The new entry is attached to the tree only when its Level line arrives.
                        entry = new Entry();
                        labelOffset = 1;
                        hasSubTitle = false;
                        index++;
                    }
                    else if (entry != null)
                    {
                        if (str.Contains("Name="))
                        {
                            entry.Name = GetValue(str);
                        }
                        else if (str.Contains("Level="))
                        {
                            // File level 0 becomes 1 and starts a new top-level entry and branch.
                            // E.g. Level=2 after a Level=1 entry gives 3 with a branch of two, so
                            // the entry is appended and takes branch[1], the latest level-1 entry,
                            // as its parent.
                            int level = int.Parse(GetValue(str)) + 1;

                            if (level > 1)
                            {
                                if (level <= entryHierarchy.Count)
                                {
                                    entryHierarchy[level - 1] = entry;
                                    // Drops the deeper slots so a later, deeper entry cannot
                                    // attach to a stale branch.
                                    for (int i = entryHierarchy.Count; i > level; i--)
                                        entryHierarchy.RemoveAt(entryHierarchy.Count - 1);
                                }
                                else if (level > entryHierarchy.Count)
                                {
                                    entryHierarchy.Add(entry);
                                }

                                level--;
                                entry.Parent = entryHierarchy[level - 1];
                                entry.Parent.Entries.Add(entry);
                            }
                            else
                            {
                                entryHierarchy.Clear();
                                entryHierarchy.Add(entry);

                                Entries.Add(entry);
                            }
                        }
                        else if (str.Contains("ScreenType="))
                        {
                            entry.Type = int.Parse(GetValue(str));

                            // labelOffset maps file label numbers to function positions. These
                            // types use 0, so Label1 is function 1. User2 and User4 use 2, so
                            // Label1 and Label2 give title and subtitle and Label3 is function 1.
                            // Other types keep 1, so their Label1 is the title. The ScreenType
                            // line must come before the labels, as Save writes it.
                            switch (entry.Type)
                            {
                                case EntryType.NotSet:
                                case EntryType.Standard2:
                                case EntryType.Standard4:
                                case EntryType.MouseIR:
                                case EntryType.Menu:
                                case EntryType.MouseBT:
                                case EntryType.Direct:
                                case EntryType.Tractor:
                                case EntryType.ClickToPhone:
                                case EntryType.PlayStation:
                                case EntryType.Click2Phone:
                                    labelOffset = 0;
                                    break;

                                case EntryType.User2:
                                case EntryType.User4:
                                    labelOffset = 2;
                                    break;
                            }
                        }
                        else if (str.Contains("IconNo="))
                        {
                            entry.Icon = new Icon((IconType)int.Parse(GetValue(str)));
                        }
                        else if (str.Contains("IconOverlay="))
                        {
                            // Relies on the IconNo line coming first, as Save writes it.
                            entry.Icon.Label = GetValue(str);
                        }
                        else if (str.Contains("Label"))
                        {
                            int start = str.IndexOf("Label") + "Label".Length;
                            int count = str.IndexOf("=") - start;
                            int labelIndex = int.Parse(str.Substring(start, count)) - labelOffset;
                            string value = GetValue(str);

                            // Empty values add nothing, so the padding lines up to Label13 create
                            // no functions.
                            if (value.Length > 0)
                            {
                                if (labelIndex > 0)
                                {
                                    // Pads with empty functions so the label lands at its position
                                    // even when earlier labels were empty.
                                    for (int i = entry.Functions.Count; i < labelIndex; i++)
                                        entry.Functions.Add(new Function());

                                    entry.Functions[labelIndex - 1].Label = value;
                                }
                                else if (hasSubTitle)
                                {
                                    entry.SubTitle = value;
                                }
                                else
                                {
                                    hasSubTitle = true;
                                    entry.Title = value;
                                }
                            }
                        }
                        else if (str.Contains("IRCode") && !menuOnly)
                        {
                            // Codes are buffered per tag, the text before the first underscore
                            // such as IRCode3. They are flushed to the previous tag's function
                            // when the tag changes. On the first code the buffer is still empty,
                            // so nothing is flushed. Each value loses its first four characters
                            // before buffering.
                            string tag = str.Substring(0, str.IndexOf("_")).Trim();

                            if (!tag.Equals(prevTag))
                            {
                                AddCode(entry, codes, prevTag);
                                prevTag = tag;
                            }

                            codes.Add(GetValue(str).Substring(4));
                        }
                        else if (str.EndsWith("}"))
                        {
                            // Flushes the last tag's codes and ends the block.
                            AddCode(entry, codes, prevTag);

                            entry = null;
                            prevTag = string.Empty;
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds each buffered code to the function numbered by the tag, padding with empty
        /// functions first; e.g. IRCode3 targets Functions[2]. An empty buffer adds nothing and
        /// leaves the tag unparsed, and the buffer is cleared for the next tag.
        /// </summary>
        void AddCode(Entry entry, List<string> codes, string tag)
        {
            for (int index = 0; index < codes.Count; index++)
            {
                int position = int.Parse(tag.Substring(6)) - 1;

                for (int i = entry.Functions.Count; i <= position; i++)
                    entry.Functions.Add(new Function());

                entry.Functions[position].Codes.Add(new Code(codes[index]));
            }

            codes.Clear();
        }

        /// <summary>
        /// Returns everything after the first '=', so a value may itself contain '='; a line
        /// without one is returned whole.
        /// </summary>
        string GetValue(string line)
        {
            return line.Substring(line.IndexOf("=") + 1);
        }
        #endregion
    }
}
