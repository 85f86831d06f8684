/*
 * Gives server-side change-log text: fixed English labels for file, directory and configuration
 * actions, and empty strings for parameter names and values.
 */
using Jalvetia.Econ.Core.DataModel;
using System.Collections.Generic;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Server
{
    internal class ChangeLogHelper
    {
        /// <summary>
        /// Parameter changes, the empty action and any unlisted value all map to "".
        /// </summary>
        internal static string GetActionName(ActionType action)
        {
            switch (action)
            {
                case ActionType.binDataWritten:
                    return "Configuration changed";
                case ActionType.byteArrayWritten:
                    return "Byte array changed";
                case ActionType.fileDeleted:
                    return "File deleted";
                case ActionType.fileWritten:
                    return "File written";
                case ActionType.DirDeleted:
                    return "Directory deleted";
                case ActionType.DirectoryCheck:
                    return "Check if directory exist";
                case ActionType.DirectoryMake:
                    return "Create directory";
                case ActionType.FileCheck:
                    return "Check if file exist";
                case ActionType.bulkParamChanged:
                case ActionType.empty:
                case ActionType.paramChanged:
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns "" whatever the arguments, including null.
        /// </summary>
        internal static string GetParameterName(BaseParameter param, List<MenuModelNode> treeModel)
        {
            return "";
        }

        /// <summary>
        /// Returns "" whatever the arguments, including null.
        /// </summary>
        internal static string GetParameterValue(BaseParameter param, object val)
        {
            return "";
        }
    }
}
