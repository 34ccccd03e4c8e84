/*
 * Keeps one measuring line built from the output picture's mouse events: mouseDown puts both ends
 * at the press point and starts a drag, mouseMove moves the end while dragging, and mouseUp fixes
 * the end and stops the drag. getInfo, applyGraphic and applyGraphic3D all read the same start,
 * end, hasLine and lineColor fields, so the text and both drawings always describe the same line.
 * Heights are read from the surface bound through setSurface, and only when both ends fall inside
 * its array.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WGLAV5;

namespace Nano_Visualizer {
    /// <summary>
    /// A measuring line on the output picture: pressing starts it, dragging moves its end and
    /// releasing ends it. Points are in image pixels.
    /// </summary>
    public class ToolMeasure : Tool {
        private Point start;
        private Point end;
        /// <summary>
        /// Set on the first press and never cleared in this class, so the last line stays in the
        /// text and drawings until the next press replaces it.
        /// </summary>
        private bool hasLine = false;
        private bool dragging = false;
        private Color lineColor = Color.Red;

        public override string getName() {
            return "Measuring Line";
        }

        public override void mouseDown(object sender, MouseEventArgs e) {
            // Both ends start at the press point, so a click with no movement gives a zero-length
            // line that getInfo reports as "Length: 0 pixels".
            start = end = new Point(e.X, e.Y);
            hasLine = true;
            dragging = true;
        }

        public override void mouseMove(object sender, MouseEventArgs e) {
            // Moves without a press in progress, such as moves after a release, leave the line
            // unchanged.
            if (dragging)
                end = new Point(e.X, e.Y);
        }

        public override void mouseUp(object sender, MouseEventArgs e) {
            // A release with no press in progress keeps the old end; dragging is cleared either
            // way.
            if (dragging)
                end = new Point(e.X, e.Y);
            dragging = false;
        }

        /// <summary>
        /// True where the bound surface has a height at p.
        /// </summary>
        private bool hasHeightAt(Point p) {
            // Guards the [x, y] reads in getInfo. A point off the picture, or a result with no
            // height array, gives false rather than an index exception.
            return surface != null && surface.surfaceArray != null
                && p.X >= 0 && p.Y >= 0 && p.X < surface.width() && p.Y < surface.height();
        }

        public override string getInfo() {
            if (!hasLine)
                return "Press and drag on the output picture to measure.";
            // Euclidean distance in pixels. For example, start (1, 1) and end (4, 5) give sqrt(3²
            // + 4²) = 5.
            double length = Math.Sqrt(Math.Pow(end.X - start.X, 2) + Math.Pow(end.Y - start.Y, 2));
            string info = "Start: (" + start.X + ", " + start.Y + ")\n";
            info += "End: (" + end.X + ", " + end.Y + ")\n";
            info += "Length: " + length + " pixels\n\n";
            // Both ends need a height. If either is off the surface, the height lines are left out
            // and the text ends after the blank line.
            if (hasHeightAt(start) && hasHeightAt(end)) {
                double startHeight = surface.surfaceArray[start.X, start.Y];
                double endHeight = surface.surfaceArray[end.X, end.Y];
                info += "Start height: " + startHeight + "\n";
                info += "End height: " + endHeight + "\n";
                info += "Height difference: " + (endHeight - startHeight) + "\n";
            }
            return info;
        }

        public override Image applyGraphic(Image image) {
            // Drawing goes onto the new Bitmap, so the caller's image is never marked.
            Bitmap copy = new Bitmap(image);
            if (hasLine) {
                Graphics g = Graphics.FromImage(copy);
                g.DrawLine(new Pen(lineColor), start, end);
                g.Dispose();
            }
            return copy;
        }

        public override void applyGraphic3D(Surface surface3D) {
            // Returns before any GL call when there is nothing to draw, or when the surface has no
            // 3D data, because vertex3D reads dVertex.
            if (!hasLine || !surface3D.has3DData())
                return;
            // Scales the 0–255 colour bytes to the 0–1 range that glColor3d takes; the default red
            // gives (1, 0, 0).
            GL.glColor3d(lineColor.R / 255.0, lineColor.G / 255.0, lineColor.B / 255.0);
            GL.glLineWidth(2);
            GL.glBegin(GL.GL_LINES);
            vertex3D(surface3D, start);
            vertex3D(surface3D, end);
            GL.glEnd();
        }

        /// <summary>
        /// The surface's own vertex at the point, kept on the surface.
        /// </summary>
        private void vertex3D(Surface s, Point p) {
            // Clamps to the last column and row. On a 24x16 surface, the point (30, -2) becomes
            // (23, 0). The vertex index is row-major: (2, 1) on that surface is 1 * 24 + 2 = 26.
            int x = Math.Max(0, Math.Min(p.X, s.width() - 1));
            int y = Math.Max(0, Math.Min(p.Y, s.height() - 1));
            int vertex = y * s.width() + x;
            GL.glVertex3d(s.dVertex[vertex, 0], s.dVertex[vertex, 1], s.dVertex[vertex, 2]);
        }

        /// <summary>
        /// Only OK changes the colour; a cancel keeps the old one. The next applyGraphic or
        /// applyGraphic3D call uses the new colour.
        /// </summary>
        public override void showProperties() {
            ColorDialog dialog = new ColorDialog();
            dialog.Color = lineColor;
            if (dialog.ShowDialog() == DialogResult.OK)
                lineColor = dialog.Color;
        }
    }
}
