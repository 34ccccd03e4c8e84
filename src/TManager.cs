using System.Windows.Forms;

namespace Nano_Visualizer {
    public class TManager {
        /// <summary>
        /// Array order is the check list order, so a list index maps straight to getTool.
        /// </summary>
        private Tool[] toolArray = new Tool[]{
            new ToolMeasure()
        };

        /// <summary>
        /// The list is cleared first, so calling this again does not add names twice.
        /// </summary>
        public void fillCheckList(CheckedListBox lst) {
            lst.Items.Clear();
            int i;
            for (i=0; i<toolArray.Length; i++) {
                lst.Items.Add(toolArray[i].getName());
            }
        }

        public Tool getTool(int i) {
            return toolArray[i];
        }

        public int getToolCount() {
            return toolArray.Length;
        }
    }
}
