/*
 * Keeps one shared instance of each filter in a fixed array. fillComboBox lists their names in
 * array order, so a combo box index picks the same filter through getFilter.
 */
using System.Windows.Forms;

namespace Nano_Visualizer {
    public class FManager {
        private Filter[] filterArray = new Filter[]{
            new Filter50Percent(),
            new Filter90Rotate(),
            new FilterBlue(),
            new FilterBlur(),
            new FilterDCT(),
            new FilterNoChange(),
            new FilterPerAtomLJ(),
            new FilterVerticalFlip()
        };

        public void fillComboBox(ComboBox cmb) {
            cmb.Items.Clear();
            int i;
            for (i=0; i<filterArray.Length; i++) {
                cmb.Items.Add(filterArray[i].getName());
            }
        }

        /// <summary>
        /// An index outside 0..7, such as -1, throws IndexOutOfRangeException.
        /// </summary>
        public Filter getFilter(int i) {
            return filterArray[i];
        }
    }
}
