/*
 * Maps a number in the 0 to 1 range to an RGB byte triple by walking a six-segment color wheel.
 * The red-to-blue variant clamps its input and rescales it to the first two thirds of that wheel,
 * then hands it to the full red-to-red map.
 */
namespace TalviRen.Drawing
{
    public class Colormap
    {
        /// <summary>
        /// Clamping first means out-of-range input gets the end colors (red or blue) rather than
        /// the black fallback of the wheel map.
        /// </summary>
        public static void GetRainbowRedToBlue(double x, out byte red, out byte green, out byte blue)
        {
            if (x < 0.0) x = 0.0;
            if (x > 1.0) x = 1.0;
            // Scaling by 2/3 stops at the start of segment 4, so x = 1 becomes 4.0 on the wheel,
            // which is pure blue (0, 0, 255).
            x = x * 2.0 / 3.0;
            GetRainbowRedToRed(x, out red, out green, out blue);
        }

        /// <summary>
        /// Rainbow color map, red to red, inclusive
        /// </summary>
        /// <param name="x"></param>
        /// <param name="red"></param>
        /// <param name="green"></param>
        /// <param name="blue"></param>
        public static void GetRainbowRedToRed(double x, out byte red, out byte green, out byte blue)
        {
            // Each sixth of the input is one segment, and leftover is the position inside it; for
            // x = 0.25, x*6 = 1.5 gives segment 1 and leftover 0.5.
            int segment = (int)(x * 6);
            double leftover = x * 6 - segment;
            // Odd segments run the ramp backwards so neighbouring segments meet at the same color;
            // in the x = 0.25 example leftover stays 0.5, b = 127, giving (127, 255, 0).
            if (segment % 2 == 1) leftover = 1.0 - leftover;
            byte b = (byte)(255 * leftover);
            switch (segment)
            {
                case 0: red = 255; green = b; blue = 0; break;
                case 1: red = b; green = 255; blue = 0; break;
                case 2: red = 0; green = 255; blue = b; break;
                case 3: red = 0; green = b; blue = 255; break;
                case 4: red = b; green = 0; blue = 255; break;
                case 5: red = 255; green = 0; blue = b; break;
                // Only x exactly 1.0 reaches segment 6, which closes the wheel back at pure red.
                case 6: red = 255; green = 0; blue = 0; break;
                // This method does not clamp, so input past the wheel, such as x = 1.5 (segment
                // 9), comes out black.
                default: red = 0; green = 0; blue = 0; break;
            }
        }
    }
}
