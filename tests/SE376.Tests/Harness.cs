using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// One Windows Forms program at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SE376.Tests
{
    /// <summary>Starts Main as Program does and reaches its private parts.</summary>
    static class Ui
    {
        public static readonly string Repo = FindRepo();
        public static readonly string SampleRec = Path.Combine(Repo, "stubs", "meter", "sample.rec");

        private static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "SE376.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>Shows a new Main with its poll timer stopped; tests tick it themselves.</summary>
        public static Main Start()
        {
            var main = new Main();
            main.StopMainTimer();
            // The timers outlive the form; a load re-enables the poll timer.
            main.Disposed += (s, e) =>
            {
                main.StopMainTimer();
                Get<System.Windows.Forms.Timer>(main, "MaxMinTimer").Enabled = false;
            };
            main.Show();
            Pump(() => false, 100);
            return main;
        }

        public static void Pump(Func<bool> until, int timeoutMs)
        {
            var sw = Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < timeoutMs)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Get<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        public static T Static<T>(Type t, string name)
        {
            return (T)t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        public static void Set(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
        }

        public static object Call(object o, string name, params object[] args)
        {
            var m = o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m.Invoke(o, args);
        }

        /// <summary>A menu item's Click, as the user gives it.</summary>
        public static void Click(Main main, string menuItem)
        {
            Get<ToolStripMenuItem>(main, menuItem).PerformClick();
        }

        public static string Text(Control parent, string name)
        {
            return parent.Controls.Find(name, true).Single().Text;
        }

        public static Graph DataLogger(Main main)
        {
            return Get<Graph>(main, "DataLogger");
        }

        public static RTPanel Panel(Main main)
        {
            return main.MdiChildren.OfType<RTPanel>().Single();
        }

        public static string[] Row(DataGridView grid, int row)
        {
            return grid.Rows[row].Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray();
        }

        /// <summary>Picks a port in the Port box, as the user does, and waits for the answer.</summary>
        public static void ChoosePort(Main main, string portName)
        {
            var combo = Get<ToolStripComboBox>(main, "comboPort");
            combo.Items.Add(portName);
            combo.SelectedItem = portName;
            Pump(() => !Get<bool>(main, "isSearching"), 5000);
        }

        /// <summary>Hands one 16-byte 'A' frame to Main as SendACommand leaves it in pBuf.</summary>
        public static void Feed(Main main, byte[] frame)
        {
            Array.Copy(frame, Get<byte[]>(main, "pBuf"), frame.Length);
            Call(main, "DecodeString");
        }

        /// <summary>File > Open > Data Set Collection file, answered with the given file.</summary>
        public static List<string> OpenRec(Main main, string path)
        {
            using (var dialogs = new Dialogs(main) { FileName = path })
            {
                Click(main, "setFileToolStripMenuItem");
                return dialogs.Messages;
            }
        }
    }

    /// <summary>
    /// Answers the modal dialogs that a handler opens while it runs: a file dialog gets FileName,
    /// a message box is recorded and closed with Answer, any other dialog is filled in by Fill and
    /// accepted.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public string FileName;
        public DialogResult Answer = DialogResult.OK;
        public Action<Form> Fill = f => { };
        private readonly FileDialog[] fileDialogs;
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

        public Dialogs(Main main)
        {
            fileDialogs = new FileDialog[] { Ui.Get<OpenFileDialog>(main, "openFileDialog1"), Ui.Get<SaveFileDialog>(main, "saveFileDialog1") };
            timer.Tick += Tick;
            timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (FileDialog d in fileDialogs)
            {
                var name = Ui.Get<ComboBox>(d, "fileNameComboBox");
                if (name.Visible && name.FindForm().Modal)
                {
                    name.Text = FileName;
                    Ui.Get<Button>(d, "openSaveButton").PerformClick();
                    return;
                }
            }
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
            {
                if (f.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add(Ui.Get<string>(f, "msgbox_text"));
                    f.DialogResult = Answer;
                }
                else if (f.AcceptButton is Button ok && !(f.GetType().Name == "DialogForm"))
                {
                    Fill(f);
                    ok.PerformClick();
                }
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    /// <summary>The meter stand-in on one end of a socat pty pair; PortName is the other end.</summary>
    sealed class MeterStandIn : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "se376-meter-" + Guid.NewGuid().ToString("N"));
        private readonly Process socat, meter;

        public MeterStandIn(params string[] options)
        {
            Directory.CreateDirectory(dir);
            socat = Process.Start(new ProcessStartInfo("socat",
                $"pty,raw,echo=0,link={dir}/meter pty,raw,echo=0,link={dir}/app") { UseShellExecute = false });
            Ui.Pump(() => File.Exists(PortName) && File.Exists(dir + "/meter"), 5000);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "meter.exe");
            meter = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {dir}/meter " + string.Join(" ", options)) { UseShellExecute = false });
            Thread.Sleep(500);
        }

        public string PortName => dir + "/app";

        /// <summary>Ends the stand-in, so that the port stays silent.</summary>
        public void Stop()
        {
            if (!meter.HasExited) meter.Kill();
            meter.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
            if (!socat.HasExited) socat.Kill();
            Directory.Delete(dir, true);
        }
    }
}
