using System.Drawing;

namespace Syretro.Mce.mce2dvbs {
    /// <summary>
    /// Drawing helpers of the task pane controls.
    /// </summary>
    public sealed class DrawUtil {
        private DrawUtil() {
        }

        /// <summary>
        /// Draws the double arrow of a group's 16 px round button whose top left corner is (x, y).
        /// </summary>
        public static void DrawGlyph(Glyph glyph, Color color, Graphics g, int x, int y) {
            Pen pen = new Pen(color);
            int center = x + 7;
            for (int arrow = 0; arrow < 2; arrow++) {
                // two strokes of two lines each, 4 px apart, make the XP chevron
                int top = y + 4 + arrow * 4;
                for (int stroke = 0; stroke < 2; stroke++) {
                    int tip = (glyph == Glyph.Up) ? top + stroke : top + 3 + stroke;
                    int end = (glyph == Glyph.Up) ? top + 3 + stroke : top + stroke;
                    g.DrawLine(pen, center - 3, end, center, tip);
                    g.DrawLine(pen, center, tip, center + 3, end);
                }
            }
            pen.Dispose();
        }
    }
}
