/*
 * Drives a real Main form against MeterStandIn processes that answer on a pty, choosing ports
 * through the Port box and reaching private members by reflection. Ui.Start leaves the poll timer
 * stopped, so a reading advances only when a test calls Tick, and the order of reported values can
 * be traced line by line. Dialogs instances answer the modal boxes a handler opens and collect
 * their text, which the tests compare with what the user would be told. In each nested using, Main
 * is disposed before the meter it talked to.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SE376.Tests
{
    /// <summary>The jobs that talk to the meter, against the meter stand-in on a pty.</summary>
    public class MeterTests
    {
        private static readonly string Readings = Path.Combine(Ui.Repo, "stubs", "meter", "readings.txt");

        /// <summary>
        /// Calls the private poll handler directly with main as sender, so one call is exactly one
        /// poll; with the timer stopped nothing else polls in between.
        /// </summary>
        private static void Tick(Main main)
        {
            Ui.Call(main, "MainTimer_Tick", main, EventArgs.Empty);
        }

        private static bool LoadDataEnabled(Main main)
        {
            return Ui.Get<ToolStripMenuItem>(main, "loadDataToolStripMenuItem").Enabled;
        }

        /// <summary>
        /// Returns Run then Stop, the order the expected arrays below use.
        /// </summary>
        private static bool[] RunStopEnabled(Main main)
        {
            return new[] { Ui.Get<ToolStripMenuItem>(main, "runToolStripMenuItem").Enabled, Ui.Get<ToolStripMenuItem>(main, "stopToolStripMenuItem").Enabled };
        }

        [Fact]
        public void PortBoxConnectsAndTellsTheModel()
        {
            // Model 376 is the default Main also shows with no meter, so this block checks the
            // full connected state.
            using (var meter = new MeterStandIn("--model", "376", "--readings", Readings))
            using (Main main = Ui.Start())
            {
                Ui.ChoosePort(main, meter.PortName);
                Assert.True(Ui.Get<bool>(main, "ConnectFlag"));
                Assert.Equal("SE376 - On Connection (" + meter.PortName + ")", main.Text);
                Assert.Equal("SE376", Ui.Text(Ui.Panel(main), "lblModel"));
                Assert.True(LoadDataEnabled(main));
                // Run is offered and Stop is not until a run has started.
                Assert.Equal(new[] { true, false }, RunStopEnabled(main));

                // Each tick takes the next reading, so the second tick must show a different value
                // from the first.
                Tick(main);
                Assert.Equal("23.45 °C", Ui.Text(Ui.Panel(main), "lblValue"));
                Tick(main);
                Assert.Equal("23.52 °C", Ui.Text(Ui.Panel(main), "lblValue"));
            }
            // A 375 answer must change the title, the panel, the Load Data menu and the REL
            // command code.
            using (var meter = new MeterStandIn("--model", "375", "--readings", Readings))
            using (Main main = Ui.Start())
            {
                Ui.ChoosePort(main, meter.PortName);
                Assert.Equal("SE375 - On Connection (" + meter.PortName + ")", main.Text);
                Assert.Equal("SE375", Ui.Text(Ui.Panel(main), "lblModel"));
                Assert.False(LoadDataEnabled(main));
                Assert.Equal(82, main.RelCommandCode);
            }
            // A pick made while the timer's scan is still on /dev/ttyS0 waits for it and wins.
            using (var scanned = new MeterStandIn("--model", "375", "--readings", Readings))
            using (var chosen = new MeterStandIn("--readings", Readings))
            using (Main main = Ui.Start())
            {
                // tests/run's mount namespace: the scan's one port becomes the scanned meter
                Shell("mount --bind " + scanned.PortName + " /dev/ttyS0");
                // The finally removes the bind mount even when a pump or assert throws, so later
                // tests do not find /dev/ttyS0 bound to a deleted pty.
                try
                {
                    // This tick starts the scan, and the pump waits until the scan has opened the
                    // bound port before the user's pick arrives.
                    Tick(main);
                    Ui.Pump(() => Ui.Get<System.IO.Ports.SerialPort>(main, "_port").IsOpen, 2000);
                    Ui.ChoosePort(main, chosen.PortName);
                    Ui.Pump(() => false, 1000);   // time for a second answer, had there been one
                }
                finally
                {
                    Shell("umount -l /dev/ttyS0");
                }
                // The title names the chosen port, so a late answer from the scan did not replace
                // it.
                Assert.Equal("SE376 - On Connection (" + chosen.PortName + ")", main.Text);
                Tick(main);
                Assert.Equal("23.45 °C", Ui.Text(Ui.Panel(main), "lblValue"));
            }
        }

        /// <summary>
        /// The command is wrapped in double quotes for sh -c, so it must not contain double quotes
        /// itself.
        /// </summary>
        private static void Shell(string command)
        {
            using (var p = Process.Start(new ProcessStartInfo("sh", "-c \"" + command + "\"") { UseShellExecute = false }))
                p.WaitForExit();
        }

        [Fact]
        public void PortBoxWithoutAMeterStopsTheScan()
        {
            using (Main main = Ui.Start())
            {
                // /dev/null opens but never answers, so the search ends with no connection.
                Ui.ChoosePort(main, "/dev/null");
                Assert.False(Ui.Get<bool>(main, "ConnectFlag"));
                Assert.Equal("SE376 - No meter on /dev/null", main.Text);
                // With a port chosen by hand, the timer no longer scans.
                Ui.Set(main, "searchTickCounter", 10);
                Tick(main);
                // The tick neither restarts the search nor changes the title.
                Assert.False(Ui.Get<bool>(main, "isSearching"));
                Assert.Equal("SE376 - No meter on /dev/null", main.Text);
            }
        }

        [Fact]
        public void FiveFailedReadsDropTheConnection()
        {
            using (var meter = new MeterStandIn("--readings", Readings))
            using (Main main = Ui.Start())
            {
                Ui.ChoosePort(main, meter.PortName);
                // Killing the meter leaves the pty open but silent, so every following poll fails.
                meter.Stop();
                // Four failed polls still keep the connection; the fifth drops it.
                for (int i = 0; i < 4; i++)
                    Tick(main);
                Assert.True(Ui.Get<bool>(main, "ConnectFlag"));
                Tick(main);
                Assert.False(Ui.Get<bool>(main, "ConnectFlag"));
                Assert.Equal("SE376 - No Connection", main.Text);
                Assert.False(LoadDataEnabled(main));
                // With no connection both Run and Stop are disabled.
                Assert.Equal(new[] { false, false }, RunStopEnabled(main));
            }
        }

        [Fact]
        public void LoadDataDownloadsTheMemoryIntoTheDataLogger()
        {
            using (var meter = new MeterStandIn("--readings", Readings, "--memory", Ui.SampleRec))
            using (Main main = Ui.Start())
            {
                Ui.ChoosePort(main, meter.PortName);
                string temp = Path.Combine(Variables.TempPath, "DataSetsTemp.tmp");
                // Deleting the temp image first makes the byte comparison below prove this
                // download wrote it.
                File.Delete(temp);
                using (var dialogs = new Dialogs(main))
                {
                    Ui.Click(main, "loadDataToolStripMenuItem");
                    // An empty list means the download raised no message box.
                    Assert.Empty(dialogs.Messages);
                }
                DataGridView grid = Ui.DataLogger(main).GetDataGridView();
                Assert.Equal(2, grid.Rows.Count);
                Assert.Equal("10", Ui.Row(grid, 0)[4]);
                Assert.Equal("F", Ui.Row(grid, 1)[5]);
                Assert.Equal(File.ReadAllBytes(Ui.SampleRec), File.ReadAllBytes(temp));
            }
        }

        [Fact]
        public void LoadDataReportsAFailedDownloadAndKeepsNoPartialImage()
        {
            using (var meter = new MeterStandIn("--readings", Readings, "--memory", Ui.SampleRec))
            using (Main main = Ui.Start())
            {
                Ui.ChoosePort(main, meter.PortName);
                // The meter goes silent after connecting, so the download itself fails.
                meter.Stop();
                using (var dialogs = new Dialogs(main))
                {
                    Ui.Click(main, "loadDataToolStripMenuItem");
                    Assert.Equal("There was error, please try again! Error code = 1002", dialogs.Messages.Single());
                }
                using (var dialogs = new Dialogs(main))
                {
                    Ui.Click(main, "dataSetCollectionFileToolStripMenuItem");
                    // The failed download left nothing to save, which is how the test shows no
                    // partial image was kept.
                    Assert.Equal("No data to save. Please load data first.", dialogs.Messages.Single());
                }
            }
        }

        [Fact]
        public void LoadDataIsRefusedWithoutConnectionForA375WhileRecordingAndForAnEmptyMemory()
        {
            string recording = Path.GetTempFileName();
            // The first reading carries REC so the meter reports recording; the second does not,
            // and no --memory is given, so memory is empty.
            File.WriteAllLines(recording, new[] { "21.00 REC", "21.00" });
            try
            {
                // No port is chosen, so Load Data fails on the connection check.
                using (Main main = Ui.Start())
                using (var dialogs = new Dialogs(main))
                {
                    Ui.Click(main, "loadDataToolStripMenuItem");
                    Assert.Equal("There is no connection with meter!", dialogs.Messages.Single());
                }
                using (var meter = new MeterStandIn("--model", "375", "--readings", Readings))
                using (Main main = Ui.Start())
                {
                    Ui.ChoosePort(main, meter.PortName);
                    using (var dialogs = new Dialogs(main))
                    {
                        // Called directly because the menu item is disabled for a 375 and
                        // PerformClick on a disabled item does nothing.
                        main.LoadDataFromMeter();
                        Assert.Equal("SE375 does not support data logging.", dialogs.Messages.Single());
                    }
                }
                using (var meter = new MeterStandIn("--readings", recording))
                using (Main main = Ui.Start())
                {
                    Ui.ChoosePort(main, meter.PortName);
                    // Takes the REC reading, so Load Data sees a recording meter.
                    Tick(main);
                    using (var dialogs = new Dialogs(main))
                    {
                        Ui.Click(main, "loadDataToolStripMenuItem");
                        Assert.StartsWith("The meter is recording data", dialogs.Messages.Single());
                    }
                    // Takes the plain reading, so recording has ended and only the empty memory
                    // remains.
                    Tick(main);
                    using (var dialogs = new Dialogs(main))
                    {
                        Ui.Click(main, "loadDataToolStripMenuItem");
                        Assert.Equal("There was not any data recorded in memory of meter!", dialogs.Messages.Single());
                    }
                }
            }
            finally
            {
                File.Delete(recording);
            }
        }

        [Fact]
        public void RealTimeRunPlotsTheReadingsAndStopFitsThem()
        {
            using (var meter = new MeterStandIn("--readings", Readings))
            using (Main main = Ui.Start())
            {
                Ui.ChoosePort(main, meter.PortName);
                // A real-time run is fed by the running poll timer, so it is started here and
                // stopped again after Stop.
                main.StartMainTimer();
                Graph rt = Ui.Get<Graph>(main, "RealTimeGraph");
                // The Dialogs instance accepts whatever dialog Run opens, using its default
                // fields.
                using (new Dialogs(main))
                {
                    Ui.Click(main, "runToolStripMenuItem");
                    // Waits up to 15 s for at least two plotted rows.
                    Ui.Pump(() => rt.dgvTabular.Rows.Count >= 2, 15000);
                }
                Ui.Click(main, "stopToolStripMenuItem");
                main.StopMainTimer();

                var pc = rt.GetPesgoControl();
                int n = rt.dgvTabular.Rows.Count;
                Assert.True(n >= 2);
                // Every table row must be one plotted point, and the manual X range must span the
                // first to the last point.
                Assert.Equal(n, pc.PeData.Points);
                Assert.Equal(pc.PeData.Xii[0, 0], pc.PeGrid.Configure.ManualMinX);
                Assert.Equal(pc.PeData.Xii[0, n - 1], pc.PeGrid.Configure.ManualMaxX);
                Assert.Equal(n.ToString(), Ui.Text(rt, "txtDataNo"));
                string[] served = File.ReadAllLines(Readings).Select(l => l.Split(' ')[0]).ToArray();
                Assert.Contains(Ui.Row(rt.dgvTabular, 0)[3], served);
                Assert.Equal("C", Ui.Row(rt.dgvTabular, 0)[4]);
            }
        }

        [Fact]
        public void RelButtonReachesTheMeterOrSaysNoConnection()
        {
            using (Main main = Ui.Start())
            using (var dialogs = new Dialogs(main))
            {
                ((Button)Ui.Panel(main).Controls.Find("btnREL", true).Single()).PerformClick();
                // Without a connection REL only shows a message.
                Assert.Equal("No Connection", dialogs.Messages.Single());
            }
            using (var meter = new MeterStandIn("--readings", Readings))
            using (Main main = Ui.Start())
            {
                Ui.ChoosePort(main, meter.PortName);
                var rel = (Button)Ui.Panel(main).Controls.Find("btnREL", true).Single();
                rel.PerformClick();
                // The status is updated from the meter's reply, so a tick is needed after each
                // click; the second click turns REL off again.
                Tick(main);
                Assert.Contains("REL", Ui.Text(Ui.Panel(main), "lblStatus"));
                rel.PerformClick();
                Tick(main);
                Assert.DoesNotContain("REL", Ui.Text(Ui.Panel(main), "lblStatus"));
            }
        }
    }
}
