namespace Jalvetia.RemoteControl
{
    /// <summary>
    /// Screen kinds of an imported device file; Util stores them as the entry's type, so they take
    /// the EntryType values of the same layouts (the file format gives no other source for them).
    /// </summary>
    public enum ScreenType
    {
        MainMenu = EntryType.Standard2,
        WildCard_2 = EntryType.User2,
        Color_4 = EntryType.Standard4,
        WildCard_4 = EntryType.User4,
        Color_6 = EntryType.KeyField6,
        Number_13 = EntryType.KeyField12,
        ThreeButton = 8,
        Submenu = EntryType.Menu
    }

    /// <summary>
    /// Device family in the first word of an imported device file.
    /// </summary>
    public enum Device
    {
        V1 = 1,
        VX = 2
    }
}
