/*
 * Holds the state a view binds to for one system-function step: whether the start button and two
 * further buttons are shown, the captions of those two buttons, and whether the next step is
 * enabled. Each setter stores the value and then raises change notification through the inherited
 * OnPropertyChanged with the property's name, even when the value has not changed.
 */
using DORRIFEN.ViewModels;
using System.Windows;

namespace DORRIFEN.Models.SystemFunction
{
    public class SystemFunctionButtonData : BaseViewModel
    {
        #region Felder

        /// <summary>
        /// All three Visibility fields start at the enum default, Visibility.Visible, so every
        /// button is shown until a setter hides it.
        /// </summary>
        private Visibility _startIsActive;
        private Visibility _button1IsActive;
        private Visibility _button2IsActive;
        private bool _activateNextStep;
        private string _name1;
        private string _name2;

        #endregion 

        #region Eigenschaften

        public bool ActivateNextStep
        {
            get => _activateNextStep;
            set
            {
                _activateNextStep = value;
                this.OnPropertyChanged("ActivateNextStep");
            }
        }

        public Visibility StartIsActiv
        {
            get => _startIsActive;
            set
            {
                _startIsActive = value;
                // The string must match the property name StartIsActiv, not the field name, or
                // bindings to the property are not updated.
                this.OnPropertyChanged("StartIsActiv");
            }
        }

        public Visibility Button1IsActiv
        {
            get => _button1IsActive;
            set
            {
                _button1IsActive = value;
                this.OnPropertyChanged("Button1IsActiv");
            }
        }

        public Visibility Button2IsActiv
        {
            get => _button2IsActive;
            set
            {
                _button2IsActive = value;
                this.OnPropertyChanged("Button2IsActiv");
            }
        }

        public string Name1
        {
            get => _name1;
            set
            {
                _name1 = value;
                this.OnPropertyChanged("Name1");
            }
        }

        public string Name2
        {
            get => _name2;
            set
            {
                _name2 = value;
                this.OnPropertyChanged("Name2");
            }
        }

        #endregion
    }
}
