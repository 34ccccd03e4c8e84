/*
 * Halves an image by copying each pixel, without its alpha, to half its coordinates in a bitmap of
 * the original size, so only the top-left quarter is written.
 */
namespace Nano_Visualizer {
    public class Filter50Percent : Filter {
        public override string getName() {
            return "Halve the image size";
        }

        public override Surface apply(Surface input) {
            System.Drawing.Bitmap newBitmap = new System.Drawing.Bitmap(input.width(),input.height());
            int x, y;
            System.Drawing.Color pixel;
            for (y = 0; y < input.height(); y++) {
                for (x = 0; x < input.width(); x++) {
                    pixel = input.getBitmap().GetPixel(x, y);
                    // Later pixels overwrite earlier ones: output (1,2) ends with source (3,5),
                    // the last of (2,4), (3,4), (2,5) and (3,5).
                    newBitmap.SetPixel(x/2,y/2, System.Drawing.Color.FromArgb(pixel.R, pixel.G, pixel.B));
                }
            }

            return new Surface(newBitmap);
        }
    }
}
