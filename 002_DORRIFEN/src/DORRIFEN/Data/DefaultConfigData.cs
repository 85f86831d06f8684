/*
 * Describes one entry in a list of saved default configurations: file name, display name, date,
 * user id, comment and path, plus button-state flags that raise PropertyChanged. FactoryConfigData
 * is a fixed entry whose display name, comment, date and user id always return constants and
 * ignore assignments. It also adds an IsAvailable flag.
 */
using System;

namespace DORRIFEN.Data
{
    public class DefaultConfigData : BaseViewModel
    {
        private bool _btnsEnabled;
        private bool _btnLoadVisible;
        private bool _btnDelVisible;

        public int DispIndex { get; set; }

        public virtual string FileNameDisp { get; set; }

        public virtual string FileName { get; set; }

        public virtual DateTime DateTime { get; set; }

        public virtual int UserId { get; set; }

        public virtual string Comment { get; set; }

        public virtual bool BtnsEnabled
        {
            get { return _btnsEnabled; }
            set
            {
                // This flag notifies on every set, while the two visibility flags below notify
                // only when their value changes.
                _btnsEnabled = value;
                OnPropertyChanged("BtnsEnabled");
            }
        }

        public virtual string Path { get; set; }

        public bool BtnLoadVisible
        {
            get { return _btnLoadVisible; }
            set
            {
                if (_btnLoadVisible != value)
                {
                    _btnLoadVisible = value;
                    OnPropertyChanged("BtnLoadVisible");
                }
            }
        }

        public bool BtnDelVisible
        {
            get { return _btnDelVisible; }
            set
            {
                if (_btnDelVisible != value)
                {
                    _btnDelVisible = value;
                    OnPropertyChanged("BtnDelVisible");
                }
            }
        }
    }

    public class FactoryConfigData : DefaultConfigData
    {
        public override string FileNameDisp
        {
            get { return "Production default.XPA"; }
            // The empty setter discards any value, so code that fills every entry the same way
            // cannot alter this entry's text; the overrides below for comment, date
            // (DateTime.MinValue) and user id (0) do the same.
            set { }
        }

        public override string Comment
        {
            get { return "Production configuration settings"; }
            set { }
        }

        public override DateTime DateTime
        {
            get { return DateTime.MinValue; }
            set { }
        }

        public override int UserId
        {
            get { return 0; }
            set { }
        }

        public bool IsAvailable { get; set; }
    }
}
