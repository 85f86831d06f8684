/*
 * Converts images between WPF image sources, GDI+ images and raw byte arrays. Raw bytes are
 * decoded by GDI+ and passed through a GDI bitmap handle to become a WPF source. A file becomes a
 * BitmapImage plus its bytes and a shortened name. Rotation re-encodes a source as BMP bytes and
 * decodes them with a rotation applied. A screenshot renders a Border to PNG and then re-encodes
 * it as a low-quality JPEG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Jalvetia.Econ.Core.Logic;

namespace DORRIFEN.Logic
{
    public static class ImageConverter
    {
        public static BitmapImage Rotate(Rotation aRotation, ImageSource aImageSource)
        {
            // BitmapImage properties must be set between BeginInit and EndInit, so the stream and
            // the rotation are assigned inside that window. If the source is not a BitmapSource,
            // ImageSourceToBytes returns null and the MemoryStream constructor throws.
            BitmapImage rotatedImage = new BitmapImage();
            rotatedImage.BeginInit();
            rotatedImage.StreamSource = new MemoryStream(ImageSourceToBytes(aImageSource));
            rotatedImage.Rotation = aRotation;
            rotatedImage.EndInit();
            return rotatedImage;
        }

        public static ImageSource CreateImageSource(byte[] aImageRawData)
        {
            using (MemoryStream stream = new MemoryStream(aImageRawData, 0, aImageRawData.Length))
            {
                // ConvertImageToWpfImage copies the pixels while the stream is still open, so the
                // result does not need the stream after the using block ends.
                return ConvertImageToWpfImage(System.Drawing.Image.FromStream(stream));
            }
        }

        private static byte[] ImageSourceToBytes(ImageSource imageSource)
        {
            byte[] bytes = null;
            // A source that is not a BitmapSource produces null instead of bytes.
            BitmapSource bitmapSourse = imageSource as BitmapSource;
            BmpBitmapEncoder encoder = new BmpBitmapEncoder();

            if (bitmapSourse != null)
            {
                encoder.Frames.Add(BitmapFrame.Create(bitmapSourse));
                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    bytes = stream.ToArray();
                }
            }

            return bytes;
        }

        //Warning: Any content added to the aFileName should be taken into consideration and modified and tested accordingly!
        public static EconImageData GetImageSource(string aFileName)
        {
            return GetImageDataFromFile(aFileName);
        }

        private static EconImageData GetImageDataFromFile(string aFileName)
        {
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // RelativeOrAbsolute accepts both a plain relative file name and a full path.
            bitmapImage.UriSource = new Uri(aFileName, UriKind.RelativeOrAbsolute);
            bitmapImage.EndInit();

            string fileNameWithExtension = Path.GetFileName(aFileName);
            if (fileNameWithExtension != null)
            {
                return new EconImageData
                {
                    ImageName = GetImageName(fileNameWithExtension),
                    ImageItem = bitmapImage,
                    RawData = File.ReadAllBytes(aFileName)
                };
            }

            return null;
        }

        private static byte[] BmpToImage(Bitmap aBitmap)
        {
            // Gets the first installed encoder whose MIME type is image/jpeg, or null if none
            // matches.
            ImageCodecInfo imageCodecInfo = GetEncoderInfo("image/jpeg");
            System.Drawing.Imaging.Encoder enc = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameters parameters = new EncoderParameters(1);
            // JPEG quality 25 on the 0–100 scale, which trades image detail for a small byte
            // array.
            EncoderParameter parameter = new EncoderParameter(enc, 25L);
            parameters.Param[0] = parameter;
            using (MemoryStream stream = new MemoryStream())
            {
                aBitmap.Save(stream, imageCodecInfo, parameters);
                return stream.ToArray();
            }
        }

        // Loops through all installed encoders
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            // Returns on the first exact, case-sensitive MIME match. With no match the method
            // returns null.
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                {
                    return encoders[j];
                }
            }

            return null;
        }

        public static byte[] Screenshot(Border aControl)
        {
            Border control = aControl;
            try
            {
                // The control's actual size is truncated to whole pixels at 96 DPI. A zero width
                // or height makes this constructor throw, and the catch below then yields an empty
                // array.
                var bmp = new RenderTargetBitmap((int)control.ActualWidth, (int)control.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                // Measuring and arranging at the current size lays the control out at the origin
                // before rendering.
                control.Measure(new System.Windows.Size((int)control.ActualWidth, (int)control.ActualHeight));
                control.Arrange(new Rect(new System.Windows.Size((int)control.ActualWidth, (int)control.ActualHeight)));
                bmp.Render(control);
                // The PNG round trip gives GDI+ a stream it can decode into a Bitmap, which
                // BmpToImage then saves as JPEG.
                var crop = new PngBitmapEncoder();
                using (var ms = new MemoryStream())
                {
                    crop.Frames.Add(BitmapFrame.Create(bmp));
                    crop.Save(ms);
                    return BmpToImage(new Bitmap(ms));
                }
            }
            catch
            {
                //ignore
            }

            // Any failure while rendering or encoding returns an empty array instead of throwing.
            return new byte[] { };
        }

        private const int MaxPixelHeight = 320;
        private const int MaxPixelWidth = 240;
        private const float DPI = 16f;
        /// <summary>
        /// GetImageName cuts image names to at most this many characters.
        /// </summary>
        public const int MAX_IMAGE_NAME_LENGTH = 32;

        /// <summary>
        /// The HBITMAP from GetHbitmap is deleted after conversion, and the copied Bitmap is disposed.
        /// </summary>
        public static ImageSource ConvertImageToWpfImage(System.Drawing.Image image)
        {
            // Works on a copy; the caller's image is neither changed nor disposed here.
            var bitmap = new Bitmap(image);

            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                // Int32Rect.Empty takes the whole bitmap. The pixels are copied into the WPF
                // source, so the handle can be deleted in the finally block.
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
                bitmap.Dispose();
            }
        }

        /// <summary>
        /// Frees the GDI handle that GetHbitmap allocated, which the garbage collector does not
        /// release.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        public static void WriteToFile(byte[] aRawData, String aFileName)
        {
            // Decodes any format GDI+ reads and always saves as JPEG with default settings,
            // whatever extension aFileName has.
            MemoryStream stream = new MemoryStream(aRawData, 0, aRawData.Length);
            System.Drawing.Image img = System.Drawing.Image.FromStream(stream);
            img.Save(aFileName, ImageFormat.Jpeg);
        }

        private static String GetImageName(String aFileName)
        {
            String imageNameValue = Path.GetFileName(aFileName);
            // A 40-character name keeps only its first 32 characters, so the extension can be cut
            // off.
            int nameLength = Math.Min(imageNameValue.Length, MAX_IMAGE_NAME_LENGTH);
            return imageNameValue.Substring(0, nameLength);
        }
    }
}
