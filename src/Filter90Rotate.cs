/*
 * Rotates a copy of the surface bitmap 90 degrees clockwise and wraps it in a new Surface, leaving
 * the input bitmap untouched.
 */
namespace Nano_Visualizer {
    public class Filter90Rotate : Filter {
        public override string getName() {
            return "90 Degree Rotate";
        }

        public override Surface apply(Surface input) {
            System.Drawing.Bitmap newBitmap = new System.Drawing.Bitmap(input.getBitmap());
            newBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);

            return new Surface(newBitmap);
        }
    }
}
