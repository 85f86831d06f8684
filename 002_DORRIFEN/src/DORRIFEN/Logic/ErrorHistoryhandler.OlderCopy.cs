/*
 * Builds the list of error-log file entries to preload for the device at a given path.
 * GenerateErrorHandlerPreloadList strips the wildcard file pattern from the path and creates one
 * entry each for SYSEXC01.XL through SYSEXC10.XL under what remains. Sort then puts the entries
 * into slots by number, rotates them around the last gap, drops empty slots and reverses the
 * result. If Sort throws, the exception text is passed to MessageHandler and the unsorted list is
 * returned.
 */
namespace DORRIFEN.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Jalvetia.Econ.Core;
    using Jalvetia.Econ.Core.Logic;


    /// <summary>
    /// Error Hadler Helper Class
    /// </summary>
    public class ErrorHistoryhandler
    {
        /// <summary>
        /// Id set on every generated entry.
        /// </summary>
        public const string ERRORDATA_KEY = "SysExc";

        public ErrorHistoryhandler()
        { }

        /// <summary>
        /// Generate a Preloadlist for the ErrorHadler sorted from oldest to latest
        /// </summary>
        /// <param name="aPreloadPath">Filepath</param>
        /// <returns>Sorted List</returns>
        public List<FilePreloadContent> GenerateErrorHandlerPreloadList(string aPreloadPath)
        {
            List<FilePreloadContent> errorFileList = new List<FilePreloadContent>();

            // The pattern is removed case-insensitively, so "C:\dev\sysexc*.xl" leaves "C:\dev\".
            // aPreloadPath must not be null.
            string path = aPreloadPath.Replace("SYSEXC*.XL", string.Empty, StringComparison.OrdinalIgnoreCase);

            for (int i = 0; i < 10; i++)
            {
                // {1} is the path and {0:00} is the number. i = 0 gives "SYSEXC01.XL" and i = 9
                // gives "SYSEXC10.XL".
                errorFileList.Add(new FilePreloadContent() { Id = ERRORDATA_KEY, Filename = string.Format("{1}SYSEXC{0:00}.XL", i + 1, path), LoadedFromCache = false });
            }

            var res= errorFileList.Aggregate(string.Empty, (current, content) => current + content.Filename);

            try
            {
                errorFileList = this.Sort(errorFileList, path);
            }
            catch(Exception e)
            {
                MessageHandler.EconEnvironment.EconMessage(MessageHandler.MessageType.Error, "Sam's Empty Exception: " + e?.ToString());
            }
            return errorFileList;
        }

        /// <summary>
        /// Sorting method
        /// </summary>
        /// <param name="aErrorFileList">Unsorted List</param>
        /// <param name="aPath">Path to device</param>
        /// <returns>Sorted list</returns>
        public List<FilePreloadContent> Sort(List<FilePreloadContent> aErrorFileList, string aPath)
        {
            // Slot i holds each entry named SYSEXC{i:00}.XL, or null when no entry has that name.
            // Every match is added, so a duplicated name adds more than one entry.
            List<FilePreloadContent> temp = new List<FilePreloadContent>();
            for (int i = 1; i <= 10; i++)
            {
                bool filled = false;
                foreach (FilePreloadContent content in aErrorFileList)
                {
                    // Equals is an ordinal, case-sensitive match. aPath must therefore equal the
                    // exact prefix the names were built with.
                    string neededFilename = aPath + "SYSEXC" + i.ToString("00") + ".XL";
                    if (content.Filename.Equals(neededFilename))
                    {
                        filled = true;
                        temp.Add(content);
                    }
                }
                if (!filled)
                {
                    temp.Add(null);
                }
            }
            int emptyIndex = 0;

            // Records the last index whose slot is empty while the next one is filled. With slot 4
            // empty and slots 5 to 10 filled, emptyIndex is 3.
            for (int i = 0; i < 9; i++)
            {
                if (temp[i] == null && temp[i + 1] != null)
                {
                    emptyIndex = i;
                }
            }

            // A value of 0 means there is no such gap, or the gap is at the first slot, and no
            // rotation happens. Otherwise the order becomes slots emptyIndex..9, then
            // 0..emptyIndex-1. For example, 4(empty), 5..10, 1, 2, 3.
            if (emptyIndex != 0)
            {
                List<FilePreloadContent> temp2 = new List<FilePreloadContent>();
                for( int x = emptyIndex; x < 10; x++)
                {
                    temp2.Add(temp[x]);
                }
                for (int y = 0; y < emptyIndex; y++)
                {
                    temp2.Add(temp[y]);
                }
                temp = temp2;
            }

            List<FilePreloadContent> noEmptyIndex = new List<FilePreloadContent>();
            foreach (FilePreloadContent content in temp)
            {
                if(content != null)
                    noEmptyIndex.Add(content);
            }

            // With the gap example above, the result is 3, 2, 1, 10…5. With all ten names present,
            // as GenerateErrorHandlerPreloadList produces, the list is simply reversed, starting
            // with SYSEXC10.
            noEmptyIndex.Reverse();

            return noEmptyIndex;
        }
    }
}
