using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using 数据记录仪配置工具;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the real main window on its own STA thread. A WinForms timer (it keeps ticking inside
/// modal loops) answers the message boxes and dialogs the handlers open, in the order queued.
/// </summary>
public class Ui
{
    public frmMain Form;
    public readonly List<string> Messages = new List<string>();
    private readonly Queue<Func<Form, bool>> handlers = new Queue<Func<Form, bool>>();

    public static string Root
    {
        get
        {
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(d, "stubs"))) d = Path.GetDirectoryName(d.TrimEnd('/'));
            return d;
        }
    }

    public static void Run(Action<Ui> body)
    {
        Exception error = null;
        var ui = new Ui();
        var t = new Thread(() =>
        {
            var timer = new System.Windows.Forms.Timer { Interval = 30 };
            timer.Tick += (s, e) => ui.Tick();
            try
            {
                timer.Start();
                ui.Form = new frmMain();
                ui.Form.Show();
                ui.Wait(0.2);
                body(ui);
            }
            catch (Exception ex) { error = ex; }
            finally
            {
                timer.Stop();
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) if (!(f is frmMain)) f.Dispose();
                // Dispose, not Close: closing asks first and then ends the whole process.
                ui.Form.serialPort_主机.Close();
                ui.Form.Dispose();
            }
        });
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        if (!t.Join(TimeSpan.FromSeconds(90))) throw new TimeoutException("UI test did not finish; boxes: " + string.Join(" / ", ui.Messages));
        if (error != null) throw new Exception("UI test failed", error);
    }

    private void Tick()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
        {
            if (f is frmMain || !f.Visible) continue;
            // Acting later, not inside Tick: an action may open another modal box, and the
            // timer does not tick again until this Tick returns.
            if (handlers.Count > 0 && handlers.Peek()(f)) { handlers.Dequeue(); return; }
            if (f.GetType().Name == "MessageBoxForm") { Click(f, null); return; }
        }
    }

    private void Click(Form box, string button)
    {
        Messages.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
        var buttons = box.Controls.OfType<Button>().ToList();
        Later(box, (buttons.FirstOrDefault(b => b.Text.Replace("&", "") == button) ?? buttons.First()).PerformClick);
    }

    /// <summary>Answers the next message box with the given button ("OK", "Yes", "No", "Cancel").</summary>
    public void Answer(string button)
    {
        handlers.Enqueue(f => { if (f.GetType().Name != "MessageBoxForm") return false; Click(f, button); return true; });
    }

    /// <summary>Types a path into the next open/save file dialog and confirms it.</summary>
    public void File(string path)
    {
        handlers.Enqueue(f =>
        {
            object dialog = f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f);
            if (!(dialog is FileDialog)) return false;
            Field<ComboBox>(dialog, "fileNameComboBox").Text = path;
            Later(f, Field<Button>(dialog, "openSaveButton").PerformClick);
            return true;
        });
    }

    /// <summary>Acts on the next dialog of type T once it is shown.</summary>
    public void Dialog<T>(Action<T> act) where T : Form
    {
        handlers.Enqueue(f => { if (!(f is T)) return false; Later(f, () => act((T)f)); return true; });
    }

    private static void Later(Form f, Action a)
    {
        f.BeginInvoke(a);
    }

    public void Wait(double seconds)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(5); }
    }

    /// <summary>Clicks a button of the window, bringing its tab pages to the front first.</summary>
    public void Press(string button)
    {
        var b = Get<Button>(button);
        for (Control c = b; c != null; c = c.Parent)
            if (c is TabPage) ((TabControl)c.Parent).SelectedTab = (TabPage)c;
        b.PerformClick();
    }

    public T Get<T>(string field) { return Field<T>(Form, field); }

    public static T Field<T>(object o, string name)
    {
        for (Type t = o.GetType(); ; t = t.BaseType)
        {
            FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (fi != null) return (T)fi.GetValue(o);
        }
    }

    public static string Cell(DataGridView g, int row, string column)
    {
        return (g.Rows[row].Cells[column].Value ?? "").ToString();
    }

    public static string Temp(string name)
    {
        string d = Path.Combine(Path.GetTempPath(), "jm-tests");
        Directory.CreateDirectory(d);
        return Path.Combine(d, name);
    }
}
