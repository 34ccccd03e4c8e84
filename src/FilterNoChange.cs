/*
 * Returns a fresh Surface copied from the whole input, with its bitmap and 3D data rebuilt from
 * the copied array.
 */
namespace Nano_Visualizer {
    public class FilterNoChange:Filter {
        public override string getName() {
            return "No Change Applied";
        }

        public override Surface apply(Surface input) {
            Surface output=new Surface(input,0,0,input.width(),input.height());
            output.recalculateBitmapFromSurfaceArray();
            output.generate3DDataFromSurfaceArray();
            return output;
        }
    }
}
