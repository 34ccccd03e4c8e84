/*
 * Drives the main form as a user would, with one test for each job: start-up, loading input,
 * filter properties, running and stopping filters, the 3D view, saving images and SDS data, and
 * the measuring tool. Each test opens its own frmMain through Ui.StartMain and closes it at the
 * end. As used here, Ui.Get and Ui.Click take control and handler names, and Ui.Dialogs runs an
 * action with the given file names as dialog answers (null cancels) and returns the messages
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Nano_Visualizer;
using WGLAV5;
using Xunit;

/// <summary>
/// One test for each job in JOBS.md, through the main form as a user drives it.
/// </summary>
public class JobTests {
    /// <summary>
    /// A 3x3 tip whose centre [1, 1] is 2, as checked after loading it through the DCT dialog.
    /// </summary>
    internal const string Tip = "0 1 0\n1 2 1\n0 1 0\n";

    /// <summary>An 8x8 table of whole heights 0 to 3.</summary>
    internal static string SampleSds() {
        string text = "";
        for (int y = 0; y < 8; y++) {
            for (int x = 0; x < 8; x++)
                text += ((x * y + x) % 4) + " ";
            text += "\n";
        }
        return Ui.TempFile(".sds", text);
    }

    internal static Surface Output(frmMain form) {
        // The form's latest run result, which each Run replaces.
        return Ui.Get<Surface>(form, "outputSurface");
    }

    [Fact]
    public void StartShowsTheEightFiltersAndTheToolsFirstSelectedNoneChecked() {
        frmMain form = Ui.StartMain();
        ComboBox filters = Ui.Get<ComboBox>(form, "cmbFilterSelect");
        CheckedListBox tools = Ui.Get<CheckedListBox>(form, "chkListTools");
        Assert.Equal("AFM Visualizer", form.Text);
        // This order gives the filter indices passed to Ui.Run and SelectedIndex: 3 is the blur, 4
        // the DCT, 5 no change, 6 Lennard-Jones and 7 the flip.
        Assert.Equal(new[] { "Halve the image size", "90 Degree Rotate", "Blue Filter", "Simple 3x3 Pixel Blur",
            "Discrete Cosine Transform", "No Change Applied", "Lennard-Jones Potential Convolution (per atom)", "Vertical Flip" },
            filters.Items.Cast<string>());
        Assert.Equal(0, filters.SelectedIndex);
        Assert.Equal(new[] { "Measuring Line" }, tools.Items.Cast<string>());
        Assert.Equal(0, tools.SelectedIndex);
        Assert.Empty(tools.CheckedIndices);
        form.Close();
    }

    [Fact]
    public void LoadingAnImageOrAnSdsTableShowsItAndItsInfo() {
        frmMain form = Ui.StartMain();
        Ui.LoadInput(form, Ui.Png(3, 2, 30));
        Surface input = Ui.Get<Surface>(form, "perfect");
        // Pixel (2, 1) is red 60, green 30, blue 90.
        Assert.Equal(60, input.surfaceArray[2, 1]);
        // The picture box shows the surface's own bitmap object, not a copy.
        Assert.Same(input.getBitmap(), Ui.Get<PictureBox>(form, "picPerfect").Image);
        Assert.Contains("Width:  3\nHeight: 2", Ui.Get<Label>(form, "lblPerfectInfo").Text);

        // Runs of spaces separate as one, and the decimal point holds in a comma locale.
        Ui.InCulture("de-DE", () => Ui.Dialogs(() => Ui.Click(form, "lblPerfectInfo_Click"), Ui.TempFile(".sds", "1  2 3\n4.5 5   -6\n")));
        input = Ui.Get<Surface>(form, "perfect");
        // Each text row becomes a y index, so the second row's first value, 4.5, is at [0, 1].
        Assert.Equal(new double[,] { { 1, 4.5 }, { 2, 5 }, { 3, -6 } }, input.surfaceArray);
        Ui.Dialogs(() => Ui.Click(form, "lblPerfectInfo_Click"), Ui.TempFile(".sds", "1 2 3\n4 5 -6\n"));
        input = Ui.Get<Surface>(form, "perfect");
        // Depth 11 is the maximum 5 minus the minimum -6.
        Assert.Contains("Depth: 11\n\nMinimum Value: -6\nMaximum Value: 5", Ui.Get<Label>(form, "lblPerfectInfo").Text);

        // Cancelling the open dialog leaves the form with no input surface.
        Ui.Dialogs(() => Ui.Click(form, "picPerfect_Click"), (string)null);
        Assert.Null(Ui.Get<Surface>(form, "perfect"));
        List<string> messages = Ui.Dialogs(() => Ui.Click(form, "picPerfect_Click"), Ui.TempFile(".hdf", ""));
        Assert.Contains("HDF files are not directly supported yet", messages.Single());
        form.Close();
    }

    [Fact]
    public void PropertiesOpenTheDctDialogWhichStoresAndShowsItsTip() {
        frmMain form = Ui.StartMain();
        Assert.Equal("This filter does not have any properties that can be changed.",
            Ui.Dialogs(() => Ui.Click(form, "butFilterProperties_Click")).Single());
        // Index 4 is the DCT filter, whose properties open a dialog that stays among the open
        // forms while the test goes on.
        Ui.Get<ComboBox>(form, "cmbFilterSelect").SelectedIndex = 4;
        Ui.Click(form, "butFilterProperties_Click");
        FormDCTProperties dialog = Application.OpenForms.OfType<FormDCTProperties>().Single();
        Ui.Dialogs(() => Ui.Click(dialog, "picTip_Click"), Ui.TempFile(".sds", Tip));
        Ui.Get<Button>(dialog, "butOK").PerformClick();
        FilterDCT dct = (FilterDCT)Ui.Get<FManager>(form, "filterManager").getFilter(4);
        Assert.Equal(2, dct.getTip().surfaceArray[1, 1]);

        Ui.Click(form, "butFilterProperties_Click");
        // Filtering on Visible keeps Single working whether or not the first dialog is still among
        // the open forms.
        dialog = Application.OpenForms.OfType<FormDCTProperties>().Single(d => d.Visible);
        Assert.Contains("Width:  3", Ui.Get<Label>(dialog, "lblTipInfo").Text);
        Surface tip = dct.getTip();
        // Cancelling the tip picker and pressing OK must keep the very same tip object.
        Ui.Dialogs(() => Ui.Click(dialog, "picTip_Click"), (string)null);
        Ui.Get<Button>(dialog, "butOK").PerformClick();
        Assert.Same(tip, dct.getTip());
        dialog.Close();
        form.Close();
    }

    [Fact]
    public void LennardJonesPropertiesInOtherUnitsGiveTheSameResultAsInSIUnits() {
        frmMain form = Ui.StartMain();
        Ui.LoadInput(form, SampleSds());
        Ui.Get<ComboBox>(form, "cmbFilterSelect").SelectedIndex = 6;
        Ui.Click(form, "butFilterProperties_Click");
        FormPerAtomLJProperties dialog = Application.OpenForms.OfType<FormPerAtomLJProperties>().Single();
        Ui.Dialogs(() => Ui.Click(dialog, "picTip_Click"), Ui.TempFile(".sds", Tip));
        Ui.Get<TextBox>(dialog, "txtWellDepth").Text = "1e-21";
        Ui.Get<ComboBox>(dialog, "cmbWellDepthUnit").SelectedIndex = 0;
        Ui.Get<TextBox>(dialog, "txtHardSphereRadius").Text = "1";
        Ui.Get<ComboBox>(dialog, "cmbHardSphereRadiusUnit").SelectedIndex = 1;
        Ui.Get<TextBox>(dialog, "txtRealWorldTipWidth").Text = "50";
        Ui.Get<ComboBox>(dialog, "cmbRealWorldTipWidthUnit").SelectedIndex = 2;
        Ui.Get<TextBox>(dialog, "txtRealWorldSampleWidth").Text = "5";
        Ui.Get<ComboBox>(dialog, "cmbRealWorldSampleWidthUnit").SelectedIndex = 1;
        Ui.Get<TextBox>(dialog, "txtAtomLayersIncluded").Text = "1";
        Ui.Dialogs(() => Ui.Click(dialog, "picTip_Click"), (string)null);
        Ui.Get<Button>(dialog, "butOK").PerformClick();
        Ui.Run(form, 6);
        double[,] inOtherUnits = Output(form).surfaceArray;

        FilterPerAtomLJ lj = (FilterPerAtomLJ)Ui.Get<FManager>(form, "filterManager").getFilter(6);
        Assert.Equal(3, lj.getTip().width());
        lj.storeLJValues_NoProcess("1e-21", "J", "1e-9", "m", "5e-9", "m", "5e-9", "m", "1");
        Ui.Run(form, 6);
        FaultTests.AssertClose(Output(form).surfaceArray, inOtherUnits);
        form.Close();
    }

    [Fact]
    public void EachOfTheEightFiltersRunsOnTheInput() {
        frmMain form = Ui.StartMain();
        // With no input every filter refuses to run. The DCT and Lennard-Jones filters also refuse
        // without a tip.
        Assert.Equal("Cannot run. Please choose a surface.", Ui.Run(form, 3).Single());
        Ui.LoadInput(form, Ui.Png(8, 6, 10));
        Assert.Equal("Cannot run. Please choose a tip.", Ui.Run(form, 4).Single());
        Assert.Equal("Cannot run. Please choose a tip.", Ui.Run(form, 6).Single());
        Surface input = Ui.Get<Surface>(form, "perfect");
        Bitmap bitmap = input.getBitmap();
        FManager filters = Ui.Get<FManager>(form, "filterManager");
        // Tips are set directly on the filter objects, so no dialog is needed for filters 4 and 6.
        Surface tip = Ui.Surface(Ui.TempFile(".sds", Tip));
        ((FilterDCT)filters.getFilter(4)).setTip(tip);
        ((FilterPerAtomLJ)filters.getFilter(6)).setTip(tip);
        ((FilterPerAtomLJ)filters.getFilter(6)).storeLJValues_NoProcess("1e-21", "J", "1e-9", "m", "5e-9", "m", "5e-9", "m", "1");
        // Each run must show no message.
        Func<int, Surface> run = i => { Assert.Empty(Ui.Run(form, i)); return Output(form); };
        List<Thread> changers = new List<Thread>();
        // Records the thread of each Enabled change of the Run button. Eight runs with two changes
        // each give the 16 checked at the end, and all of them must be on the test's own thread.
        Ui.Get<Button>(form, "butRunFilter").EnabledChanged += delegate { changers.Add(Thread.CurrentThread); };

        Assert.Equal(bitmap.GetPixel(3, 3), run(0).getBitmap().GetPixel(1, 1));
        Bitmap rotated = run(1).getBitmap();
        // Rotating the 8x6 input gives 6x8, and the bottom-left input pixel (0, 5) becomes the
        // top-left output pixel.
        Assert.Equal(new Size(6, 8), rotated.Size);
        Assert.Equal(bitmap.GetPixel(0, 5), rotated.GetPixel(0, 0));
        Color pixel = bitmap.GetPixel(2, 3);
        // The blue filter puts the integer mean of red, green and blue into blue and zeroes the
        // other two channels.
        Assert.Equal(Color.FromArgb(0, 0, (pixel.R + pixel.G + pixel.B) / 3), run(2).getBitmap().GetPixel(2, 3));
        Surface blur = run(3);
        double sum = 0;
        // Sums the 3x3 block around (2, 3): x from 1 to 3 and y from 2 to 4. The blur must give
        // the mean to 9 places.
        for (int y = 2; y <= 4; y++)
            for (int x = 1; x <= 3; x++)
                sum += input.surfaceArray[x, y];
        Assert.Equal(sum / 9, blur.surfaceArray[2, 3], 9);
        Assert.True(blur.has3DData());
        Assert.Same(blur.getBitmap(), Ui.Get<PictureBox>(form, "picOutput").Image);
        Surface dct = run(4);
        Assert.True(dct.has3DData());
        Assert.NotEqual(0, dct.surfaceArray[1, 1]);
        Assert.Equal(input.surfaceArray, run(5).surfaceArray);
        Assert.True(run(6).has3DData());
        // The vertical flip sends row 5 of 6 to row 0, that is, y becomes 5 - y.
        Assert.Equal(bitmap.GetPixel(2, 5), run(7).getBitmap().GetPixel(2, 0));
        Assert.Equal(16, changers.Count);
        Assert.All(changers, t => Assert.Same(Thread.CurrentThread, t));
        form.Close();
    }

    [Fact]
    public void StopPausesTheRunningFilterAndEnablesRunAgain() {
        frmMain form = Ui.StartMain();
        Ui.LoadInput(form, Ui.Png(64, 64, 3));
        FManager filters = Ui.Get<FManager>(form, "filterManager");
        ((FilterDCT)filters.getFilter(4)).setTip(Ui.Surface(Ui.Png(16, 16, 10)));
        Ui.Get<ComboBox>(form, "cmbFilterSelect").SelectedIndex = 4;
        Ui.Click(form, "butRunFilter_Click");
        ProgressBar progress = Ui.Get<ProgressBar>(form, "progressBar1");
        // Pumps events until progress first moves, so the stop lands on a filter that is really
        // running.
        while (progress.Value == 0)
            Application.DoEvents();
        Ui.Click(form, "butStopFilter_Click");
        // Stopping resets progress to 0 of 100 and swaps which button is enabled.
        Assert.Equal(0, progress.Value);
        Assert.Equal(100, progress.Maximum);
        Assert.True(Ui.Get<Button>(form, "butRunFilter").Enabled);
        Assert.False(Ui.Get<Button>(form, "butStopFilter").Enabled);
        // Gives the filter thread time to reach the suspended state before it is checked.
        Thread.Sleep(100);
        Thread stopped = Ui.Get<Thread>(form, "filterThread");
        Assert.True((stopped.ThreadState & ThreadState.Suspended) != 0);
        // Running again ends the paused run.
        Ui.Run(form, 5);
        // The paused thread must end within 5 seconds once a new run starts.
        Assert.True(stopped.Join(5000));
        Assert.Equal(Ui.Get<Surface>(form, "perfect").surfaceArray, Output(form).surfaceArray);
        form.Close();
    }

    [Fact]
    public void ViewIn3DDrawsTheSurfaceWithTheToolLineAndTurns() {
        frmMain form = Ui.StartMain();
        Assert.Contains("no surface to view", Ui.Dialogs(() => Ui.Click(form, "ButShowOpenGLClick")).Single());
        Ui.LoadInput(form, Ui.Png(24, 16, 10));
        Ui.Run(form, 0);
        // The halving filter gives no 3D data; the blur run next does.
        Assert.Contains("Only some filters generate 3D data", Ui.Dialogs(() => Ui.Click(form, "ButShowOpenGLClick")).Single());
        Ui.Run(form, 3);
        Ui.Get<CheckedListBox>(form, "chkListTools").SetItemChecked(0, true);
        // With the tool checked, this press and release make a line from (2, 2) to (20, 12) that
        // the 3D view must also draw.
        Ui.Call(form, "PicOutputMouseDown", form, Ui.Mouse(2, 2));
        Ui.Call(form, "PicOutputMouseUp", form, Ui.Mouse(20, 12));
        Ui.Click(form, "ButShowOpenGLClick");
        FormOpenGL window = Ui.Get<FormOpenGL>(form, "formOpenGL");
        Ui.Paint(window);

        Bitmap shot = new Bitmap(window.ClientSize.Width, window.ClientSize.Height);
        // Reads the window's pixels back from the screen. Strongly green pixels count the surface
        // and strongly red ones count the tool line.
        Graphics.FromImage(shot).CopyFromScreen(window.PointToScreen(Point.Empty), Point.Empty, shot.Size);
        int green = 0, red = 0;
        for (int y = 0; y < shot.Height; y++)
            for (int x = 0; x < shot.Width; x++) {
                Color c = shot.GetPixel(x, y);
                if (c.G > 40 && c.G > 2 * c.R) green++;
                if (c.R > 200 && c.G < 50) red++;
            }
        Assert.True(green > 1000, green + " green pixels");
        Assert.True(red > 20, red + " red pixels");

        SurfaceView view = Ui.Get<SurfaceView>(window, "view3D");
        Ui.Call(window, "FormOpenGLMouseDown", window, Ui.Mouse(10, 10));
        Ui.Call(window, "FormOpenGLMouseMove", window, Ui.Mouse(110, 20));
        // These are the reset angles (-50, 0, 45) plus 3 on x and 30 on z, for a drag of 10 pixels
        // down and 100 across.
        Assert.Equal(new[] { -47.0, 0, 75 }, new[] { view.xAxisRot, view.yAxisRot, view.zAxisRot });
        Ui.Get<MenuItem>(window, "mnuResetView").PerformClick();
        Assert.Equal(new[] { -50.0, 0, 45 }, new[] { view.xAxisRot, view.yAxisRot, view.zAxisRot });
        Ui.Call(window, "OnKeyDown", new KeyEventArgs(Keys.Left));
        Ui.Call(window, "OnKeyDown", new KeyEventArgs(Keys.Up));
        // Left turns z by -5 and Up turns x by -5.
        Assert.Equal(new[] { -55.0, 0, 40 }, new[] { view.xAxisRot, view.yAxisRot, view.zAxisRot });
        Ui.Get<MenuItem>(window, "mnuAutoRotate").PerformClick();
        Ui.Paint(window);
        // With auto-rotate on, one paint adds 1 degree to z.
        Assert.Equal(41, view.zAxisRot);
        window.Close();
        form.Close();
    }

    [Fact]
    public void SavingTheFalseColourImageHidesOrShowsTheTools() {
        frmMain form = Ui.StartMain();
        Button hide = Ui.Get<Button>(form, "butExportImageHideTools");
        Button show = Ui.Get<Button>(form, "butExportImageShowTools");
        Assert.Contains("no image to save", Ui.Dialogs(() => Ui.Call(form, "ButExportImageClick", hide, EventArgs.Empty)).Single());
        Ui.LoadInput(form, Ui.Png(16, 16, 10));
        Ui.Run(form, 3);
        Ui.Get<CheckedListBox>(form, "chkListTools").SetItemChecked(0, true);
        // A horizontal line along y = 8 from x = 2 to 12, so pixel (7, 8) lies on it.
        Ui.Call(form, "PicOutputMouseDown", form, Ui.Mouse(2, 8));
        Ui.Call(form, "PicOutputMouseUp", form, Ui.Mouse(12, 8));
        string hidden = Ui.TempFile(".bmp"), shown = Ui.TempFile(".bmp");
        Ui.Dialogs(() => Ui.Call(form, "ButExportImageClick", hide, EventArgs.Empty), hidden);
        Ui.Dialogs(() => Ui.Call(form, "ButExportImageClick", show, EventArgs.Empty), shown);
        // The saved copy without tools keeps the output's own pixel, while the copy with tools has
        // the line's red.
        Assert.Equal(Output(form).getBitmap().GetPixel(7, 8).ToArgb(), new Bitmap(hidden).GetPixel(7, 8).ToArgb());
        // ToArgb compares colour values only; the named Color.Red is not equal to a pixel read
        // back from a file.
        Assert.Equal(Color.Red.ToArgb(), new Bitmap(shown).GetPixel(7, 8).ToArgb());
        // The dialog's first type, BMP, is the one written.
        Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(hidden), 0, 2));
        form.Close();
    }

    [Fact]
    public void SavingTheDataWritesAnSdsTableThatLoadsAgain() {
        frmMain form = Ui.StartMain();
        Assert.Contains("no surface to view", Ui.Dialogs(() => Ui.Click(form, "ButExportSDSDataClick")).Single());
        Ui.LoadInput(form, Ui.TempFile(".sds", "1.5 2 3\n4 5 -6\n"));
        Ui.Run(form, 7);
        // The flip's output has no SDS data to save, while the no-change run on the next line
        // does.
        Assert.Contains("no SDS data to save", Ui.Dialogs(() => Ui.Click(form, "ButExportSDSDataClick")).Single());
        Ui.Run(form, 5);
        string saved = Ui.TempFile(".sds");
        Ui.InCulture("de-DE", () => Ui.Dialogs(() => Ui.Click(form, "ButExportSDSDataClick"), saved));
        // Even in a comma locale the values are written with a decimal point, each followed by a
        // space, with one row per line.
        Assert.Equal("1.5 2 3 \n4 5 -6 \n", File.ReadAllText(saved));
        double[,] data = Output(form).surfaceArray;
        Ui.LoadInput(form, saved);
        // Loading the saved file gives back the same array.
        Assert.Equal(data, Ui.Get<Surface>(form, "perfect").surfaceArray);
        form.Close();
    }

    [Fact]
    public void TheMeasuringToolDrawsALineAndGivesItsLengthAndHeights() {
        frmMain form = Ui.StartMain();
        CheckedListBox tools = Ui.Get<CheckedListBox>(form, "chkListTools");
        Assert.Equal("No image to use tools on. Please generate a new image first.",
            Ui.Dialogs(() => tools.SetItemChecked(0, true)).Single());
        // A refused check leaves the tool unchecked.
        Assert.Empty(tools.CheckedIndices);
        Ui.LoadInput(form, SampleSds());
        Ui.Run(form, 5);
        tools.SetItemChecked(0, true);
        Ui.Call(form, "PicOutputMouseDown", form, Ui.Mouse(1, 1));
        // The move changes the end before release. The release sets it to (4, 5), and the move
        // after the release leaves it there, giving length 5 from offsets 3 and 4.
        Ui.Call(form, "PicOutputMouseMove", form, Ui.Mouse(6, 6));
        Ui.Call(form, "PicOutputMouseUp", form, Ui.Mouse(4, 5));
        Ui.Call(form, "PicOutputMouseMove", form, Ui.Mouse(7, 7));
        // Heights: (1, 1) is 2 and (4, 5) is 0.
        Assert.Equal("Start: (1, 1)\nEnd: (4, 5)\nLength: 5 pixels\n\nStart height: 2\nEnd height: 0\nHeight difference: -2\n",
            Ui.Get<Label>(form, "lblToolInfo").Text);
        Bitmap painted = new Bitmap(8, 8);
        // Painting draws the line onto the painted surface only. The line starts at (1, 1), which
        // turns red, while the output bitmap's own pixel stays unchanged.
        Ui.Call(form, "PicOutputPaint", form, new PaintEventArgs(Graphics.FromImage(painted), new Rectangle(0, 0, 8, 8)));
        Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(1, 1).ToArgb());
        Assert.NotEqual(Color.Red.ToArgb(), Output(form).getBitmap().GetPixel(1, 1).ToArgb());
        // A new run's output is the one measured.
        Ui.Run(form, 3);
        Ui.Call(form, "PicOutputMouseDown", form, Ui.Mouse(1, 1));
        Ui.Call(form, "PicOutputMouseUp", form, Ui.Mouse(4, 5));
        Assert.Contains("Start height: " + Output(form).surfaceArray[1, 1] + "\n", Ui.Get<Label>(form, "lblToolInfo").Text);
        form.Close();
    }
}
