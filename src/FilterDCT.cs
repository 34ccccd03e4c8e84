/*
 * Slides a tip-sized window across the image, multiplies each window's frequency matrix with the
 * tip's, transforms back and stores the integral at the window centre. The tip must be set through
 * setTip first, as canRun reports. Progress goes to the inherited progressBar, one step per row.
 */
using System.Windows.Forms;

namespace Nano_Visualizer {
    public class FilterDCT : Filter {
        private Surface tip;

        public override string getName() {
            return "Discrete Cosine Transform";
        }

        public override bool canRun() {
            return tip!=null;
        }

        public void setTip(Surface lTip) {
            tip = lTip;
        }

        public Surface getTip() {
            return tip;
        }

        public override string getWhyCannotRun() {
            if (tip == null) {
                return "Please choose a tip.";
            }
            return "";
        }

        public override void showProperties() {
            FormDCTProperties form= new FormDCTProperties();
            form.filter=this;
            form.Show();
        }

        public override Surface apply(Surface perfect) {
            // The tip's frequency array is built once here and reused by every window.
            tip.generateFrequencyArray();
            Surface output;
            int x, y;
            Surface localSample=null;
            // One scratch surface, overwritten for every window.
            Surface localWithMultiplication = new Surface(tip.width(), tip.height());
            output = new Surface(perfect.width(), perfect.height());

            int xItteratorStarter = tip.width() / 2;
            int yItteratorStarter = tip.height() / 2;

            // Loops use a strict bound, so windows run from 0 to size minus tip size minus one; if
            // the tip is no smaller than the image, no cell is computed and Maximum is 0.
            changeProgressBar(delegate { progressBar.Maximum = System.Math.Max(0, perfect.height() - tip.height()); });
            for (y = 0; y < perfect.height() - tip.height(); y++) {
                for (x = 0; x < perfect.width() - tip.width(); x++) {
                    localSample = new Surface(perfect, x, y, tip.width(), tip.height());
                    localSample.generateFrequencyArray();

                    localWithMultiplication.getNewFrequencyMatrixByMultiplingFrequencyMatricies(tip,localSample);
                    localWithMultiplication.generateSurfaceArrayFromFrequencyArray();
                    // With a 4x4 tip on a 10x10 image, x and y run 0..5, so results fill cells
                    // 2..7; the rest keep the new Surface's initial values.
                    output.surfaceArray[x + xItteratorStarter, y + yItteratorStarter] = localWithMultiplication.integrateSurfaceArray();
                }
                // The delegate runs before this call returns, whether invoked or called directly,
                // so it reads the current y.
                changeProgressBar(delegate { progressBar.Value = y; });
            }

            output.recalculateBitmapFromSurfaceArray();

            output.generate3DDataFromSurfaceArray();

            return output;
        }
    }
}
