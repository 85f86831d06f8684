using System;
using System.Linq;
using System.Windows.Input;

namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Parameter class for <see cref="PhotoAlbumManagerControlCommand"/>.
    /// </summary>
    public class PhotoAlbumManagerControlCommandParam
    {
        /// <summary>
        /// A command object for photo album purposes.
        /// </summary>
        public ICommand ControlCommand { get; set; }
    }
    /// <summary>
    /// A generic command, which can be applied for different purposes by different view models on the UI.
    /// </summary>
    /// <remarks>
    /// This command expects a <see cref="PhotoAlbumManagerControlCommandTyps"/> for the
    /// <see cref="Execute(object)"/> and <see cref="CanExecute(object)"/> methods.
    /// </remarks>
    public class PhotoAlbumManagerControlCommand : Logic.BaseCommand
    {
        /// <summary>
        /// Gets the resolved command type; DoNothing is passed when the parameter is invalid.
        /// </summary>
        public Func<PhotoAlbumManagerControlCommandTyps, bool> Function { get; set; }

        /// <summary>
        /// Any parameter that is not a defined enum member maps to DoNothing, which this check
        /// treats as the zero value, so the command is disabled.
        /// </summary>
        public override bool CanExecute(object aParameter)
        {
            return GetCommandType(aParameter) != 0;
        }

        public override void Execute(object aParameter)
        {
            Function?.Invoke(GetCommandType(aParameter));
        }

        /// <summary>
        /// Boxed integers cast to the enum are not members unless defined, so the range check keeps
        /// undefined values out of Function.
        /// </summary>
        private PhotoAlbumManagerControlCommandTyps GetCommandType(object aParameter)
        {
            if (aParameter is PhotoAlbumManagerControlCommandTyps)
            {
                PhotoAlbumManagerControlCommandTyps prameter = (PhotoAlbumManagerControlCommandTyps)aParameter;
                if (Enum.GetValues(typeof(PhotoAlbumManagerControlCommandTyps)).Cast<PhotoAlbumManagerControlCommandTyps>()
                    .Any(value => prameter == value))
                {
                    return prameter;
                }
            }
            return PhotoAlbumManagerControlCommandTyps.DoNothing;
        }
    }
}
