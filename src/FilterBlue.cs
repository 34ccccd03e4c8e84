/*
 * Turns an image into blue-only grey: each pixel's channel mean becomes the blue value of an
 * opaque pixel whose red and green are zero.
 */
namespace Nano_Visualizer {
    public class FilterBlue : Filter {
        public override string getName() {
            return "Blue Filter";
        }

        public override Surface apply(Surface input) {
            System.Drawing.Bitmap newBitmap = new System.Drawing.Bitmap(input.width(), input.height());
            int x, y;
            System.Drawing.Color pixel;
            double average;
            for (y = 0; y < input.height(); y++) {
                for (x = 0; x < input.width(); x++) {
                    pixel = input.getBitmap().GetPixel(x, y);
                    // The sum is divided as an int before widening, so R=10, G=20, B=31 gives 61/3
                    // = 20.
                    average = (pixel.R + pixel.G + pixel.B) / 3;
                    newBitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(0, 0, (int)average));
                }
            }

            return new Surface(newBitmap);
        }
    }
}
