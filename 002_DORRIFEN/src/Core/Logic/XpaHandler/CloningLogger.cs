/*
 * Collects cloning results as semicolon-separated rows in two static lists: rejected parameters,
 * and parameters whose values were adjusted. CloningHelper adds rows while building its list.
 * WriteLogFiles writes both lists to CSV files under UserAppDataPath, returns their rows for
 * display and empties them, so each cloning run starts fresh. WriteOwnerDetailFile writes a
 * separate summary of the run from an OwnerDetails object. UserAppDataPath must be set before
 * either write method, since Path.Combine throws on a null path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Drarodex.Output;

namespace Core.Logic.XPAHandler
{
    public class CloningLogger
    {

        /// <summary>
        /// Row 0 of each list is its CSV header and is never removed, so a count of 1 means no
        /// entries.
        /// </summary>
        private static readonly List<string> CloningDependencyLogList = new List<string> { "Guid;Name;Cause;Original Value;Corrected Value" };
        private static readonly List<string> CloningLogList = new List<string> {  "Guid;Name;Cause" };

        private static string _userAppDataPath;

        public static void ResetLog()
        {
            // Removes every row after the header; Count - 1 is at least 0 because the header
            // stays.
            CloningDependencyLogList.RemoveRange(1, CloningDependencyLogList.Count-1);
            CloningLogList.RemoveRange(1, CloningLogList.Count - 1);
        }

        /// <summary>
        /// Opening a StreamWriter on the path overwrites any earlier GeneralInfoLog.csv. Each line
        /// is a label and a value separated by semicolons.
        /// </summary>
        public static void WriteOwnerDetailFile(OwnerDetails info)
        {
            using (var ownerFile = new StreamWriter(Path.Combine(UserAppDataPath, "GeneralInfoLog.csv")))
            {

                ownerFile.WriteLine("Time; {0};", info.Time.TimeOfDay);
                ownerFile.WriteLine("Date; {0};", info.Time.Date);
                ownerFile.WriteLine("Programmer; {0};", info.Programmer);
                ownerFile.WriteLine("Programmer SW Version; {0};", info.ProgrammerSwVersion);
                ownerFile.WriteLine("Programmer Access Level; {0};", Enum.GetName(typeof(EAccessLevel), info.ProgrammerAccessLevel));
                ownerFile.WriteLine("Xpa Name; {0};", info.XpaName);
                ownerFile.WriteLine("SW Version; {0};", info.SystemLmSwVersion);
                ownerFile.WriteLine("Nbr. of parameters to clone; {0};", info.ParamsToClone);
                ownerFile.WriteLine("Nbr. of parameters cloned; {0};", info.ParamsCloned);
                ownerFile.Close();
            }
        }

        /// <summary>
        /// Both files are rewritten on every call, with only the header when a list is empty. The
        /// returned list holds a caption line followed by all rows, header included, only for lists
        /// that have entries.
        /// </summary>
        public static List<string> WriteLogFiles()
        {
            List<string> retList = new List<string>();


            string filePath = Path.Combine(UserAppDataPath, "CloningLog.csv");
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            if (CloningLogList.Count > 1)
            {
                retList.Add("CloningLog: ");
            }
            using (StreamWriter writer = new StreamWriter(filePath))
            {

                foreach (string s in CloningLogList)
                {
                    writer.WriteLine(s);
                    if (CloningLogList.Count > 1)
                        retList.Add(s);
                }

                writer.Close();
            }

            filePath = Path.Combine(UserAppDataPath, "CloningAdaptedValueList.csv");
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            if (CloningDependencyLogList.Count > 1)
            {
                retList.Add("CloningAdaptedValueList: ");
            }
            using (StreamWriter writer = new StreamWriter(filePath))
            {

                foreach (string s in CloningDependencyLogList)
                {
                    writer.WriteLine(s);
                    if (CloningDependencyLogList.Count > 1)
                        retList.Add(s);
                }

                writer.Close();
            }

            // The lists are emptied after writing, so a second call without new entries writes
            // header-only files and returns an empty list.
            ResetLog();

            return retList;
        }

        public static void AddLogEntry(BaseParameter parameter, string cause)
        {
            string nameToEntry = GetName(parameter);

            CloningLogList.Add(string.Format("{0};{1};{2}", parameter.Guid, nameToEntry,cause));

        }

        public static void AddDependencyLogEntry(BaseParameter parameter, string cause, object originalValue)
        {
            string nameToEntry = GetName(parameter);

            // The corrected value is read from the parameter at logging time, so callers log after
            // assigning the new value.
            object newValue = parameter.ActualValue;

            // The original value is formatted with one to five decimals, so 9 is written as "9.0"
            // and 0.125 as "0.125"; the corrected value is written as is.
            CloningDependencyLogList.Add(string.Format("{0};{1};{2};{3:0.0####};{4}", parameter.Guid, nameToEntry, cause, originalValue, newValue));
        }

        /// <summary>
        /// Takes the display name from the type reference of each known parameter kind, and from
        /// the parameter itself for any other kind.
        /// </summary>
        private static string GetName(BaseParameter parameter)
        {
            string nameToEntry;
            if (parameter is Int32Parameter)
            {
                nameToEntry = (parameter as Int32Parameter).Int32ParamTypeRef.ActLangDisplayName;
            }
            else if (parameter is Float32Parameter)
            {
                nameToEntry = (parameter as Float32Parameter).Float32ParamTypeRef.ActLangDisplayName;
            }
            else if (parameter is EnumParameter)
            {
                nameToEntry = (parameter as EnumParameter).EnumParamTypeRef.ActLangDisplayName;
            }
            else if (parameter is StringParameter)
            {
                nameToEntry = (parameter as StringParameter).StringTypeRef.ActLangDisplayName;
            }
            else
            {
                nameToEntry = parameter.ActLangDisplayName;
            }
            return nameToEntry;
        }



        public static string UserAppDataPath { get => _userAppDataPath; set => _userAppDataPath = value; }
    }

    /// <summary>
    /// Values for the summary file written by WriteOwnerDetailFile; Time supplies both its
    /// time-of-day line and its date line.
    /// </summary>
    public class OwnerDetails
    {
        public DateTime Time { get; set; }
        public string Programmer { get; set; }
        public string ProgrammerSwVersion { get; set; }
        public EAccessLevel ProgrammerAccessLevel { get; set; }
        public string XpaName { get; set; }
        public uint ParamsToClone { get; set; }
        public uint ParamsCloned { get; set; }
        public string SystemLmSwVersion { get; set; }
    }
}
