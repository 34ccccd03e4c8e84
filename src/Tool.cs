using System.Drawing;
using System.Windows.Forms;

namespace Nano_Visualizer {
    public abstract class Tool {
        /// <summary>
        /// The output surface the tool works on; null before any run. Image-only results have no
        /// surfaceArray and report width and height 0.
        /// </summary>
        protected Surface surface;

        public abstract string getName();
        /// <summary>
        /// The text for the box beside the output picture.
        /// </summary>
        public abstract string getInfo();
        /// <summary>
        /// Returns a copy of image with the tool's mark drawn on it; image is left as it is.
        /// </summary>
        public abstract Image applyGraphic(Image image);
        /// <summary>
        /// Draws the tool's mark on the current OpenGL view of surface, in its vertex coordinates.
        /// </summary>
        public abstract void applyGraphic3D(Surface surface);

        public virtual void setSurface(Surface lSurface) {
            surface = lSurface;
        }

        public virtual void mouseDown(object sender, MouseEventArgs e) {
        }

        public virtual void mouseMove(object sender, MouseEventArgs e) {
        }

        public virtual void mouseUp(object sender, MouseEventArgs e) {
        }

        public virtual void click(object sender, System.EventArgs e) {
        }

        public virtual void showProperties() {
            MessageBox.Show("This tool does not have any properties that can be changed.");
        }
    }
}
