/*
 * Box-blurs a surface's height values: each interior cell becomes the mean of its 3x3
 * neighbourhood, then the bitmap and 3D data are rebuilt from the new array.
 */
namespace Nano_Visualizer {
    public class FilterBlur : Filter {
        public override string getName() {
            return "Simple 3x3 Pixel Blur";
        }

        public override Surface apply(Surface input) {
            Surface output = new Surface(input.width(), input.height());
            int x, y;

            // Bounds start at 1 and stop one short of the edge so every neighbour index stays in
            // range; border cells keep whatever the new Surface started with.
            for (y = 1; y < input.height() - 1; y++) {
                for (x = 1; x < input.width() - 1; x++) {
                    // Dividing by 9d keeps the mean fractional: neighbours summing to 40 give
                    // about 4.44.
                    output.surfaceArray[x,y] = (input.surfaceArray[x-1, y-1] +
                                                 input.surfaceArray[x, y-1] +
                                                 input.surfaceArray[x+1, y-1] +

                                                 input.surfaceArray[x-1, y] +
                                                 input.surfaceArray[x, y] +
                                                 input.surfaceArray[x+1, y] +

                                                 input.surfaceArray[x-1, y+1] +
                                                 input.surfaceArray[x, y+1] +
                                                 input.surfaceArray[x+1, y+1])/9d;
                }
            }

            output.recalculateBitmapFromSurfaceArray();
            output.generate3DDataFromSurfaceArray();
            return output;
        }
    }
}
