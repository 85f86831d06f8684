using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DORRIFEN.Controls.DataModel;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// The XPA files of the main window: the open files as tabs, and the recently opened files,
    /// newest first, kept in a file in the user's data folder.
    /// </summary>
    public class XpaInfoProvider
    {
        private const int MaxRecentFiles = 10;

        /// <summary>
        /// The file of the recent files list; a test may point it elsewhere.
        /// </summary>
        public static string RecentFileListPath { get; set; } = Path.Combine(EconEnvironment.EconUserAppDataPath, "RecentFiles.txt");

        public ObservableCollection<XpaTabItem> GetXpaTabs { get; } = new ObservableCollection<XpaTabItem>();

        public ObservableCollection<string> RecentFiles { get; } = new ObservableCollection<string>();

        public void AddXpaItem(XpaTabItem xpaTabItem)
        {
            GetXpaTabs.Add(xpaTabItem);
        }

        public void AddXpaItemAtFirstPosition(XpaTabItem xpaTabItem)
        {
            GetXpaTabs.Insert(0, xpaTabItem);
        }

        public void RemoveXpaTab(string fileName)
        {
            var tab = GetXpaTabs.FirstOrDefault(t => t.FileName == fileName);
            if (tab != null)
            {
                GetXpaTabs.Remove(tab);
            }
        }

        /// <summary>
        /// The file name of the tab at the index; null when there is no such tab.
        /// </summary>
        public string GetActiveXpaFile(int index)
        {
            return index >= 0 && index < GetXpaTabs.Count ? GetXpaTabs[index].FileName : null;
        }

        /// <summary>
        /// The index of the file's tab; -1 when it has none.
        /// </summary>
        public int GetActiveXpaFileIndex(string fileName)
        {
            var tab = GetXpaTabs.FirstOrDefault(t => t.FileName == fileName);
            return tab == null ? -1 : GetXpaTabs.IndexOf(tab);
        }

        public List<string> ReadRecentFileList()
        {
            RecentFiles.Clear();
            try
            {
                if (File.Exists(RecentFileListPath))
                {
                    foreach (var fileName in File.ReadAllLines(RecentFileListPath).Where(l => l.Length > 0).Take(MaxRecentFiles))
                    {
                        RecentFiles.Add(fileName);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                EconLogger.Log.Error(e, "Recent files not read: " + RecentFileListPath);
            }

            return RecentFiles.ToList();
        }

        /// <summary>
        /// Puts the file first in the recent files; the oldest beyond ten drop out.
        /// </summary>
        public void WriteToRecentFileList(string fileName)
        {
            RecentFiles.Remove(fileName);
            RecentFiles.Insert(0, fileName);
            while (RecentFiles.Count > MaxRecentFiles)
            {
                RecentFiles.RemoveAt(RecentFiles.Count - 1);
            }

            SaveRecentFileList();
        }

        public void RemoveRecentFile(string fileName)
        {
            RecentFiles.Remove(fileName);
            SaveRecentFileList();
        }

        private void SaveRecentFileList()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(RecentFileListPath));
                File.WriteAllLines(RecentFileListPath, RecentFiles);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                EconLogger.Log.Error(e, "Recent files not written: " + RecentFileListPath);
            }
        }
    }
}
