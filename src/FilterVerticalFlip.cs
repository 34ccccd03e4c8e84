namespace Nano_Visualizer {
    public class FilterVerticalFlip:Filter {
        public override string getName() {
            return "Vertical Flip";
        }

        public override Surface apply(Surface input) {
            System.Drawing.Bitmap newBitmap = new System.Drawing.Bitmap(input.getBitmap());
            // FlipY mirrors top to bottom on a copy; the input bitmap is not changed.
            newBitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipY);

            Surface output = new Surface(newBitmap);
            return output;
        }
    }
}
