/*
 * Tests edge cases of the surface and filter code: the face indices of non-square surfaces, an
 * all-zero table run through the form, and the Lennard-Jones filter's unit conversions and length
 * scaling. AssertClose is shared with JobTests. It compares arrays with a relative tolerance, so
 * results reached through different unit conversions may differ in their last digits.
 */
using System;
using System.Linq;
using Nano_Visualizer;
using Xunit;

/// <summary>
/// The rules the jobs rest on: 3D faces, flat surfaces and the Lennard-Jones computation.
/// </summary>
public class FaultTests {
    internal static void AssertClose(double[,] expected, double[,] actual) {
        Assert.Equal(expected.Length, actual.Length);
        for (int x = 0; x < expected.GetLength(0); x++)
            for (int y = 0; y < expected.GetLength(1); y++)
                Assert.True(Math.Abs(expected[x, y] - actual[x, y]) <= 1e-9 * Math.Abs(expected[x, y]), expected[x, y] + " != " + actual[x, y]);
    }

    [Fact]
    public void FacesOfANonSquareSurfaceJoinNeighbouringVertices() {
        // On a 4x2 surface the vertex index is y * 4 + x, so the vertex below 0 is 4 and the first
        // faces join vertices 0, 1, 4 and 5.
        Surface wide = new Surface(4, 2);
        wide.generate3DDataFromSurfaceArray();
        Assert.Equal(new[] { 0, 1, 4, 0, 1, 4, 5, 4, 1, 5, 4, 1 }, wide.iFaceIndexFlat.Take(12));
        // With width 2, rows 2 and 3 hold vertices 4, 5 and 6, 7, so the faces after the first 24
        // indices join the last two rows.
        Surface tall = new Surface(2, 4);
        tall.generate3DDataFromSurfaceArray();
        Assert.Equal(new[] { 4, 5, 6, 4, 5, 6, 7, 6, 5, 7, 6, 5 }, tall.iFaceIndexFlat.Skip(24));
    }

    [Fact]
    public void AFlatSurfaceLoadsAndFiltersWithScaledHeightsOfZero() {
        Nano_Visualizer.frmMain form = Ui.StartMain();
        Ui.LoadInput(form, Ui.TempFile(".sds", "0 0 0\n0 0 0\n"));
        // Depth is the maximum minus the minimum (11 for -6 to 5 in JobTests), so an all-zero
        // table gives 0.
        Assert.Contains("Depth: 0", Ui.Get<System.Windows.Forms.Label>(form, "lblPerfectInfo").Text);
        Assert.Equal(System.Drawing.Color.FromArgb(76, 0, 0), Ui.Get<Surface>(form, "perfect").getBitmap().GetPixel(2, 1));
        // Filter 3 is the 3x3 blur. Its all-zero output has the input's three columns and two
        // rows, indexed [x, y].
        Ui.Run(form, 3);
        Assert.Equal(new double[3, 2], JobTests.Output(form).surfaceArrayScaled);
        form.Close();
    }

    [Fact]
    public void LennardJonesWellDepthsInAnyUnitMatchJoulesAndGiveFiniteVaryingForces() {
        Surface sample = Ui.Surface(JobTests.SampleSds());
        Surface tip = Ui.Surface(Ui.TempFile(".sds", JobTests.Tip));
        FilterPerAtomLJ lj = new FilterPerAtomLJ();
        lj.progressBar = new System.Windows.Forms.ProgressBar();
        lj.setTip(tip);
        Func<string, string, double[,]> run = (depth, unit) => {
            // Value and unit pairs, in this order: well depth, hard-sphere radius, tip width,
            // sample width, then the layer count. This is the order of the fields in the LJ
            // properties dialog.
            lj.storeLJValues_NoProcess(depth, unit, "1e-9", "m", "5e-9", "m", "5e-9", "m", "2");
            return lj.apply(sample).surfaceArray;
        };
        double[,] inJoules = run("1e-21", "J (Joules - SI Unit)");
        Assert.All(inJoules.Cast<double>(), f => Assert.False(double.IsNaN(f) || double.IsInfinity(f)));
        // Two neighbouring points must give different forces, so the result is not a constant.
        Assert.NotEqual(inJoules[1, 1], inJoules[2, 1]);
        // Each line gives the same energy in another unit: 1 kcal = 4184 J, 1 eV = 1.60217646e-19
        // J and 1 erg = 1e-7 J. The "R" format keeps the converted value exact through its text
        // form.
        AssertClose(inJoules, run((1e-21 / 4184).ToString("R"), "kcal (Kilocalories)"));
        AssertClose(inJoules, run((1e-21 / 1.60217646e-19).ToString("R"), "eV (Electron volts)"));
        AssertClose(inJoules, run((1e-21 * 1e7).ToString("R"), "erg (1.0e10-7 joules)"));
        // A force, -dV/dr, halves when every length doubles; the potential would not change.
        lj.storeLJValues_NoProcess("1e-21", "J", "2e-9", "m", "1e-8", "m", "1e-8", "m", "2");
        double[,] twiceAsLong = lj.apply(sample).surfaceArray;
        // Doubling each of the 8x8 values undoes the halving expected from doubling every length.
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                twiceAsLong[x, y] *= 2;
        AssertClose(inJoules, twiceAsLong);
        // kcal/mol is spread over (sample width / atom width)^2 * layers / 6.02e23 interactions.
        AssertClose(inJoules, run((1e-21 / 4184 / (2.5 * 2.5 * 2 / 6.02e23)).ToString("R"), "kcal/mol (Kilocalories per mole)"));
    }
}
