/*
 * Describes one entry in a list of stored configuration files: its display and file names, path,
 * time, user and comment, plus flags that drive its load and delete buttons. FactoryConfigData is
 * the fixed production-default entry, whose descriptive values are constants.
 */
using DORRIFEN.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.IO;

namespace DORRIFEN.Models.SystemConfigurations
{
    public class DefaultConfigData : BaseViewModel
    {
        private bool _buttonDelVisible;
        private bool _buttonLoadVisible;
        private bool _buttonsEnabled;
        public int DispIndex { get; set; }

        public virtual string FileNameDisp { get; set; }
        public virtual string FileName { get; set; }
        public virtual DateTime DateTime { get; set; }
        public virtual int UserId { get; set; }
        public virtual string Comment { get; set; }

        /// <summary>
        /// Raises a change on every assignment, even of the same value, unlike the two visibility
        /// flags below, which raise only when the value actually changes.
        /// </summary>
        public virtual bool BtnsEnabled
        {
            get { return _buttonsEnabled; }
            set
            {
                _buttonsEnabled = value;
                RaisePropertyChanged("BtnsEnabled");
            }
        }
        public virtual string Path { get; set; }
        public bool BtnLoadVisible
        {
            get { return _buttonLoadVisible; }
            set
            {
                if (_buttonLoadVisible != value)
                {
                    _buttonLoadVisible = value;
                    RaisePropertyChanged("BtnLoadVisible");
                }
            }
        }
        public bool BtnDelVisible
        {
            get { return _buttonDelVisible; }
            set
            {
                if (_buttonDelVisible != value)
                {
                    _buttonDelVisible = value;
                    RaisePropertyChanged("BtnDelVisible");
                }
            }
        }

    }

    public class FactoryConfigData : DefaultConfigData
    {
        /// <summary>
        /// The empty setters discard assigned values, so code that fills entries through
        /// DefaultConfigData cannot alter these constants; FileName and Path are not overridden and
        /// stay settable.
        /// </summary>
        public override string FileNameDisp { get { return "Production default.XPA"; } set { } }

        public override string Comment { get { return "Production configuration settings"; } set { } }
        public override DateTime DateTime { get { return DateTime.MinValue; } set {  } }
        public override int UserId { get { return 0; } set { } }
        public bool IsAvailable { get;  set; }

    }
}
