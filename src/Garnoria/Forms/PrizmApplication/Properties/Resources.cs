/*
 * Each property builds a fresh Bitmap on every get, either blank, filled whole through the Square
 * helpers, or drawn with a Graphics that is disposed before the bitmap is returned. Nothing is
 * cached or shared, so two reads of one property give two independent bitmaps, and the caller owns
 * each one it receives.
 */
using System.Drawing;

namespace Garnoria.Forms.PrizmApplication.Properties
{
    /// <summary>
    /// The images the forms use, drawn in code in their plainest form: the coloured squares in
    /// their colour, the window buttons as a plain minimize bar and close cross, and a blank image
    /// of the named size where the name tells no more. Each call returns a new bitmap.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap red8x8 { get { return Square(8, Color.FromArgb(229, 57, 53)); } }

        internal static Bitmap green8x8 { get { return Square(8, Color.FromArgb(67, 160, 71)); } }

        internal static Bitmap blue8x8 { get { return Square(8, Color.FromArgb(30, 136, 229)); } }

        internal static Bitmap grey8x8 { get { return Square(8, Color.FromArgb(158, 158, 158)); } }

        /// <summary>
        /// No drawing happens here or in the next three properties: each bitmap keeps whatever
        /// pixels a new Bitmap of that size starts with.
        /// </summary>
        internal static Bitmap groupitem8x8 { get { return new Bitmap(8, 8); } }

        internal static Bitmap grouplist8x8 { get { return new Bitmap(8, 8); } }

        internal static Bitmap refresh26x26 { get { return new Bitmap(26, 26); } }

        internal static Bitmap newfolder26x26 { get { return new Bitmap(26, 26); } }

        internal static Bitmap folder26x26 { get { return new Bitmap(26, 26); } }

        internal static Bitmap black1920x1080 { get { return Square(1920, 1080, Color.Black); } }

        /// <summary>
        /// Seven vertical bars: white, yellow, cyan, green, magenta, red, blue.
        /// </summary>
        internal static Bitmap colorbars1920x1080
        {
            get
            {
                Color[] colorArray = new Color[] { Color.White, Color.Yellow, Color.Cyan, Color.Lime, Color.Magenta, Color.Red, Color.Blue };
                Bitmap bitmap = new Bitmap(1920, 1080);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    for (int i = 0; i < colorArray.Length; i++)
                    {
                        using (SolidBrush brush = new SolidBrush(colorArray[i]))
                        {
                            // Multiplying before dividing spreads the rounding over the bars. With
                            // seven bars, 1920 / 7 is 274 and bar 6 starts at 6 * 1920 / 7 = 1645.
                            // The extra pixel of width closes the gaps between bars, so bar 6 ends
                            // exactly at 1920. Writing i * (1920 / 7) would start it at 1644
                            // instead and leave column 1919 unpainted.
                            graphics.FillRectangle(brush, i * 1920 / colorArray.Length, 0, 1920 / colorArray.Length + 1, 1080);
                        }
                    }
                }
                return bitmap;
            }
        }

        internal static Bitmap minimize10x8
        {
            get
            {
                Bitmap bitmap = new Bitmap(10, 8);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // A two-pixel white bar across the full width on rows 6 and 7, the bottom of
                    // the 8-pixel height.
                    graphics.FillRectangle(Brushes.White, 0, 6, 10, 2);
                }
                return bitmap;
            }
        }

        internal static Bitmap close10x8
        {
            get
            {
                Bitmap bitmap = new Bitmap(10, 8);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // Two one-pixel white diagonals, (1,0) to (8,7) and (8,0) to (1,7), crossing
                    // in the middle.
                    graphics.DrawLine(Pens.White, 1, 0, 8, 7);
                    graphics.DrawLine(Pens.White, 8, 0, 1, 7);
                }
                return bitmap;
            }
        }

        private static Bitmap Square(int size, Color color)
        {
            return Square(size, size, color);
        }

        private static Bitmap Square(int width, int height, Color color)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // Clear fills every pixel with the colour, so both overloads yield a solid
                // rectangle.
                graphics.Clear(color);
            }
            return bitmap;
        }
    }
}
