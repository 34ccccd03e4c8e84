namespace Nano_Visualizer {
    public class FilterVerticalFlip:Filter {
        public override string getName() {
            return "Vertical Flip";
        }

        public override Surface apply(Surface input) {
            // A 24-bit copy: Mono's libgdiplus leaves 32-bit bitmaps unflipped by FlipY. The output
            // Surface copies it back to 32 bits, and surface bitmaps are always opaque.
            System.Drawing.Bitmap newBitmap = input.getBitmap().Clone(new System.Drawing.Rectangle(0, 0, input.getBitmap().Width, input.getBitmap().Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // FlipY mirrors top to bottom on a copy; the input bitmap is not changed.
            newBitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipY);

            return new Surface(newBitmap);
        }
    }
}
