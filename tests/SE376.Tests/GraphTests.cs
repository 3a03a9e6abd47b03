using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.EventArg;
using Xunit;

namespace SE376.Tests
{
    /// <summary>The graph jobs, on the sample memory image of the meter stand-in (two data sets:
    /// ten °C records at 10 s, twelve °F records at 1 min with one overload).</summary>
    public class GraphTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder; the "N"
        /// format keeps dashes and braces out of the name.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "se376-test-" + Guid.NewGuid().ToString("N"));

        public GraphTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The recursive delete removes whatever a test wrote here; the graph template lies
            // outside this folder and is removed by its own test.
            Directory.Delete(dir, true);
        }

        private static DataGridView Tabular(Graph g) => g.dgvTabular;

        private static void SelectSet(Graph logger, int row)
        {
            DataGridView grid = logger.GetDataGridView();
            // Clearing first leaves only the wanted row selected; selecting row 1 switches the
            // chart and table to the second set.
            grid.ClearSelection();
            grid.Rows[row].Selected = true;
        }

        // The sample opened, its second set shown in the active data-logger window
        private static Graph ShowSecondSet(Main main)
        {
            Ui.OpenRec(main, Ui.SampleRec);
            Graph logger = Ui.DataLogger(main);
            // Activating makes this the window that the Graph File and Text File saves act on.
            logger.Activate();
            SelectSet(logger, 1);
            return logger;
        }

        // Two real-time points, stopped, with the Real-Time Graph made the active window
        private static Graph ShowRealTimeRun(Main main)
        {
            // ConnectFlag is set by name instead of by connecting to a meter, and readings are
            // then handed to ProcessRealTimeData directly.
            Ui.Set(main, "ConnectFlag", true);
            using (new Dialogs(main))
                Ui.Click(main, "runToolStripMenuItem");
            DateTime t0 = DateTime.Now;
            // The readings are three seconds apart, so both are kept; in the real-time test, a
            // reading one second after another is dropped.
            Ui.Call(main, "ProcessRealTimeData", t0.AddSeconds(3), 20f, "20.00", "C");
            Ui.Call(main, "ProcessRealTimeData", t0.AddSeconds(6), 30f, "30.00", "C");
            Ui.Click(main, "stopToolStripMenuItem");
            Graph rt = Ui.Get<Graph>(main, "RealTimeGraph");
            // Activated after Stop, so the next save acts on the Real-Time Graph rather than on
            // the data-logger window opened earlier.
            rt.Activate();
            return rt;
        }

        [Fact]
        public void RecFileOpensIntoTheDataLoggerAndSavesBackUnchanged()
        {
            using (Main main = Ui.Start())
            {
                var messages = Ui.OpenRec(main, Ui.SampleRec);
                // OpenRec returns the messages shown while opening; exactly one is expected, and
                // it carries the count of data sets.
                Assert.Contains("Total records: 2", messages.Single());

                DataGridView grid = Ui.DataLogger(main).GetDataGridView();
                Assert.Equal(2, grid.Rows.Count);
                // The columns are set number, start date, start time, sampling interval as mm:ss,
                // record count and unit.
                Assert.Equal(new[] { "1", new DateTime(2026, 12, 1).ToString("yyyy/M/d"), "09:30:00", "00:10", "10", "C" }, Ui.Row(grid, 0));
                Assert.Equal(new[] { "2", new DateTime(2026, 12, 2).ToString("yyyy/M/d"), "14:05:30", "01:00", "12", "F" }, Ui.Row(grid, 1));
                // The first set is drawn at once.
                Pesgo pc = Ui.DataLogger(main).GetPesgoControl();
                // Opening draws the first set: its ten records become ten chart points, and 23.45
                // is its first reading.
                Assert.Equal(10, pc.PeData.Points);
                Assert.Equal(23.45f, pc.PeData.Y[0, 0]);

                string saved = Path.Combine(dir, "saved.rec");
                using (new Dialogs(main) { FileName = saved })
                    Ui.Click(main, "dataSetCollectionFileToolStripMenuItem");
                // Byte-for-byte equality shows that saving the collection writes back the image
                // exactly as it was read.
                Assert.Equal(File.ReadAllBytes(Ui.SampleRec), File.ReadAllBytes(saved));
            }
        }

        [Fact]
        public void RecFileThatIsShortEmptyOrDamaged()
        {
            byte[] sample = File.ReadAllBytes(Ui.SampleRec);
            string rec = Path.Combine(dir, "damaged.rec");
            using (Main main = Ui.Start())
            {
                // Shorter than the header (code 33) still opens, with no data set.
                File.WriteAllBytes(rec, sample.Take(200).ToArray());
                Assert.Contains("Total records: 0", Ui.OpenRec(main, rec).Single());

                byte[] image = (byte[])sample.Clone();
                image[10] = 0;   // no data sets
                File.WriteAllBytes(rec, image);
                // Zeroing that byte turns the result into an error message with code 31 instead of
                // a count.
                Assert.Equal("Error decoding data file. Error code: 31", Ui.OpenRec(main, rec).Single());

                // A set without its 0xA5 marker ends the scan; the sets before it stay.
                image = (byte[])sample.Clone();
                image[312] = 0x00;
                File.WriteAllBytes(rec, image);
                // Only one set is counted and listed, so the byte at 312 is the second set's
                // marker.
                Assert.Contains("Total records: 1", Ui.OpenRec(main, rec).Single());
                Assert.Equal(1, Ui.DataLogger(main).GetDataGridView().Rows.Count);

                // A start time that is no date keeps its set, so the rows stay in step.
                image = (byte[])sample.Clone();
                image[256 + 4] = 0x13;
                File.WriteAllBytes(rec, image);
                Assert.Contains("Total records: 2", Ui.OpenRec(main, rec).Single());
                // Column 4 of row 1 is the record count, which stays 12, so the second row still
                // describes the second set.
                Assert.Equal("12", Ui.Row(Ui.DataLogger(main).GetDataGridView(), 1)[4]);
            }
        }

        [Fact]
        public void DataSetFillsTheChartTheTableAndTheStatistics()
        {
            using (Main main = Ui.Start())
            {
                Ui.OpenRec(main, Ui.SampleRec);
                Graph logger = Ui.DataLogger(main);
                Pesgo pc = logger.GetPesgoControl();
                DateTime start = new DateTime(2026, 12, 1, 9, 30, 0);

                // The start-time box pads month and day, while the Max and Min times below do not.
                Assert.Equal(start.ToString("yyyy/MM/dd HH:mm:ss"), Ui.Text(logger, "txtStartTime"));
                Assert.Equal("10", Ui.Text(logger, "txtSamplingRate"));
                Assert.Equal("10", Ui.Text(logger, "txtDataNo"));
                // With records 10 s apart, the maximum at +40 s is the fifth record and the
                // minimum at +90 s is the tenth, which is the last.
                Assert.Equal("23.80@" + start.AddSeconds(40).ToString("yyyy/M/d HH:mm:ss"), Ui.Text(logger, "txtT1Max"));
                Assert.Equal("23.38@" + start.AddSeconds(90).ToString("yyyy/M/d HH:mm:ss"), Ui.Text(logger, "txtT1Min"));
                Assert.Equal("23.587", Ui.Text(logger, "txtT1Avg"));
                // X values are OLE Automation dates: nine intervals of 10 s put the last point 90
                // s after the start, compared to nine decimal places.
                Assert.Equal(start.AddSeconds(90).ToOADate(), pc.PeData.Xii[0, 9], 9);
                Assert.Equal(10, Tabular(logger).Rows.Count);

                // The second set has an overloaded record: OL in the table, the maximum and the average.
                SelectSet(logger, 1);
                // Selecting row 1 redraws the chart with twelve points, and the overloaded fourth
                // record is plotted as 9999.
                Assert.Equal(12, pc.PeData.Points);
                Assert.Equal(9999f, pc.PeData.Y[0, 3]);
                // Column 3 of the table holds the value text and column 4 the unit.
                Assert.Equal("OL", Ui.Row(Tabular(logger), 3)[3]);
                Assert.Equal("F", Ui.Row(Tabular(logger), 3)[4]);
                Assert.Equal("74.80", Ui.Row(Tabular(logger), 5)[3]);
                // One overload makes both the maximum and the average read OL, while the minimum
                // still gives a value and a time.
                Assert.Equal("OL", Ui.Text(logger, "txtT1Max"));
                Assert.StartsWith("74.21@", Ui.Text(logger, "txtT1Min"));
                Assert.Equal("OL", Ui.Text(logger, "txtT1Avg"));
                // The Y range leaves the overload out: 75.10 + 10 % and 74.21 - 10 %.
                Assert.Equal(75.10 * 1.1, pc.PeGrid.Configure.ManualMaxY, 3);
                Assert.Equal(74.21 * 0.9, pc.PeGrid.Configure.ManualMinY, 3);
            }
        }

        [Fact]
        public void GraphFileSavedFromADataSetOpensWithTheSameRows()
        {
            using (Main main = Ui.Start())
            {
                Graph logger = ShowSecondSet(main);
                string ghf = Path.Combine(dir, "set2.ghf");
                using (new Dialogs(main) { FileName = ghf })
                    Ui.Click(main, "graphFileToolStripMenuItem");

                using (var dialogs = new Dialogs(main) { FileName = ghf })
                {
                    Ui.Click(main, "ghfFileToolStripMenuItem");
                    Assert.Contains("Graph file loaded successfully", dialogs.Messages.Single());
                }
                // A loaded graph file opens as a new Graph child, taken as the last child, and
                // must not be the window it was saved from.
                Graph opened = main.MdiChildren.OfType<Graph>().Last();
                Assert.NotSame(logger, opened);
                Assert.Equal(12, Tabular(opened).Rows.Count);
                // Only the first four columns are compared; they include the value but not the
                // unit column.
                for (int i = 0; i < 12; i++)
                    Assert.Equal(Ui.Row(Tabular(logger), i).Take(4), Ui.Row(Tabular(opened), i).Take(4));
                // An equal ManualMaxX shows that the X scale comes back from the file as well.
                Assert.Equal(logger.GetPesgoControl().PeGrid.Configure.ManualMaxX, opened.GetPesgoControl().PeGrid.Configure.ManualMaxX);

                // The Real-Time Graph is saved as it stands, though a data set is open.
                Graph rt = ShowRealTimeRun(main);
                string rtGhf = Path.Combine(dir, "rt.ghf");
                using (new Dialogs(main) { FileName = rtGhf })
                    Ui.Click(main, "graphFileToolStripMenuItem");
                using (new Dialogs(main) { FileName = rtGhf })
                    Ui.Click(main, "ghfFileToolStripMenuItem");
                opened = main.MdiChildren.OfType<Graph>().Last();
                // Two rows in both windows show the file came from the Real-Time Graph, not from
                // the twelve-row data set.
                Assert.Equal(2, Tabular(rt).Rows.Count);
                Assert.Equal(2, Tabular(opened).Rows.Count);
                for (int i = 0; i < 2; i++)
                    Assert.Equal(Ui.Row(Tabular(rt), i).Take(4), Ui.Row(Tabular(opened), i).Take(4));
            }
        }

        [Fact]
        public void TextFileSavedFromADataSetOpensWithItsValues()
        {
            using (Main main = Ui.Start())
            {
                Graph logger = ShowSecondSet(main);
                string txt = Path.Combine(dir, "set2.txt");
                using (new Dialogs(main) { FileName = txt })
                    Ui.Click(main, "txtFileToolStripMenuItem");
                string[] lines = File.ReadAllLines(txt);
                Assert.Equal(12, lines.Length);
                DateTime t = new DateTime(2026, 12, 2, 14, 8, 30);
                // There is one line per record and no header. The fourth record is three minutes
                // after the 14:05:30 start at 1 min sampling, and its overload is written as OL.
                Assert.Equal(t.ToString("yyyy/MM/dd") + "\t" + t.ToString("HH:mm:ss") + "\tOL", lines[3]);

                using (new Dialogs(main) { FileName = txt })
                    Ui.Click(main, "textFileToolStripMenuItem");
                // Opening the text file shows a window titled with its path and holding one grid,
                // where each row gains a leading record number.
                Form shown = main.MdiChildren.Single(f => f.Text == txt);
                DataGridView grid = shown.Controls.OfType<DataGridView>().Single();
                Assert.Equal(12, grid.Rows.Count);
                Assert.Equal(new[] { "4", t.ToString("yyyy/MM/dd"), t.ToString("HH:mm:ss"), "OL" }, Ui.Row(grid, 3));
                Assert.Equal("74.21", Ui.Row(grid, 0)[3]);

                // The Real-Time Graph is written as it stands, though a data set is open.
                ShowRealTimeRun(main);
                string rtTxt = Path.Combine(dir, "rt.txt");
                using (new Dialogs(main) { FileName = rtTxt })
                    Ui.Click(main, "txtFileToolStripMenuItem");
                // The third tab-separated field is the value text as it was handed to
                // ProcessRealTimeData.
                Assert.Equal(new[] { "20.00", "30.00" }, File.ReadAllLines(rtTxt).Select(l => l.Split('\t')[2]));
            }
        }

        [Fact]
        public void TableRowAndChartPointFollowEachOther()
        {
            using (Main main = Ui.Start())
            {
                Ui.OpenRec(main, Ui.SampleRec);
                Graph logger = Ui.DataLogger(main);
                Pesgo pc = logger.GetPesgoControl();

                // A clicked row moves the annotation line to its point.
                typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(Tabular(logger), new object[] { new DataGridViewCellEventArgs(0, 4) });
                Assert.Equal(pc.PeData.Xii[0, 4], pc.PeAnnotation.Line.XAxis[0]);
                // ARGB values are compared because Color equality also compares the colour's name.
                Assert.Equal(System.Drawing.Color.Blue.ToArgb(), pc.PeAnnotation.Line.XAxisColor[0].ToArgb());

                // A clicked point selects its row and moves the line there.
                var hotSpot = (EventHandler<DataHotSpotEventArgs>)typeof(Pesgo)
                    .GetField("PeDataHotSpot", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pc);
                // The stub's PeDataHotSpot event field is read and invoked directly in place of a
                // mouse click on point 7, the eighth.
                hotSpot(pc, new DataHotSpotEventArgs(7));
                Assert.True(Tabular(logger).Rows[7].Selected);
                // The row follows the point, and the row selected earlier loses its selection.
                Assert.False(Tabular(logger).Rows[4].Selected);
                Assert.Equal(pc.PeData.Xii[0, 7], pc.PeAnnotation.Line.XAxis[0]);
            }
        }

        // A mouse message handed to the chart as Mono delivers it
        private static void Mouse(Pesgo pc, int msg, int x, int y)
        {
            // lParam packs x into the low 16 bits and y into the high 16 bits, and wParam 1 is the
            // left-button flag, as in a Win32 mouse message.
            Ui.Call(pc, "WndProc", Message.Create(pc.Handle, msg, (IntPtr)1, (IntPtr)((y << 16) | x)));
        }

        [Fact]
        public void GraphOptionOpensOnceAndSavesTheTemplateThatNewGraphsLoad()
        {
            // The template sits in the user's Personal folder, so the finally block deletes it
            // even when an assertion fails.
            string template = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SE376", "template", "graph.ghf");
            try
            {
                using (Main main = Ui.Start())
                {
                    main.Size = new System.Drawing.Size(1270, 890);   // room for the chart
                    Ui.OpenRec(main, Ui.SampleRec);
                    Graph logger = Ui.DataLogger(main);
                    Pesgo pc = logger.GetPesgoControl();
                    int optionDialogs = 0;
                    // Answer Yes accepts the save-changes question, and Fill runs on each option
                    // dialog shown, counting it and setting a title and the save-to-template box.
                    using (var dialogs = new Dialogs(main) { Answer = DialogResult.Yes })
                    {
                        dialogs.Fill = f =>
                        {
                            optionDialogs++;
                            f.Controls.Find("txtMainTitle", true).Single().Text = "Bath A";
                            ((CheckBox)f.Controls.Find("chkSaveToTemplate", true).Single()).Checked = true;
                        };
                        // The left double-click that Graph Option sends, whose button-up the dialog takes
                        Mouse(pc, 0x0203, pc.Width / 2, pc.Height / 2);
                        Assert.StartsWith("Do you want to save the changes?", dialogs.Messages.First());

                        // Then a plain click on the eighth point, placed in the stand-in's plot area
                        var scale = pc.PeGrid.Configure;
                        // The point's X is mapped through the manual scale into a plot area 64 px
                        // from the left and Width - 90 wide; a point mid-range lands at 64 +
                        // (Width - 90) / 2.
                        int x = 64 + (int)((pc.PeData.Xii[0, 7] - scale.ManualMinX) / (scale.ManualMaxX - scale.ManualMinX) * (pc.Width - 90));
                        // Y is measured upward from 64 px above the bottom across Height - 112
                        // pixels, so a larger reading gives a smaller y.
                        int y = pc.Height - 64 - (int)((pc.PeData.Y[0, 7] - scale.ManualMinY) / (scale.ManualMaxY - scale.ManualMinY) * (pc.Height - 112));
                        Mouse(pc, 0x0201, x, y);
                        Mouse(pc, 0x0202, x, y);
                    }
                    // A single option dialog shows the double-click opened it once, and the plain
                    // click that followed selected the eighth row instead.
                    Assert.Equal(1, optionDialogs);
                    Assert.True(Tabular(logger).Rows[7].Selected);
                    Assert.True(File.Exists(template));

                    // A graph made through the New Graph handler loads the saved template, so it
                    // carries the title typed into the option dialog.
                    Ui.Call(main, "newGraphToolStripMenuItem_Click", main, EventArgs.Empty);
                    Graph added = main.MdiChildren.OfType<Graph>().Last();
                    Assert.Equal("Bath A", added.GetPesgoControl().PeString.MainTitle);
                }
            }
            finally
            {
                File.Delete(template);
            }
        }

        [Fact]
        public void RealTimePointsThenStopFitsTheGraphAndTheStatistics()
        {
            using (Main main = Ui.Start())
            {
                Ui.Set(main, "ConnectFlag", true);
                using (new Dialogs(main))
                    Ui.Click(main, "runToolStripMenuItem");
                Graph rt = Ui.Get<Graph>(main, "RealTimeGraph");
                Pesgo pc = rt.GetPesgoControl();
                // Run sizes the real-time chart to 1800 points before any reading arrives.
                Assert.Equal(1800, pc.PeData.Points);

                DateTime t0 = DateTime.Now;
                Ui.Call(main, "ProcessRealTimeData", t0.AddSeconds(3), 20f, "20.00", "C");
                Ui.Call(main, "ProcessRealTimeData", t0.AddSeconds(4), 50f, "50.00", "C");   // within the interval: dropped
                Ui.Call(main, "ProcessRealTimeData", t0.AddSeconds(6), 30f, "30.00", "C");
                // This is the average of the two kept readings: (20 + 30) / 2 = 25.000, whereas
                // with the 50 it would be 33.333.
                Assert.Equal("25.000", Ui.Text(rt, "txtT1Avg"));
                // An overload arrives as 9999 with the text OL and is kept as the third row.
                Ui.Call(main, "ProcessRealTimeData", t0.AddSeconds(9), 9999f, "OL", "C");
                Assert.Equal(3, Tabular(rt).Rows.Count);
                Assert.Equal("3", Ui.Text(rt, "txtDataNo"));
                Assert.Equal("OL", Ui.Text(rt, "txtT1Avg"));

                Ui.Click(main, "stopToolStripMenuItem");
                // Stop shrinks the chart to the three kept points and sets the X range from the
                // first reading's time to the last.
                Assert.Equal(3, pc.PeData.Points);
                Assert.Equal(t0.AddSeconds(3).ToOADate(), pc.PeGrid.Configure.ManualMinX);
                Assert.Equal(t0.AddSeconds(9).ToOADate(), pc.PeGrid.Configure.ManualMaxX);
                Assert.Equal(30f, pc.PeData.Y[0, 1]);
                Assert.Equal("OL", Ui.Text(rt, "txtT1Max"));
                Assert.Equal("20.00@" + t0.AddSeconds(3).ToString("yyyy/M/d HH:mm:ss"), Ui.Text(rt, "txtT1Min"));
                Assert.True(Ui.Get<ToolStripMenuItem>(main, "runToolStripMenuItem").Enabled);
            }
        }
    }
}
