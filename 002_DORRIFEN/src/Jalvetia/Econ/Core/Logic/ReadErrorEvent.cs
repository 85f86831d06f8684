/*
 * Callback types for image lists, image deletion, and read errors that carry an int code and a
 * file name.
 */
namespace Jalvetia.Econ.Core.Logic
{
    public delegate void GetImageDataEvent(System.Collections.Generic.List<ImageData> aImageList);

    public delegate void DeleteImageEvent(string aImage);
}

namespace Jalvetia.Econ.Core.Logic.ExceptionHandler
{
    public delegate void ReadErrorEvent(int aReadError, string aFileName);
}
