using System.Drawing;

namespace TalviRen.Gui
{
    public static class DrawUtil
    {
        /// <summary>
        /// Draws a circle of the given radius around (centerX, centerY).
        /// </summary>
        public static void DrawCenteredCircle(Graphics g, Pen pen, float centerX, float centerY, float radius)
        {
            g.DrawEllipse(pen, centerX - radius, centerY - radius, 2 * radius, 2 * radius);
        }
    }
}
