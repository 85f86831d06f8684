using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// Handles errorhistory fom the econ devices
    /// </summary>
    public class ErrorHistoryHandler
    {
        /// <summary>
        /// Key for Filecache for FileHistory
        /// </summary>
        public const string ERRORDATA_KEY = "SysExc"; 
        
        /// <summary>
        /// Intitialices a new Instance of ErrorHistoryHandler
        /// </summary>
        public ErrorHistoryHandler()
        {

        }

        /// <summary>
        /// Creates a sorted filename list in the folder of the aPreloadpath
        /// </summary>
        /// <param name="aPreloadPath">the path eg: /mnt/User/SysExc*.xl</param>
        public List<FilePreloadContent> GenerateErrorHandlerPreloadList(string aPreloadPath)
        {
            List<FilePreloadContent> preloadList =  new List<FilePreloadContent>();
            // The replace ignores case, so the pattern may be in any case; it leaves just
            // the folder.
            string path = Regex.Replace(aPreloadPath, Regex.Escape("SYSEXC*.XL"), string.Empty, RegexOptions.IgnoreCase);

            //create 10 entries
            for(int i = 0; i < 10; i++)
            {
                // Always makes slots 01 to 10, e.g. path + "SYSEXC01.XL", whether or not the files
                // exist.
                preloadList.Add(new FilePreloadContent()
                {
                    Id = ERRORDATA_KEY,
                    Filename = string.Format("{1}SYSEXC{0:00}.XL", i + 1, path),
                    LoadedFromCache = false
                });
            }

            // The result is discarded; this call has no effect.
            preloadList.Aggregate(string.Empty, (current, content) => current + content.Filename);

            //sort entries by timestamp
            try
            {
                // If sorting throws, the unsorted list is returned.
                preloadList = Sort(preloadList, path);
            }
            catch(Exception e)
            {
                EconLogger.Log.Error(e);
            }


            return preloadList;
        }

        /// <summary>
        /// Sorts a Errorfilelist
        /// </summary>
        /// <param name="aErrorFileList">List to sort</param>
        public List<FilePreloadContent> Sort(List<FilePreloadContent> aErrorFileList, string aPath)
        {
            // Files are treated as a ring of ten slots written in turn; the slot after a gap marks
            // the oldest file.
            List<FilePreloadContent> sortedErrorFileList = new List<FilePreloadContent>();
            //Filenames are need to be in order, otherwise this method will not work.
            for(int i = 1; i <= 10; i++)
            {
                bool found = false;

                foreach(FilePreloadContent content in aErrorFileList)
                {
                    string fileName = aPath + "SYSEXC" + i.ToString("00") + ".XL";

                    //check if list entry exists
                    if (content.Filename.Equals(fileName))
                    {
                        //entry found
                        found = true;
                        //add to sorted list
                        sortedErrorFileList.Add(content);
                    }
                }

                //if entry not found
                if (!found)
                {
                    //add dummy entry
                    sortedErrorFileList.Add(null);
                }
            }

            //find hole in sequence
            int position = 0;
            // The last null that is followed by an entry wins. Position 0 means no rotation,
            // including the case where slot 1 is the only gap.
            for(int i = 0; i < sortedErrorFileList.Count - 1; i++)
            {
                //find position, where an entry is null and the next is full
                if (sortedErrorFileList[i] == null && sortedErrorFileList[i + 1] != null)
                {
                    position = i;
                }
            }

            // Rotates so the sequence starts at the gap, e.g. gap at slot 4 gives order 4..10,
            // 1..3.
            if(position != 0)
            {
                List<FilePreloadContent> erg = new List<FilePreloadContent>();

                //add preloadContents from  position to the end
                for(int i = position; i < 10; i++)
                {
                    // Assumes exactly ten slots, which the loop above always builds.
                    erg.Add(sortedErrorFileList[i]);
                }

                //add preloadContents from the beginning to the position
                for(int i = 0; i < position; i++)
                {
                    erg.Add(sortedErrorFileList[i]);
                }

                sortedErrorFileList = erg;
            }

            // remove empty entries
            List<FilePreloadContent> result = new List<FilePreloadContent>();
            foreach (FilePreloadContent item in sortedErrorFileList)
            {
                if (item != null)
                {
                    result.Add(item);
                }
            }

            // reverse entire list, latest error shall be displayed first
            result.Reverse();

            // Newest first after the reverse; missing slots have been dropped.
            return result;
        }
    }
}
