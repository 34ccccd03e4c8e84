using System.Windows.Forms;

namespace Nano_Visualizer {
    public abstract class Filter {
        /// <summary>
        /// The DCT and per-atom filters use this without a null check, so it must be set before
        /// apply.
        /// </summary>
        public ProgressBar progressBar;

        public abstract string getName();
        public abstract Surface apply(Surface surface);
        /// <summary>
        /// The default has no preconditions; filters that need a tip override it.
        /// </summary>
        public virtual bool canRun() {
            return true;
        }

        public virtual string getWhyCannotRun() {
            return "";
        }

        public virtual void showProperties() {
            MessageBox.Show("This filter does not have any properties that can be changed.");
        }
    }
}
