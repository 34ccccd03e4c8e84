using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Nano_Visualizer;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program's forms as a user would: private handlers and fields by name, and the
/// modal file dialogs and message boxes answered from a timer while they are open.
/// </summary>
static class Ui {
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    public static T Get<T>(object o, string field) {
        return (T)o.GetType().GetField(field, Any).GetValue(o);
    }

    public static void Set(object o, string field, object value) {
        o.GetType().GetField(field, Any).SetValue(o, value);
    }

    public static object Call(object o, string method, params object[] args) {
        return o.GetType().GetMethod(method, Any).Invoke(o, args);
    }

    /// <summary>Raises a click handler with no event data, as a click does.</summary>
    public static void Click(object o, string handler) {
        Call(o, handler, o, EventArgs.Empty);
    }

    public static frmMain StartMain() {
        frmMain form = new frmMain();
        form.Show();
        Application.DoEvents();
        return form;
    }

    /// <summary>
    /// Runs action; each file dialog it opens gets the next answer typed as its file name (null
    /// cancels it), and each message box is closed. Returns the messages shown.
    /// </summary>
    public static List<string> Dialogs(Action action, params string[] answers) {
        List<string> messages = new List<string>();
        Queue<string> queue = new Queue<string>(answers);
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 50;
        timer.Tick += delegate {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) {
                if (f.GetType().Name == "MessageBoxForm") {
                    messages.Add(Get<string>(f, "msgbox_text"));
                    f.Close();
                } else if (f.GetType().Name == "DialogForm" && f.Visible) {
                    string answer = queue.Dequeue();
                    if (answer == null) {
                        f.Controls.OfType<Button>().First(b => b.Text == "Cancel").PerformClick();
                    } else {
                        f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = answer;
                        f.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
                    }
                }
            }
        };
        timer.Start();
        try {
            action();
        } finally {
            timer.Dispose();
        }
        return messages;
    }

    /// <summary>Paints a form now, as its paint message would.</summary>
    public static void Paint(Form form) {
        Call(form, "OnPaint", new PaintEventArgs(Graphics.FromImage(new Bitmap(1, 1)), form.ClientRectangle));
    }

    /// <summary>Selects filter i and runs it on the form's input, waiting for its thread.</summary>
    public static List<string> Run(frmMain form, int i) {
        Get<ComboBox>(form, "cmbFilterSelect").SelectedIndex = i;
        List<string> messages = Dialogs(() => Click(form, "butRunFilter_Click"));
        Thread thread = Get<Thread>(form, "filterThread");
        // The filter's thread changes the form through Invoke, so the form's messages are
        // handled while it runs.
        while (thread != null && thread.IsAlive)
            Application.DoEvents();
        return messages;
    }

    /// <summary>Runs action with the given culture as the current one.</summary>
    public static void InCulture(string name, Action action) {
        System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(name);
        try {
            action();
        } finally {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    public static string TempFile(string extension, string text = null) {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
        if (text != null)
            File.WriteAllText(path, text);
        return path;
    }

    /// <summary>A png whose pixel (x, y) has red x, green y and blue x + y, times step, modulo 256.</summary>
    public static string Png(int width, int height, int step) {
        Bitmap b = new Bitmap(width, height);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                b.SetPixel(x, y, Color.FromArgb(x * step % 256, y * step % 256, (x + y) * step % 256));
        string path = TempFile(".png");
        b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        return path;
    }

    /// <summary>Loads a file as the input surface through the input picture's click.</summary>
    public static void LoadInput(frmMain form, string path) {
        Dialogs(() => Click(form, "picPerfect_Click"), path);
    }

    public static Surface Surface(string path) {
        Surface s = new Surface();
        Call(s, "loadFromFile", path);
        return s;
    }

    public static MouseEventArgs Mouse(int x, int y) {
        return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
    }
}
