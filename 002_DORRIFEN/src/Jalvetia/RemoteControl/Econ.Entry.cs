/*
 * Models one node of a menu tree: each Entry holds an integer type code, display texts, child
 * entries and functions. The attributes map it to XML, with children and functions written as
 * repeated elements. Parent links and Icon stay out of the XML, so after deserializing a tree
 * SetEntriesParent must run on each root before Level, MaxLevel or Delete give correct answers.
 * The counting and depth queries recurse through Entries, while the ShouldSerialize methods decide
 * which empty texts still reach the XML.
 */
namespace Jalvetia.RemoteControl
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.IO;

    [Serializable]
    public class Entry
    {
        public Entry() 
            : this(string.Empty)
        { }

        public Entry(string name)
            : this(name, EntryType.NotSet)
        { }

        /// <summary>
        /// Entries and Functions start empty here, so they are never null for a freshly built
        /// entry. A given parent is only stored, not added to its Entries, so the caller must add
        /// this entry there itself.
        /// </summary>
        public Entry(string name, int type, string title = "", Entry parent = null)
        {
            this.Name = name;
            this.Type = type;
            Entries = new ObservableCollection<Entry>();
            Functions = new ObservableCollection<Function>();
            Title = title;
            SubTitle = string.Empty;
            this.Parent = parent;
        }

        #region Members

        [XmlAttribute]
        public int Type { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Title { get; set; }

        [XmlAttribute]
        public string SubTitle { get; set; }

        /// <summary>
        /// Kept as a string and written as the DirectSend attribute only when non-empty, per
        /// ShouldSerializeIsDirectSendActive.
        /// </summary>
        [XmlAttribute("DirectSend")]
        public string IsDirectSendActive { get; set; }

        [XmlIgnore]
        public Icon Icon { get; set; }

        [XmlElement("Entry")]
        public ObservableCollection<Entry> Entries { get; set; }

        [XmlElement("Function")]
        public ObservableCollection<Function> Functions { get; set; }

        #endregion

        #region Non Serialized

        [XmlIgnore]
        public Entry Parent { get; set; }

        /// <summary>
        /// True for a leaf with any type set, including a Menu entry that has no children yet.
        /// </summary>
        [XmlIgnore]
        public bool IsScreen
        {
            get
            {
                return Entries.Count == 0 && Type != EntryType.NotSet;
            }
        }

        /// <summary>
        /// Searches depth-first and stops at the first function, in this entry or any descendant,
        /// that reports code.
        /// </summary>
        [XmlIgnore]
        public bool HasCode
        {
            get
            {
                foreach (var function in Functions)
                    if (function.HasCode)
                        return true;

                foreach (var entry in Entries)
                    if (entry.HasCode)
                        return true;

                return false;
            }
        }

        [XmlIgnore]
        public bool HasLabel
        {
            get
            {
                foreach (var function in Functions)
                    if (!string.IsNullOrEmpty(function.Label))
                        return true;

                return false;
            }
        }

        /// <summary>
        /// Counts this entry plus its ancestors, so a root is 1 and its child 2; without parent
        /// links every entry reports 1.
        /// </summary>
        [XmlIgnore]
        public int Level
        {
            get
            {
                int level = 1;

                var parent = Parent;
                while (parent != null)
                {
                    parent = parent.Parent;
                    level++;
                }

                return level;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// XmlSerializer calls this to decide on the Title attribute: an empty Title is omitted
        /// unless the type is User2, User4, KeyField6, KeyField12 or 20 and up, which always keep
        /// the slot.
        /// </summary>
        public bool ShouldSerializeTitle()
        {
            return
                !string.Empty.Equals(Title) ||
                Type == EntryType.User2 ||
                Type == EntryType.User4 ||
                Type == EntryType.KeyField6 ||
                Type == EntryType.KeyField12 ||
                Type >= 20;
        }

        public bool ShouldSerializeSubTitle()
        {
            return
                !string.Empty.Equals(SubTitle) ||
                Type == EntryType.User2 ||
                Type == EntryType.User4;
        }

        public bool ShouldSerializeIsDirectSendActive()
        {
            return !string.IsNullOrEmpty(IsDirectSendActive);
        }

        /// <summary>
        /// Deep-copies the whole object graph with a binary serialization round trip through
        /// memory, so every object it reaches must be marked Serializable.
        /// </summary>
        public Entry Clone()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            formatter.Serialize(stream, this);
            stream.Seek(0, SeekOrigin.Begin);
            return (Entry)formatter.Deserialize(stream);
        }

        /// <summary>
        /// Only entries with a parent can be removed this way; root entries live in Project.Entries
        /// and return false. The removed entry keeps its Parent value.
        /// </summary>
        public bool Delete()
        {
            return Parent != null ? Parent.Entries.Remove(this) : false;
        }

        /// <summary>
        /// Sets Parent on every descendant; this entry's own Parent is left as it is.
        /// </summary>
        public void SetEntriesParent()
        {
            SetEntriesParent(this);
        }

        /// <summary>
        /// Counts Menu entries in the subtree, this one included; e.g. a menu with one menu child
        /// and two screens gives 2.
        /// </summary>
        public int NodesCount()
        {
            int count = Entries.Aggregate(0, (current, entry) => current + NodesCount(entry));

            if (Type == EntryType.Menu)
                count++;

            return count;
        }

        /// <summary>
        /// Counts subtree entries whose type is neither Menu nor NotSet, this one included.
        /// </summary>
        public int ScreensCount()
        {
            int count = Entries.Aggregate(0, (current, entry) => current + ScreensCount(entry));

            if (Type != EntryType.Menu && Type != EntryType.NotSet)
                count++;

            return count;
        }

        /// <summary>
        /// Returns the deepest Level among leaf descendants, or 0 when there are no children, since
        /// the appended 0 keeps Max from failing on an empty sequence. E.g. child A as a leaf
        /// (level 2) and child B holding leaf C (level 3) give 3.
        /// </summary>
        public int MaxLevel()
        {
            return Entries.Select(MaxLevel)
               .Concat(new[] { 0 })
               .Max();
        }
        #endregion
        #region Helpers

        void SetEntriesParent(Entry entry)
        {
            foreach (var entryEntry in entry.Entries)
            {
                entryEntry.Parent = entry;
                SetEntriesParent(entryEntry);
            }
        }

        int NodesCount(Entry entry)
        {
            int count = entry.Entries.Aggregate(0, (current, subEntry) => current + NodesCount(subEntry));

            if (entry.Type == EntryType.Menu)
                count++;

            return count;
        }

        int ScreensCount(Entry entry)
        {
            int count = entry.Entries.Aggregate(0, (current, subEntry) => current + ScreensCount(subEntry));

            if (entry.Type != EntryType.Menu && entry.Type != EntryType.NotSet)
                count++;

            return count;
        }

        /// <summary>
        /// A leaf answers with its own Level; otherwise the result is the largest among its
        /// children, which depends on parent links being set.
        /// </summary>
        int MaxLevel(Entry entry)
        {
            int count = entry.Entries
                .Select(MaxLevel)
                .Concat(new[] { 0 })
                .Max();

            if (entry.Entries.Count == 0)
                return entry.Level;

            return count;
        }
        #endregion
    }

    /// <summary>
    /// Plain int constants rather than an enum, so Entry.Type can hold any number, and some names
    /// share a value (None with NotSet, Folder with Menu). Project writes codes below 20 as
    /// numbered label lines and codes of 20 and up with Title and SubTitle lines.
    /// </summary>
    public class EntryType
    {
        public const int NotSet = 0;
        public const int Standard2 = 1;
        public const int Standard4 = 3;
        public const int User2 = 2;
        public const int User4 = 4;
        public const int KeyField6 = 5;
        public const int KeyField12 = 6;
        public const int MouseIR = 7;
        public const int Menu = 9;
        public const int MouseBT = 10;
        public const int Direct = 11;
        public const int Tractor = 12;
        public const int ClickToPhone = 13;
        public const int PlayStation = 14;
        public const int Click2Phone = 15;
        /// <summary>
        /// Folder and the X1 screen types take the X1EntryType values; the X1 screens are 20 and up,
        /// so they keep their title slot.
        /// </summary>
        public const int None = NotSet;
        public const int Folder = Menu;
        public const int Grid = 20;
        public const int Remote = 21;
        public const int Dashboard = 22;
        /// <summary>
        /// Standard editor types that X1Project turns into 6-button grids or drops.
        /// </summary>
        public const int Button = 23;
        public const int Keypad = 24;
        public const int Table = 25;
        public const int List = 26;
        public const int Spin = 27;
        public const int Gear = 28;
        public const int Toggle = 29;
        public const int Radio = 30;
        public const int Text = 31;
        public const int Data = 32;
        public const int Info = 33;
        public const int Input = 34;
        public const int Separator = 35;
    }
}
