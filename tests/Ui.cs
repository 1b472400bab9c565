using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torrelio.Tests
{
    /// <summary>
    /// Closes the modal dialogs a test opens: each open dialog is handed to the next handler queued,
    /// or, with none queued, message boxes are answered OK. The texts shown are kept in Shown.
    /// </summary>
    public static class Ui
    {
        public static List<string> Shown = new List<string>();
        private static Queue<Func<Form, bool>> handlers = new Queue<Func<Form, bool>>();
        private static Timer timer;

        static Ui()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        public static void Reset()
        {
            Shown.Clear();
            handlers.Clear();
            if (timer == null)
            {
                timer = new Timer();
                timer.Interval = 50;
                timer.Tick += delegate { tick(); };
                timer.Start();
            }
        }

        /// <summary>Answers the next message box with the given result.</summary>
        public static void Answer(DialogResult result)
        {
            handlers.Enqueue(f => { if (!isMessageBox(f)) return false; close(f, result); return true; });
        }

        /// <summary>Runs an action on the next dialog of type T (it must close it).</summary>
        public static void On<T>(Action<T> action) where T : Form
        {
            handlers.Enqueue(f => { if (!(f is T)) return false; action((T)f); return true; });
        }

        /// <summary>Raises KeyDown on a control as a key press would.</summary>
        public static void Key(Control c, Keys keyData)
        {
            typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(c, new object[] { new KeyEventArgs(keyData) });
        }

        /// <summary>Shows a form and lets it process its messages.</summary>
        public static T Show<T>(T form) where T : Form
        {
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Answers the next file dialog as a user would: types the path and presses Save, or Cancel when null.</summary>
        public static void SaveAs(string path)
        {
            handlers.Enqueue(f =>
            {
                FileDialog d = owner(f);
                if (d == null) return false;
                if (path != null) ((Control)field(d, "fileNameComboBox")).Text = path;
                ((Button)field(d, path == null ? "cancelButton" : "openSaveButton")).PerformClick();
                return true;
            });
        }

        private static object field(object o, string name)
        {
            return o.GetType().BaseType.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
        }

        private static FileDialog owner(Form f)
        {
            for (Type t = f.GetType(); t != null; t = t.BaseType)
                foreach (var fi in t.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                    if (typeof(CommonDialog).IsAssignableFrom(fi.FieldType)) return fi.GetValue(f) as FileDialog;
            return null;
        }

        /// <summary>Moves the focus to a control, as Tab or a click would, and lets the events run.</summary>
        public static bool Focus(Control c)
        {
            c.Focus();
            Application.DoEvents();
            return c.Focused;
        }

        private static bool isMessageBox(Form f)
        {
            return f.GetType().Name.Contains("MessageBox");
        }

        private static void close(Form f, DialogResult result)
        {
            f.DialogResult = result;
            f.Close();
        }

        private static bool busy;

        private static void tick()
        {
            if (busy) return;
            busy = true;
            try
            {
                foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (!f.Modal || !f.Visible) continue;
                    if (isMessageBox(f)) Shown.Add(f.Text + ":" + messageText(f));
                    if (handlers.Count > 0 && handlers.Peek()(f)) { handlers.Dequeue(); return; }
                    if (isMessageBox(f)) { close(f, DialogResult.OK); return; }
                }
            }
            finally
            {
                busy = false;
            }
        }

        private static string messageText(Form f)
        {
            System.Reflection.FieldInfo field = f.GetType().GetField("msgbox_text",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return field == null ? "" : (string)field.GetValue(f);
        }
    }

    static class FormsExt
    {
        public static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms) yield return f;
        }
    }
}
