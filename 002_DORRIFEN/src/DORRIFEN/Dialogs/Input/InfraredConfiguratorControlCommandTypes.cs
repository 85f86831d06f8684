namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Infrared configurator command type
    /// </summary>
    public enum InfraredConfiguratorControlCommandTypes
    {
        /// <summary>
        /// No action
        /// </summary>
        DoNothing,

        /// <summary>
        /// Load data from the wheelchair
        /// </summary>
        Download,

        /// <summary>
        /// Save data to the wheelchair
        /// </summary>
        Upload,

        /// <summary>
        /// Open data from the file
        /// </summary>
        OpenFile,

        /// <summary>
        /// Save data to the file
        /// </summary>
        SaveFile,

        /// <summary>
        /// drarodexConfig IR menu import
        /// </summary>
        Import,

        /// <summary>
        /// Create configurator menu tree
        /// </summary>
        New,

        /// <summary>
        /// Adding a new menu entry in configurator
        /// </summary>
        NewMenuEntry,

        /// <summary>
        /// Adding a new submenu entry in configurator
        /// </summary>
        NewSubMenuEntry,

        /// <summary>
        /// Deleting configurator entry
        /// </summary>
        Delete,

        /// <summary>
        /// Moving up of configurator entry
        /// </summary>
        MoveUp,

        /// <summary>
        /// Moving down of configurator entry
        /// </summary>
        MoveDown,

        /// <summary>
        /// Moving Level Up of configurator entry
        /// </summary>
        MoveLevelUp,

        /// <summary>
        /// Moving Level Down of configurator entry
        /// </summary>
        MoveLevelDown,

        /// <summary>
        /// Preview for six buttons
        /// </summary>
        SixButtons,

        /// <summary>
        /// Preview for remote
        /// </summary>
        Remote,

        /// <summary>
        /// Preview for function remote
        /// </summary>
        FunctionRemote,

        /// <summary>
        /// Close the configurator
        /// </summary>
        Close,
    }
}
