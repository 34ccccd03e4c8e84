/*
 * Computes, for each tip-sized window of the image, the vertical Lennard-Jones force between the
 * tip and that patch and stores it at the window centre. Parameters arrive as raw strings through
 * storeLJValues_NoProcess and a tip through setTip. apply hands both to one shared LJPotential,
 * first for the whole image through calcValues, then per window. Progress is reported one row at a
 * time on the inherited progressBar.
 */
using System.Windows.Forms;

namespace Nano_Visualizer {
    public class FilterPerAtomLJ:Filter {
        private Surface tip;

        /// <summary>
        /// Raw text of the potential's parameters and units, kept unparsed; they stay null until
        /// storeLJValues_NoProcess runs and are handed to calcValues on each apply.
        /// </summary>
        private string wellDepthStr;
        private string wellDepthUnitStr;
        private string hardSphereRadiusStr;
        private string hardSphereRadiusUnitStr;
        private string realWorldTipWidthStr;
        private string realWorldTipWidthUnitStr;
        private string realWorldSampleWidthStr;
        private string realWorldSampleWidthUnitStr;
        private string numberOfAtomLayersToIncorporateStr;

        private LJPotential lj = new LJPotential();

        public override string getName() {
            return "Lennard-Jones Potential Convolution (per atom)";
        }

        public override bool canRun() {
            return tip != null;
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
            if (lj == null) {
                return "Please choose coefficients for the Lennard-Jones Potential.";
            }
            return "";
        }

        public override void showProperties() {
            FormPerAtomLJProperties form = new FormPerAtomLJProperties();
            form.filter = this;
            form.Show();
        }

        /// <summary>
        /// Only stores the strings; nothing is parsed or checked until apply passes them to
        /// calcValues.
        /// </summary>
        public void storeLJValues_NoProcess(string lWellDepthStr,string lWellDepthUnitStr,string lHardSphereRadiusStr,string lHardSphereRadiusUnitStr,string lRealWorldTipWidthStr,string lRealWorldTipWidthUnitStr,string lRealWorldSampleWidthStr,string lRealWorldSampleWidthUnitStr,string lNumberOfAtomLayersToIncorporateStr) {
            wellDepthStr=lWellDepthStr;
            wellDepthUnitStr=lWellDepthUnitStr;
            hardSphereRadiusStr=lHardSphereRadiusStr;
            hardSphereRadiusUnitStr=lHardSphereRadiusUnitStr;
            realWorldTipWidthStr=lRealWorldTipWidthStr;
            realWorldTipWidthUnitStr=lRealWorldTipWidthUnitStr;
            realWorldSampleWidthStr=lRealWorldSampleWidthStr;
            realWorldSampleWidthUnitStr=lRealWorldSampleWidthUnitStr;
            numberOfAtomLayersToIncorporateStr = lNumberOfAtomLayersToIncorporateStr;
        }

        public override Surface apply(Surface perfect) {
            // Gives lj the full image, tip and stored strings before the per-window calls below
            // use it.
            lj.calcValues(perfect,tip,wellDepthStr,wellDepthUnitStr,hardSphereRadiusStr,hardSphereRadiusUnitStr,realWorldTipWidthStr,realWorldTipWidthUnitStr,realWorldSampleWidthStr,realWorldSampleWidthUnitStr,numberOfAtomLayersToIncorporateStr);

            int x, y;

            Surface local=null;

            Surface output=new Surface(perfect.width(),perfect.height());

            // Half the tip size shifts each result from the window's top-left corner to its
            // centre: a 6x6 tip puts window (0,0) at cell (3,3).
            int arrayOffsetX=tip.width()/2;
            int arrayOffsetY=tip.height()/2;

            // A tip taller than the image leaves no windows, and Maximum is 0.
            changeProgressBar(delegate { progressBar.Maximum=System.Math.Max(0,perfect.height()-tip.height()); });
            for (y=0; y<perfect.height()-tip.height(); y++) {
                for (x=0; x<perfect.width()-tip.width(); x++) {
                    local=new Surface(perfect,x,y,tip.width(),tip.height());
                    // The window's own size data is recalculated before lj reads it.
                    local.recalculateWidthHeightDepth();

                    lj.setSampleAndTip_RecalcValues(local,tip);
                    output.surfaceArray[x+arrayOffsetX,y+arrayOffsetY]=lj.zComponentOfForce_TipSample(local,tip);
                }
                // Value takes 0 up to Maximum minus one, one row at a time.
                changeProgressBar(delegate { progressBar.Value=y; });
            }

            output.recalculateBitmapFromSurfaceArray();

            output.generate3DDataFromSurfaceArray();

            return output;
        }
    }
}
