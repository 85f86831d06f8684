/*
 * Prism dialog view model for choosing which parameters to clone. OnDialogOpened takes a
 * ParameterCloneSelectionDialogModel from the opening parameters, and the view binds to it.
 * CloseDialogCommand then raises RequestClose with the clicked button's result. Only an OK result
 * carries the selected parameter list and the two import flags back to the caller, stored under
 * the key constants declared here.
 */
using DORRIFEN.Models.ParameterCloning;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;

namespace DORRIFEN.ViewModels.ParameterCloning
{
    public class ParameterCloneSelectionDialogViewModel : BindableBase, IDialogAware
    {
        #region Variables
        #region Private
        string _title = "ParameterCloneSelectionDialogViewModel";
        #endregion
        #endregion

        #region Properties
        #region Public
        public ParameterCloneSelectionDialogModel Model { get; private set; }
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        #endregion
        #endregion

        /// <summary>
        /// Close Dialog Key - Needed by GenericDialogService to find type
        /// </summary>
        public const string KeyModel = "Model";
        public const string KeySelectedParameters = "SelectedParameters";
        public const string KeyMioImport = "IsMioImportEnabled";
        public const string KeySeatImport = "IsSeatImportEnabled";

        #region IDialogAware
        public event Action<IDialogResult> RequestClose;

        #region Commands
        private DelegateCommand<object> _closeDialogCommand;
        public DelegateCommand<object> CloseDialogCommand => _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<object>(CloseDialog));

        protected virtual void CloseDialog(object o)
        {
            // These defaults mean a parameter that is not a ButtonResult, such as null, still
            // closes the dialog with ButtonResult.None and empty parameters.
            ButtonResult result = ButtonResult.None;
            DialogParameters param = new DialogParameters();

            if (o is ButtonResult)
            {
                ButtonResult buttonResult = (ButtonResult)o;
                result = buttonResult;
                if (result == ButtonResult.OK)
                {
                    // This runs only on OK, and it requires OnDialogOpened to have set Model
                    // first, since Model is dereferenced here.
                    param.Add(KeySelectedParameters, Model.CreateListOfSelectedParameters());
                    param.Add(KeyMioImport, Model.IsMioImportEnabled);
                    param.Add(KeySeatImport, Model.IsSeatImportEnabled);
                }
            }
            // RaiseRequestClose uses a null-conditional invoke, so with no RequestClose subscriber
            // nothing happens and the dialog stays open.
            RaiseRequestClose(new DialogResult(result, param));
        }
        #endregion

        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        public virtual bool CanCloseDialog()
        {
            // Closing is never vetoed.
            return true;
        }

        public virtual void OnDialogClosed()
        {
        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            Model = parameters.GetValue<ParameterCloneSelectionDialogModel>(KeyModel);
            // Model has a private setter that raises no notification, so this call does it.
            // KeyModel's value "Model" matches the property name, so bindings to Model refresh.
            RaisePropertyChanged(KeyModel);
        }
        #endregion
    }
}
