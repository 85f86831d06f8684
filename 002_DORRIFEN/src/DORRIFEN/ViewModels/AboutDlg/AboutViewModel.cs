using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using System;
using System.IO;
using System.Reflection;

namespace DORRIFEN.ViewModels.AboutDlg
{
    public class AboutViewModel : BaseViewModel
    {
        private string _econVersion;
        private string _headerInfo;
        private string _company;
        private string _details;
        private string _copyright;

        public AboutViewModel()
        {
            int linkerTimestamp = RetrieveLinkerTimestamp(Assembly.GetExecutingAssembly().Location);
            Copyright = string.Format("{0} {1} Jalvetia Instruments AG", AppResources.Txt_Copyright, linkerTimestamp);
            EconVersion = $"{AppResources.Txt_Version} {EconEnvironment.GetVersionsInfoSimple}";
            HeaderInfo = App.Title;
        }

        public string HeaderInfo
        {
            get => _headerInfo;
            set
            {
                _headerInfo = value;
                RaisePropertyChanged("HeaderInfo");
            }
        }

        public string EconVersion
        {
            get => _econVersion;
            set
            {
                _econVersion = value;
                RaisePropertyChanged("EconVersion");
            }
        }

        public string Company
        {
            get => _company;
            set
            {
                _company = value;
                RaisePropertyChanged("Company");
            }
        }

        public string Details
        {
            get => _details;
            set
            {
                _details = value;
                RaisePropertyChanged("Details");
            }
        }

        public string Copyright
        {
            get => _copyright;
            set
            {
                _copyright = value;
                RaisePropertyChanged("Copyright");
            }
        }
        /// <summary>
        /// Reads the first 2048 bytes of the file as a PE image and takes the 32-bit header offset
        /// stored at byte 60. The linker time stamp sits 8 bytes past that offset: 4 bytes of PE
        /// signature, then 2 for Machine and 2 for NumberOfSections. The stamp is counted in
        /// seconds from 1970, and only its year is returned. If opening or reading fails, the error
        /// is logged and the buffer stays zeroed, so both reads yield 0 and the result is 1970.
        /// </summary>
        private int RetrieveLinkerTimestamp(string filePath)
        {
            byte[] b = new byte[2048];
            FileStream s = null;

            try
            {
                s = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                s.Read(b, 0, 2048);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
            }
            finally
            {
                s?.Close();
            }

            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(BitConverter.ToInt32(b, BitConverter.ToInt32(b, 60) + 8));
            return dt.Year;
        }

    }
}
