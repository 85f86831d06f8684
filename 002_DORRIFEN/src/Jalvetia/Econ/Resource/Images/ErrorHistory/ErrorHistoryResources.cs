using System.Drawing;

namespace Jalvetia.Econ.Resource.Images.ErrorHistory
{
    /// <summary>
    /// The icons of the error-history kinds, in their plainest form: a 16x16 dot of the kind's
    /// colour. Each call gives a new bitmap, which the caller owns.
    /// </summary>
    public static class ErrorHistoryResources
    {
        public static Bitmap TypeAnomaly => Dot(Color.Orange);

        public static Bitmap TypeWarning => Dot(Color.Gold);

        public static Bitmap TypeError => Dot(Color.Red);

        public static Bitmap TypeDefect => Dot(Color.DarkRed);

        private static Bitmap Dot(Color color)
        {
            var bitmap = new Bitmap(16, 16);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(color))
            {
                graphics.FillEllipse(brush, 1, 1, 14, 14);
            }
            return bitmap;
        }
    }
}
