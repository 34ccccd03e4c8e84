using System.Windows.Forms;

namespace Nano_Visualizer {
    public abstract class Filter {
        /// <summary>
        /// The DCT and per-atom filters use this without a null check, so it must be set before
        /// apply.
        /// </summary>
        public ProgressBar progressBar;

        /// <summary>
        /// apply runs on the main form's filter thread, so the progress bar is changed on the
        /// thread that owns it.
        /// </summary>
        protected void changeProgressBar(MethodInvoker change) {
            if (progressBar.InvokeRequired)
                progressBar.Invoke(change);
            else
                change();
        }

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
