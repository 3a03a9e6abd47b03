/*
 * Reads a serial-port meter that answers as model 375 or 376 and shows its readings in an MDI
 * window. A one-second timer does one of two things. When disconnected, it starts a background
 * port scan every ten ticks. When connected, it sends the 'A' command, reads a 16-byte frame into
 * pBuf and decodes it for the real-time panel and, during a run, the real-time graph. Load Data
 * pauses that timer, pulls the meter memory into UCArray in 64-byte blocks, and splits it into
 * parallel per-set lists that feed the data-logger grid and graph. The same memory image can be
 * saved or reopened as a .rec file, graphs can be exported as .ghf or tab-separated text, and the
 * last detected model is kept in a small file for the next start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Reflection;

namespace SE376
{
    /// <summary>
    /// Holds all connection, download and chart state as instance fields. The timer tick, menu
    /// handlers and BeginInvoke callbacks all run on the UI thread; only the port-open attempts run
    /// on pool threads.
    /// </summary>
    public class Main : Form
    {
        // Persist last-used model across sessions. Stored in %LOCALAPPDATA%\SE376\last_model.txt.
        private static readonly string ConfigDir  = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SE376");
        /// <summary>
        /// Holds "375" or "376" as text; LoadModelConfig reads any other content as 376.
        /// </summary>
        private static readonly string ConfigFile = Path.Combine(ConfigDir, "last_model.txt");

        /// <summary>
        /// The single port object used for the 'K' probe, the 'A' readings and the memory download.
        /// Connection attempts on pool threads take lock(_port), so a scan and a user pick never
        /// reconfigure it at the same moment.
        /// </summary>
        private SerialPort    _port = new SerialPort();
        /// <summary>
        /// Set only in a successful connect callback. Cleared after CommErrorTimes failed reads or
        /// when a different port is picked. While false, the tick never sends 'A'.
        /// </summary>
        private bool          ConnectFlag;
        /// <summary>
        /// Mirrors bit 0 of the mode byte in each decoded frame; while set, LoadDataFromMeter
        /// refuses to download.
        /// </summary>
        private bool          RecordingFlag;
        /// <summary>
        /// True for the span of MainTimer_Tick; the download paths wait for it to drop before
        /// turning the timer off.
        /// </summary>
        private bool          InMainTimer;
        /// <summary>
        /// Set after a successful meter download and cleared when the memory image is saved as a
        /// .rec file.
        /// </summary>
        private bool          LoggerModified;
        /// <summary>
        /// True between Run and Stop. DecodeString passes samples to ProcessRealTimeData only while
        /// it is set, and CheckModel leaves the real-time chart alone while it is set.
        /// </summary>
        private bool          RealTimeRun;
        /// <summary>
        /// Records whether the latest 'A' request returned a full 16-byte frame.
        /// </summary>
        private bool          NewData;
        // Response buffer — filled by SendACommand and TryConnectPort.
        private byte[]        pBuf          = new byte[8192];
        /// <summary>
        /// Raw memory image: a 256-byte header with the set count at bytes 9..10 and the last
        /// address at 11..13, then the data sets from offset 256. Filled by the download or a .rec
        /// file, and written back out unchanged by the .rec save.
        /// </summary>
        private List<byte>    UCArray       = new List<byte>();

        // Decoded records
        private List<DateTime> RecStartTime  = new List<DateTime>();
        /// <summary>
        /// RecStartTime, RecSamplingInt, Records_Num, RecStartPos, RecStopPos and Weighting are
        /// parallel: index i describes data set i. The sampling interval is held in seconds.
        /// </summary>
        private List<int>      RecSamplingInt = new List<int>();
        private List<int>      Records_Num   = new List<int>();
        /// <summary>
        /// Offsets into UCArray of each set's 0xA5 header byte and of its end, as DecodeEEPromArray
        /// computes them.
        /// </summary>
        private List<int>      RecStartPos   = new List<int>();
        private List<int>      RecStopPos    = new List<int>();
        /// <summary>
        /// Flags byte from each set header; bit 0 set shows the unit as C, clear as F.
        /// </summary>
        private List<byte>     Weighting     = new List<byte>();
        /// <summary>
        /// Values of every set's points, concatenated in set order, so set i starts at the sum of
        /// Records_Num for the sets before it.
        /// </summary>
        private List<float>    YDataArray    = new List<float>();
        /// <summary>
        /// X position of each value in YDataArray at the same index, as an OLE automation date
        /// counted in days.
        /// </summary>
        private List<double>   XDataIIArray  = new List<double>();
        /// <summary>
        /// Last programmed address, taken from the download header or from bytes 11..13 of a loaded
        /// .rec file.
        /// </summary>
        private int            LastRecordAddress;
        /// <summary>
        /// Empty until GetAndEnsureDirectory or SaveLastDirectory sets it. Once set, LoadData
        /// writes its temp copy under a temp subfolder here.
        /// </summary>
        private string         save_directory = "";

        // Windows
        private Graph          DataLogger;
        /// <summary>
        /// RealTimeGraph receives live samples, while DataLogger shows downloaded sets together
        /// with their grid.
        /// </summary>
        private Graph          RealTimeGraph;
        /// <summary>
        /// Child window showing the current reading, status text and MAX/MIN labels. It is pinned
        /// to the top-left of the client area, and graph windows are placed to its right.
        /// </summary>
        private RTPanel        RTPanel;
        private Form           RTGraph;

        // Timer
        private System.Windows.Forms.Timer MainTimer;
        /// <summary>
        /// Runs every 500 ms, but only while the meter reports MAX and MIN together, to blink both
        /// labels.
        /// </summary>
        private System.Windows.Forms.Timer MaxMinTimer;
        /// <summary>
        /// Incremented on every tick and reset to zero by StartMainTimer.
        /// </summary>
        private int            timer_count;

        // Real-time graph state
        private int            GraphPointPos;
        /// <summary>
        /// Start values chosen so the first sample replaces both; Run resets them to the same
        /// values.
        /// </summary>
        private float          RTChMax = -99999f, RTChMin = 99999f;
        private DateTime       RTChMaxTime, RTChMinTime;
        /// <summary>
        /// Running sum of plotted samples; dividing by the sample count gives the mean passed to
        /// the graph.
        /// </summary>
        private double         RTChSum;
        /// <summary>
        /// Latches once any plotted sample is 9998 or more, that is, an OL or open reading.
        /// </summary>
        private bool           RTChOL;
        private double         RealTimeRate  = 3.0;   // seconds per data point

        // Connection retry
        private int            ConnectErrCount;
        /// <summary>
        /// Five failed reads in a row, one per tick, close the port and send the tick back to
        /// searching.
        /// </summary>
        private const int      CommErrorTimes = 5;
        private const int      SearchIntervalTicks = 10;   // MainTimer runs at 1000 ms → 10 ticks = 10 s
        /// <summary>
        /// Starts at the interval so the first tick after startup scans at once: 10 becomes 11,
        /// which is at least 10.
        /// </summary>
        private int            searchTickCounter = SearchIntervalTicks;
        private bool           isSearching;                         // background port-scan in progress
        private const int      BytesPerRecord = 4;
        /// <summary>
        /// Plotted in place of OL or open readings and used to fill unused chart points. Run also
        /// sets 9999 as the chart's null-data value, so these points show as gaps.
        /// </summary>
        private const float    OLValue        = 9999f;
        private const bool     VerifyFrameChecksum = false;
        /// <summary>
        /// Length of one reading frame, with STX at [0] and ETX at [15].
        /// </summary>
        private const int      AFrameLen = 16;
        private const int      MinIntervalSec = 3;                 // minimum logging interval in seconds
        /// <summary>
        /// Every assignment sets 375 or 376. It drives the window titles, the data-logger menu
        /// state and the real-time panel.
        /// </summary>
        private int            Model = 376;
        /// <summary>
        /// Every assignment sets it to 1; CheckModel rebuilds the idle real-time chart when its
        /// subset count differs.
        /// </summary>
        private int           SubsetNum = 1;
        /// <summary>
        /// Null until the user picks a port in the box, and never cleared after that. From then on
        /// the timer's automatic scan stops for the session, and each later pick connects directly.
        /// </summary>
        private string         manualPortName;
        /// <summary>
        /// Time of the last plotted sample; ProcessRealTimeData skips readings until RealTimeRate
        /// seconds have passed since it.
        /// </summary>
        private DateTime       LastSampleTime = DateTime.Now;

        /// <summary>
        /// Gives 82 when the model is 375 and 84 otherwise.
        /// </summary>
        public byte RelCommandCode { get { return (byte)(Model == 375 ? 82 : 84); } }

        /// <summary>
        /// Builds the designer controls, then the two timers and the real-time panel, and wires
        /// Resize and Load last. MainTimer is enabled here, so ticks begin once the message loop
        /// runs, and the first one already scans for a meter.
        /// </summary>
        public Main()
        {
            InitializeComponent();
            this.Text = "SE376";

            // Set form icon
            ApplyAppIcon(this);

            // Initialize timer
            MainTimer          = new System.Windows.Forms.Timer();
            MainTimer.Interval = 1000; // 1s
            MainTimer.Tick    += MainTimer_Tick;
            MainTimer.Enabled  = true;

            // Initialize max/min highlight timer
            MaxMinTimer          = new System.Windows.Forms.Timer();
            MaxMinTimer.Interval = 500;
            MaxMinTimer.Tick    += MaxMinTimer_Tick;

            // Initialize embedded RT panel
            InitializeRTPanel();

            // Handle form resize
            this.Resize += Main_Resize;
            this.Load   += Main_Load;

            this.AutoScroll = false;
            this.AutoScrollMinSize = Size.Empty;
        }

        // Flashes the MAX and MIN labels while both are active
        private void MaxMinTimer_Tick(object sender, EventArgs e)
        {
            // Reading Visible from the MAX label and writing the inverse to both keeps the two
            // labels in step, so each 500 ms tick flips them together.
            if (RTPanel != null)
            {
                bool flash = !RTPanel.lblMAX.Visible;
                RTPanel.lblMAX.Visible = flash;
                RTPanel.lblMIN.Visible = flash;
            }
        }

        private void InitializeRTPanel()
        {
            // Creates the panel only when there is none yet or the old one was disposed.
            if (RTPanel == null || RTPanel.IsDisposed)
            {
                RTPanel        = new RTPanel();
                RTPanel.Text   = "Real-Time Panel";
                // As an MDI child the panel lives inside this form's client area, which is the
                // area PositionRTPanel measures.
                RTPanel.MdiParent = this;
                RTPanel.FormBorderStyle = FormBorderStyle.Sizable;
                RTPanel.StartPosition = FormStartPosition.Manual;
                PositionRTPanel();
                RTPanel.Show();
                RTPanel.BringToFront();
            }
        }

        /// <summary>
        /// Pins the panel at 0,0 and narrows it to the client width, never below 100 pixels; its
        /// height is left unchanged.
        /// </summary>
        private void PositionRTPanel()
        {
            if (RTPanel == null || RTPanel.IsDisposed)
                return;
            
            Rectangle bounds = ClientRectangle;
            RTPanel.Left = 0;
            RTPanel.Top  = 0;
            // Ensure panel width doesn't exceed the client area
            int maxPanelWidth = bounds.Width - RTPanel.Left;
            if (RTPanel.Width > maxPanelWidth)
                RTPanel.Width = Math.Max(100, maxPanelWidth);
        }

        /// <summary>
        /// Places a graph to the right of the real-time panel and stretches it over the rest of the
        /// client area. With a 1200×700 client and a 220-wide panel, the graph gets Left 220, Width
        /// 1200-220-10 = 970 and Height 700-65 = 635. Results under 400×300 are raised to that
        /// minimum, and every exception is swallowed, so a failed layout never reaches the caller.
        /// </summary>
        private void PositionGraphWindow(Graph graphForm)
        {
            if (graphForm == null)
                return;

            try
            {
                // Ensure RT panel is positioned
                if (RTPanel != null && !RTPanel.IsDisposed)
                {
                    PositionRTPanel();
                }

                Rectangle bounds = ClientRectangle;

                // Set to Normal window state first (required before setting Left/Top)
                if (graphForm.WindowState != FormWindowState.Normal)
                {
                    graphForm.WindowState = FormWindowState.Normal;
                    System.Threading.Thread.Sleep(10); // Small delay to let window state take effect
                }

                // Position graph window to the right of the RT panel
                int staticPanelHeight = (RTPanel != null && !RTPanel.IsDisposed) ? RTPanel.Width : 220;
                graphForm.Left = staticPanelHeight;
                graphForm.Top  =  0;

                // Size graph window to fill remaining space beside the RT panel
                int padding = 10; // Right padding
                int bottomPadding = 65; // Extra space at bottom for window border
                int availableWidth  = bounds.Width  - graphForm.Left - padding;
                int availableHeight = bounds.Height - graphForm.Top  - bottomPadding;

                // Ensure minimum size
                graphForm.Width  = Math.Max(400, availableWidth);
                graphForm.Height = Math.Max(300, availableHeight);

                // Adjust DataGridView width
                AdjustDataGridViewWidth(graphForm);

                // Force layout update
                graphForm.Location = new Point(graphForm.Left, graphForm.Top);
                graphForm.Size = new Size(graphForm.Width, graphForm.Height);
                graphForm.Refresh();
                graphForm.Update();
                
                // Ensure RT panel is above graph windows
                if (RTPanel != null && !RTPanel.IsDisposed)
                {
                    RTPanel.BringToFront();
                }
            }
            catch (Exception)
            {
                // Ignore positioning errors
            }
        }

        /// <summary>
        /// Does nothing for DataLogger-mode graphs. Otherwise it halves the grid's current width
        /// with a 300-pixel floor: a 500-wide grid asks for 300 and an 800-wide one for 400. Any
        /// exception is swallowed.
        /// </summary>
        private void AdjustDataGridViewWidth(Graph graphForm)
        {
            if (graphForm == null)
                return;

            try
            {
                if (graphForm.Mode == Graph.GraphMode.DataLogger)
                    return;
                var dgv = graphForm.GetDataGridView();
                if (dgv == null)
                    return;

                int minGridWidth = 300;
                int desiredGridWidth = dgv.Width / 2;
                if (desiredGridWidth < minGridWidth)
                    desiredGridWidth = minGridWidth;

                graphForm.SetDataGridViewWidth(desiredGridWidth);
            }
            catch { }
        }

        /// <summary>
        /// Lays out the panel, the data-logger window and every graph child again on each resize.
        /// DataLogger is itself an MDI child, so the loop reaches it as well.
        /// </summary>
        private void Main_Resize(object sender, EventArgs e)
        {
            PositionRTPanel();
            if (DataLogger != null && !DataLogger.IsDisposed)
                PositionGraphWindow(DataLogger);
            foreach (Form f in MdiChildren)
                if (f is Graph gf && !gf.IsDisposed)
                    PositionGraphWindow(gf);
        }

        /// <summary>
        /// Runs once the handle exists. It restores the saved model first so the panel and title
        /// match it, then creates the real-time graph and fills the port list.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            LoadModelConfig();
            if (RTPanel != null && !RTPanel.IsDisposed)
            {
                PositionRTPanel();
                RTPanel.Show();
                RTPanel.BringToFront();
            }
            // Initialize the real-time graph window
            InitializeDataLogger();
            RefreshPortCombo();
        }

        /// <summary>
        /// Trimmed content other than exactly "375" selects 376. A missing file keeps the current
        /// model, and read errors are ignored.
        /// </summary>
        private void LoadModelConfig()
        {
            try
            {
                if (File.Exists(ConfigFile))
                {
                    string saved = File.ReadAllText(ConfigFile).Trim();
                    Model = saved == "375" ? 375 : 376;
                    SubsetNum = 1;
                    this.Text = Model == 375 ? "SE375" : "SE376";
                    if (RTPanel != null && !RTPanel.IsDisposed)
                        RTPanel.SetModel(Model);
                }
            }
            catch { }
        }

        /// <summary>
        /// Creates the folder if needed and overwrites the file with 375 or 376. Failures are
        /// dropped silently, so the next start may fall back to 376.
        /// </summary>
        private void SaveModelConfig()
        {
            try
            {
                Directory.CreateDirectory(ConfigDir);
                File.WriteAllText(ConfigFile, Model.ToString());
            }
            catch { }
        }

        /// <summary>
        /// Creates the RealTimeGraph window only if it is missing or disposed. It sets up one
        /// subset of 500 points with Y from 30 to 130 and positions the window both before and
        /// after Show.
        /// </summary>
        private void InitializeDataLogger()
        {
            if (RealTimeGraph == null || RealTimeGraph.IsDisposed)
            {
                // One timestamp serves as both ends of the 500-second span handed to SetupGraph.
                DateTime initProbe = DateTime.Now;
                RealTimeGraph = new Graph();
                RealTimeGraph.MdiParent = this;
                RealTimeGraph.ConfigureMode(Graph.GraphMode.RealTime, "Real-Time Graph");
                if (RTPanel != null && !RTPanel.IsDisposed)
                {
                    PositionRTPanel();
                    RTPanel.Show();
                }
                PositionGraphWindow(RealTimeGraph);
                SetupGraph(RealTimeGraph, 1, 500, initProbe, initProbe.AddSeconds(500), 30, 130);
                RealTimeGraph.Show();
                PositionGraphWindow(RealTimeGraph);
                if (RTPanel != null && !RTPanel.IsDisposed)
                {
                    RTPanel.BringToFront();
                }
            }
        }

        /// <summary>
        /// Searches parent and all its descendants for a control with this name and returns the
        /// first match as T. A null parent, no match or a match of another type gives null.
        /// </summary>
        private T FindControl<T>(Control parent, string name) where T : Control
        {
            try
            {
                var controls = parent?.Controls?.Find(name, true);
                if (controls != null && controls.Length > 0)
                    return controls[0] as T;
            }
            catch { }
            return default(T);
        }

        /// <summary>
        /// Runs every second on the UI thread. When disconnected, it counts ticks and starts a
        /// background scan at most once per ten, unless a scan is running or the user has picked a
        /// port. When connected, it does one blocking 'A' exchange of up to about 600 ms and
        /// decodes the frame if STX and ETX are in place.
        /// </summary>
        private void MainTimer_Tick(object sender, EventArgs e)
        {
            InMainTimer = true;
            timer_count++;

            if (!ConnectFlag)
            {
                // Manual port selection takes priority — skip auto-search if user picked a port
                if (manualPortName != null)
                {
                    InMainTimer = false;
                    return;
                }

                // Search for port only every SearchIntervalTicks ticks.
                // Run SearchPort on a background thread so it never blocks
                // the UI timer and never stacks up overlapping opens.
                searchTickCounter++;
                if (searchTickCounter >= SearchIntervalTicks && !isSearching)
                {
                    searchTickCounter = 0;
                    isSearching = true;
                    UpdateStatusBar("", "Searching...");
                    // The scan waits about 500 ms per port, so it runs off the UI thread. Its
                    // result comes back through BeginInvoke, so all field and control updates
                    // happen on the UI thread.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        // The scan and a port picked in the Port box take turns on _port, and
                        // once a port has been picked the scan leaves it alone.
                        bool found;
                        // manualPortName is checked inside the lock, so a scan that queued behind
                        // a user pick does not reopen ports.
                        lock (_port) found = manualPortName == null && SearchPort();
                        BeginInvoke(new Action(() =>
                        {
                            // A port picked in the Port box meanwhile takes over; its attempt reports.
                            if (manualPortName != null) return;
                            // isSearching is cleared only here, after the result arrives, so the
                            // timer cannot start a second scan while this one runs.
                            isSearching = false;
                            if (found)
                            {
                                // CheckModel reads the 'K' reply still held in pBuf. It runs
                                // before ConnectFlag is set, so no 'A' reading can have replaced
                                // those bytes yet.
                                CheckModel();
                                ConnectFlag = true;
                                ConnectErrCount = 0;
                                // ConnectFlag is set before SyncPortCombo, so the
                                // SelectedIndexChanged it raises sees the same open port and
                                // returns without reconnecting.
                                SyncPortCombo(_port.PortName);
                                UpdateStatusBar("", "On Connection (" + _port.PortName + ")");
                                EnableDataLoggerControls(true);
                                // Run is offered only when no run is in progress, and Stop only
                                // when one is.
                                EnableRunStopControls(!RealTimeRun, RealTimeRun);
                            }
                            else
                            {
                                UpdateStatusBar("", "No Connection");
                            }
                        }));
                    });
                }
            }
            else
            {
                // Try to read data
                if (SendACommand())
                {
                    // Any full 16-byte reply counts as success and resets the failure count, even
                    // when the STX/ETX check below fails and the frame is not decoded.
                    NewData = true;
                    ConnectErrCount = 0; // Reset counter on successful read
                    
                    // Process 16 bytes
                    if (pBuf[0] == 0x02 && pBuf[15] == 0x03)
                    {
                        DecodeString();
                    }
                }
                else
                {
                    NewData = false;
                    ConnectErrCount++;
                    
                    // Only disconnect after 5 consecutive failures
                    if (ConnectErrCount >= CommErrorTimes)
                    {
                        // With ConnectFlag false, later ticks go back to the search branch, or
                        // stay idle if a port was picked by hand.
                        ClosePort();
                        ConnectFlag = false;
                        ConnectErrCount = 0; // Reset counter for next connection attempt
                        EnableRunStopControls(false, false);
                        EnableDataLoggerControls(false);
                        UpdateStatusBar("", "No Connection");
                    }
                }
            }
            
            InMainTimer = false;
        }

        /// <summary>
        /// Sets the model from the 4-byte 'K' reply in pBuf: "375" anywhere in it gives 375,
        /// anything else 376. It then updates the title and panel and saves the choice. When no run
        /// is active and the real-time chart's subset count differs from SubsetNum, it rebuilds
        /// that chart with Y from -20 to 100 and every point set to OLValue at X 0.
        /// </summary>
        private void CheckModel()
        {
            // Model is determined by which instrument is on the port (SE375 vs SE376), not by COM number.
            string tempStr = Encoding.ASCII.GetString(pBuf, 0, 4);
            Model = tempStr.Contains("375") ? 375 : 376;
            SubsetNum = 1;
            this.Text = Model == 375 ? "SE375" : "SE376";
            if (RTPanel != null && !RTPanel.IsDisposed)
                RTPanel.SetModel(Model);
            SaveModelConfig();
            if (RealTimeGraph != null && !RealTimeGraph.IsDisposed && !RealTimeRun)
            {
                var pc = RealTimeGraph.GetPesgoControl();
                if (pc != null && pc.PeData.Subsets != SubsetNum)
                {
                    int sub = SubsetNum;
                    // This is the static SetupGraph on Graph, not this class's instance
                    // SetupGraph.
                    Graph.SetupGraph(pc, sub, pc.PeData.Points, 0.0, 0.0, -20.0f, 100.0f, "T", "", "");
                    for (int i = 0; i < sub; i++)
                    {
                        for (int j = 0; j < pc.PeData.Points; j++)
                        {
                            pc.PeData.Y[i, j]  = OLValue;
                            pc.PeData.Xii[i, j] = 0.0;
                        }
                    }
                    pc.PeFunction.ReinitializeResetImage();
                    pc.Refresh();
                }
            }
        }

        // ==================== Window Management Menu Handlers ====================

        private void newGraphToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens an empty graph window. It is positioned beside the panel before Show, and the
            // panel is raised above it afterwards.
            Graph newGraph = new Graph();
            newGraph.MdiParent = this;
            newGraph.Text = "New Graph";
            
            // Ensure RT panel is positioned first
            if (RTPanel != null && !RTPanel.IsDisposed)
            {
                PositionRTPanel();
            }
            
            // Position graph window beside RT panel
            PositionGraphWindow(newGraph);
            newGraph.Show();
            
            // Ensure RT panel remains on top
            if (RTPanel != null && !RTPanel.IsDisposed)
            {
                RTPanel.BringToFront();
            }
        }

        // ==================== Data Logger Menu Handlers ====================

        private void loadDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadDataFromMeter();
        }

        /// <summary>
        /// Both monitoring items are hidden in the designer; these handlers switch MainTimer and
        /// swap the two items' Enabled state.
        /// </summary>
        private void startMonitoringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartMainTimer();
            startMonitoringToolStripMenuItem.Enabled = false;
            stopMonitoringToolStripMenuItem.Enabled = true;
        }

        private void stopMonitoringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StopMainTimer();
            startMonitoringToolStripMenuItem.Enabled = true;
            stopMonitoringToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Checks three guards in order: a connection, model 376, and no recording running on the
        /// meter. Each failing guard shows a message and returns with the timer untouched. It then
        /// shows or creates the DataLogger window, runs LoadData and reports by code: 0, 33 and 34
        /// mark the logger modified, 31 means empty memory, and any other code is shown as an
        /// error. MainTimer is enabled again at the end whatever the result.
        /// </summary>
        public void LoadDataFromMeter()
        {
            // Get current time for graph positioning
            DateTime currentTime = DateTime.Now;
            
            if (!ConnectFlag)
            {
                MessageBox.Show("There is no connection with meter!", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (Model == 375)
            {
                MessageBox.Show("SE375 does not support data logging.", "Information",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (RecordingFlag)
            {
                MessageBox.Show("The meter is recording data, please stop recording before loading data.", "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Wait for the timer handler to finish before disabling the timer.
            while (InMainTimer)
            {
            }
            // The download calls Application.DoEvents, which would otherwise let ticks send 'A'
            // requests between memory blocks.
            MainTimer.Enabled = false;

            // Create DataLogger if needed
            if (DataLogger == null || DataLogger.IsDisposed)
            {
                DataLogger = new Graph();
                DataLogger.MdiParent = this;
                DataLogger.ConfigureMode(Graph.GraphMode.DataLogger, "DataLogger");
                if (RTPanel != null && !RTPanel.IsDisposed)
                    PositionRTPanel();
                PositionGraphWindow(DataLogger);
                SetupGraph(DataLogger, 1, 500, currentTime, currentTime.AddSeconds(500), 30, 130);
                DataLogger.Show();
                PositionGraphWindow(DataLogger);
                if (RTPanel != null && !RTPanel.IsDisposed)
                    RTPanel.BringToFront();
            }
            else
            {
                if (RTPanel != null && !RTPanel.IsDisposed)
                    PositionRTPanel();
                PositionGraphWindow(DataLogger);
                DataLogger.Show();
                PositionGraphWindow(DataLogger);
                if (RTPanel != null && !RTPanel.IsDisposed)
                    RTPanel.BringToFront();
            }

            // LoadData returns the download's nonzero code (31, 32 or 1001 to 1099), or else the
            // decoder's code (0, 31, 33 or 35).
            int result = LoadData();
            if (result == 0 || result == 33 || result == 34)
            {
                LoggerModified = true;
            }
            else if (result != 31)
            {
                MessageBox.Show($"There was error, please try again! Error code = {result}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show("There was not any data recorded in memory of meter!", "Information",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            MainTimer.Enabled = true;
        }

        /// <summary>
        /// Sets subset and point counts, the axis labels, the title from the window text and a
        /// fixed Y range. Errors are shown in a message box rather than thrown.
        /// </summary>
        private void SetupGraph(Graph graph, int subsets, int points, DateTime startTime, DateTime endTime, double minValue, double maxValue)
        {
            try
            {
                var pc = graph.GetPesgoControl();
                pc.PeData.Subsets = subsets;
                pc.PeData.Points = points;
                pc.PeString.XAxisLabel = "Time";
                pc.PeString.YAxisLabel = "Value";
                pc.PeString.MainTitle = graph?.Text ?? "DataLogger";

                pc.PeGrid.Configure.ManualMinY = minValue;
                pc.PeGrid.Configure.ManualMaxY = maxValue;
                pc.PeGrid.Configure.ManualScaleControlY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
                pc.PeFunction.ReinitializeResetImage();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error setting up graph: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Downloads into UCArray, clearing it again on any download failure, then decodes it. For
        /// decode codes 0, 33, 34 or 35 it writes the image to DataSetsTemp.tmp, under
        /// save_directory\temp when a folder is known and otherwise in Variables.TempPath. Any
        /// error in that copy is ignored.
        /// </summary>
        private int LoadData()
        {
            UCArray.Clear();

            int result = LoadEEPromToArray();
            if (result != 0)
            {
                UCArray.Clear();
                return result;
            }

            result = DecodeEEPromArray();
            if (result == 0 || result == 33 || result == 34 || result == 35)
            {
                // Save a copy to a temp file
                try
                {
                    byte Hi  = UCArray[11];
                    int  Mid = UCArray[12];
                    int  Low = UCArray[13];
                    // Header bytes 0x00 0x03 0xE8 make 1000, less 255 gives 745. The write then
                    // asks for 745 + 512 = 1257 bytes, capped at the 1024 bytes a 1000 address
                    // downloads.
                    int lastAddr = Hi * 65536 + Mid * 256 + Low - 255;

                    // Use current directory if set, otherwise use default temp directory
                    string tempPath;
                    if (!string.IsNullOrEmpty(save_directory))
                    {
                        tempPath = Path.Combine(save_directory, "temp");
                    }
                    else
                    {
                        tempPath = Variables.TempPath;
                    }
                    
                    try
                    {
                        if (!Directory.Exists(tempPath))
                        {
                            Directory.CreateDirectory(tempPath);
                        }
                        tempPath = Path.Combine(tempPath, "DataSetsTemp.tmp");
                        int saveCount = Math.Min(lastAddr + 512, UCArray.Count);
                        using (var tmpFs = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                            tmpFs.Write(UCArray.ToArray(), 0, saveCount);
                    }
                    catch
                    {
                        // Ignore temp file save errors
                    }
                }
                catch
                {
                    // Ignore errors saving temp file
                }
            }
            return result;
        }

        /// <summary>
        /// Public entry for sending one 8-byte command. It shows a message and returns false when
        /// disconnected; otherwise it returns whether the write succeeded.
        /// </summary>
        public bool SendPanelCommand(byte cmd)
        {
            if (!ConnectFlag)
            {
                MessageBox.Show("No Connection");
                return false;
            }
            return SendRS232Command(cmd);
        }

        /// <summary>
        /// Uses the icon embedded in the running executable; on failure the form keeps its default
        /// icon.
        /// </summary>
        public static void ApplyAppIcon(Form f)
        {
            try
            {
                f.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            }
            catch { }
        }

        // ==================== RS232 Command Methods ====================

        /// <summary>
        /// Builds an 8-byte command frame for the instrument.
        /// Frame: STX(0x02)  cmd  0x00 0x00 0x00 0x00  0x00  ETX(0x03)
        /// </summary>
        private static byte[] Cmd8(byte cmd) {
            return new byte[] { 0x02, cmd, 0x00, 0x00, 0x00, 0x00, 0x00, 0x03 };
        }

        /// <summary>Write a single 8-byte command to the port.</summary>
        private void WriteCmd(byte cmd) {
            _port.Write(Cmd8(cmd), 0, 8);
        }

        /// <summary>
        /// Returns 0 with UCArray holding pageCount bytes. The other codes are 31 when the header
        /// shows no data, 32 when pageCount exceeds 65600, 1001 for a closed port, 1002 for no
        /// header, 1003 for a missing block and 1099 for any exception. The finally block closes
        /// the progress form, flushes input and re-enables MainTimer on every return path.
        /// </summary>
        private int LoadEEPromToArray()
        {
            // Step 1: send 'P' (50h) and read a 65-byte header block:
            //   buf[9..10]  = number of data sets
            //   buf[11..13] = last programmed address
            // Step 2: send 'Q' (51h).
            // Step 3: send 'P' again, then 'y' (79h) after each 65-byte block received.

            byte[] buf = new byte[65];

            // Wait for the timer handler to finish before disabling the timer.
            while (InMainTimer)
                Application.DoEvents();
            // DoEvents lets a pending tick finish first; the timer then stays off until the
            // finally block.
            MainTimer.Enabled = false;
            this.Cursor = Cursors.WaitCursor;

            Form progressForm = CreateProgressForm();

            try
            {
                if (!_port.IsOpen)
                    return 1001;   // port not open

                // --- Step 1: read header block (cmd 'P') ---
                _port.DiscardInBuffer();
                WriteCmd(0x50); // cmd='P'

                // The header must arrive whole within 3000 ms. On timeout 'Q' is still sent, just
                // as on success, before returning.
                if (!ReadRS232Block(buf, 65, 3000))
                {
                    WriteCmd(0x51);     // 'Q'
                    return 1002;        // communication failed
                }

                // For example, buf[9..10] = 0x00 0x02 gives 2 data sets, and buf[11..13] = 0x00
                // 0x03 0xE8 gives last address 1000 and pageCount 1001.
                int currentIdx  = (buf[9] * 256) + buf[10];   // number of data sets
                int lastAddress = (buf[11] * 65536) + (buf[12] * 256) + buf[13];  // last programmed address
                int pageCount   = lastAddress + 1;

                WriteCmd(0x51); // 'Q'

                System.Threading.Thread.Sleep(300); // give instrument time to settle
                // Drops whatever the meter sent after the header, so the block loop starts from an
                // empty input buffer.
                _port.DiscardInBuffer();

                // A memory whose end is at or below 256 holds only the header.
                if (pageCount <= 256 || currentIdx <= 0)
                    return 31;   // no data
                if (pageCount > 65600)
                    return 32;   // too much data


                LastRecordAddress = lastAddress;

                // Round up to whole 64-byte blocks.
                if (pageCount % 64 != 0)
                    pageCount += 64 - (pageCount % 64);

                // pageCount is now a whole number of blocks: 1001 is 41 past a multiple of 64, so
                // 23 is added and 1024 bytes, 16 blocks, are expected.
                DisplayProgressForm(progressForm, pageCount);

                // --- Step 2: Download blocks ---
                UCArray.Clear();
                int totalReceived = 0;

                WriteCmd(0x50); // cmd='P' — start transfer

                // Each block arrives as 65 bytes, of which only the first 64 are kept. A 'y'
                // follows every block, the last one included.
                while (totalReceived < pageCount)
                {
                    if (!ReadRS232Block(buf, 65, 3000))
                        break;  // communication failed
                    for (int i = 0; i < 64; i++)
                        UCArray.Add(buf[i]);

                    totalReceived += 64;
                    WriteCmd(0x79); // 'y' — request next block

                    UpdateProgressForm(progressForm, totalReceived, pageCount);
                    // DoEvents keeps the progress form painting; MainTimer is off, so no tick
                    // touches the port meanwhile.
                    Application.DoEvents();
                }

                // A timeout ends the loop early and leaves a partial UCArray, which LoadData then
                // clears.
                if (totalReceived < pageCount)
                {
                    return 1003; // download incomplete
                }

                return 0; // success
            }
            catch (Exception)
            {
                return 1099; // other error
            }
            finally
            {
                try
                {
                    if (progressForm != null)
                    {
                        progressForm.Close();
                        progressForm.Dispose();
                    }
                }
                catch { }

                try
                {
                    _port.DiscardInBuffer();
                }
                catch { }

                this.Cursor = Cursors.Default;
                MainTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Blocking read of exactly <paramref name="count"/> bytes from _port.
        /// Returns true if <paramref name="count"/> bytes were received within
        /// <paramref name="timeoutMs"/> milliseconds.
        /// </summary>
        private bool ReadRS232Block(byte[] buf, int count, int timeoutMs)
        {
            // Polls BytesToRead every 20 ms, so a 3000 ms timeout allows about 150 checks. Nothing
            // is read until count bytes are waiting, and any extra bytes stay buffered for the
            // next call.
            const int PollMs = 20;
            for (int t = 0; _port.BytesToRead < count && t < timeoutMs; t += PollMs)
                System.Threading.Thread.Sleep(PollMs);
            if (_port.BytesToRead < count)
                return false;
            _port.Read(buf, 0, count);
            return true;
        }

        /// <summary>
        /// Builds and shows a modeless dialog with a bar named Progress1 and a label named
        /// lblBytesReceived. The other progress methods find these controls by name, so renaming
        /// them silently stops the updates.
        /// </summary>
        private Form CreateProgressForm()
        {
            Form progressForm = new Form
            {
                Text = "Loading Data",
                Width = 400,
                Height = 150,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterScreen,
                MaximizeBox = false,
                MinimizeBox = false,
                ControlBox = false
            };

            ProgressBar progressBar = new ProgressBar
            {
                Name = "Progress1",
                Location = new Point(20, 30),
                Width = 350,
                Height = 25,
                Style = ProgressBarStyle.Continuous
            };
            progressForm.Controls.Add(progressBar);

            Label lblBytesReceived = new Label
            {
                Name = "lblBytesReceived",
                Location = new Point(20, 70),
                Width = 350,
                Text = "0 bytes received"
            };
            progressForm.Controls.Add(lblBytesReceived);

            progressForm.Show();
            Application.DoEvents();

            return progressForm;
        }

        /// <summary>
        /// Sets the bar's range to the expected byte count once the header has been read.
        /// </summary>
        private void DisplayProgressForm(Form progressForm, int totalBytes)
        {
            if (progressForm != null)
            {
                var progressBar = progressForm.Controls["Progress1"] as ProgressBar;
                if (progressBar != null)
                {
                    progressBar.Minimum = 0;
                    progressBar.Maximum = totalBytes;
                    progressBar.Value = 0;
                }

                var lblBytesReceived = progressForm.Controls["lblBytesReceived"] as Label;
                if (lblBytesReceived != null)
                {
                    lblBytesReceived.Text = "0 bytes received";
                }
            }
        }

        /// <summary>
        /// Moves the bar only while the count is within Maximum, so a count past it cannot throw;
        /// the label shows bytes received over the total.
        /// </summary>
        private void UpdateProgressForm(Form progressForm, int bytesReceived, int totalBytes)
        {
            if (progressForm != null)
            {
                var progressBar = progressForm.Controls["Progress1"] as ProgressBar;
                if (progressBar != null && bytesReceived <= progressBar.Maximum)
                {
                    progressBar.Value = bytesReceived;
                }

                var lblBytesReceived = progressForm.Controls["lblBytesReceived"] as Label;
                if (lblBytesReceived != null)
                {
                    lblBytesReceived.Text = $"{bytesReceived} / {totalBytes} bytes received";
                }
            }
        }

        /// <summary>
        /// Rebuilds every per-set list and point list from UCArray. The first pass walks set
        /// headers from offset 256; each header is 14 bytes followed by 4-byte records. The walk
        /// stops at a header without 0xA5 or one running past the array. The second pass turns
        /// every record into an (X, Y) pair. Returns 33 for fewer than 256 bytes, 31 for a set
        /// count of 0 or above 4000, 35 on an exception and 0 otherwise, refreshing the DataLogger
        /// grid on success.
        /// </summary>
        private int DecodeEEPromArray()
        {
            try
            {
                XDataIIArray.Clear();
                YDataArray.Clear();
                RecStartTime.Clear();
                RecSamplingInt.Clear();
                Records_Num.Clear();
                RecStartPos.Clear();
                RecStopPos.Clear();
                Weighting.Clear();

                if (UCArray.Count < 256)
                    return 33; // not enough data

                // Data sets start at 0x100 (256)
                int bytesPerRecord = 4;

                // Number of data sets: buf[9]*256 + buf[10]
                int CurrentIndex = UCArray[9] * 256 + UCArray[10];
                if (CurrentIndex <= 0 || CurrentIndex > 4000)
                    return 31; // no data

                int StartPos = 256;
                for (int i = 0; i < CurrentIndex; i++)
                {
                    if (StartPos + 13 >= UCArray.Count)
                        break;

                    // Header bytes 12..13 give the record count. With 100 records, a set at 256
                    // ends at 256 + 400 + 14 + 1 = 671, and the next header is read at 672.
                    int SamplingAndRecordNum = (UCArray[StartPos + 12] * 256) + UCArray[StartPos + 13];
                    int StopPos = StartPos + (SamplingAndRecordNum * bytesPerRecord) + 14 + 1;

                    // A missing 0xA5 marker or an end past the array stops the walk but keeps the
                    // sets already found.
                    if (UCArray[StartPos] != 0xA5 || StopPos >= UCArray.Count)
                        break;

                    Records_Num.Add(SamplingAndRecordNum);
                    RecStartPos.Add(StartPos);
                    RecStopPos.Add(StopPos);

                    // Decode start time (BCD)
                    byte thousand_hundred = UCArray[StartPos + 2];
                    byte tens_ones        = UCArray[StartPos + 3];
                    int year = (BCDToByte(thousand_hundred) * 100) + BCDToByte(tens_ones);
                    int month = BCDToByte(UCArray[StartPos + 4]);
                    int day = BCDToByte(UCArray[StartPos + 5]);
                    int hour = BCDToByte(UCArray[StartPos + 6]);
                    int min = BCDToByte(UCArray[StartPos + 7]);
                    int sec = BCDToByte(UCArray[StartPos + 8]);

                    try
                    {
                        // new DateTime throws on impossible fields such as month 13, and such a
                        // set is stamped with the current time instead.
                        RecStartTime.Add(new DateTime(year, month, day, hour, min, sec));
                    }
                    catch
                    {
                        RecStartTime.Add(DateTime.Now); // fallback
                    }

                    // Decode sampling interval (BCD, two bytes): hi byte = minutes, lo byte = seconds
                    int SamInt_hi = BCDToByte(UCArray[StartPos + 9]);
                    // For example, hi 0x01 and lo 0x30 decode to 1*60 + 30 = 90 seconds.
                    int SamInt_lo = BCDToByte(UCArray[StartPos + 10]);
                    RecSamplingInt.Add(SamInt_hi * 60 + SamInt_lo);

                    // Flags byte: bit0 = temperature unit (1 = C)
                    Weighting.Add(UCArray[StartPos + 11]);

                    StartPos = StopPos + 1;
                }

                // Decode measurement data
                for (int i = 0; i < Records_Num.Count; i++)
                {
                    DateTime startTime    = RecStartTime[i];
                    double SamplingInterval = RecSamplingInt[i];
                    int AddressFirstPoint = RecStartPos[i];
                    int LastPointAddress  = RecStopPos[i];

                    // Data begins after the 14-byte data set header.
                    int StartAddr = AddressFirstPoint + 14;
                    // Points sit at header+14, +18 and so on while below StopPos-2. For 100
                    // records at 256 that is offsets 270 to 666, exactly 100 points. The first
                    // byte of each 4-byte record is skipped; bytes 1..3 carry the value.
                    while (StartAddr < LastPointAddress - 2)
                    {
                        if (StartAddr + bytesPerRecord - 1 >= UCArray.Count)
                            break;

                        // TotalSeconds holds the point's index within its set; times the interval
                        // it gives the offset, so index 5 at 90 s lies 450 s after the set's
                        // start.
                        int TotalSeconds = (StartAddr - AddressFirstPoint - 14) / bytesPerRecord;
                        double OffsetSeconds = SamplingInterval * TotalSeconds;
                        double pointX = startTime.AddSeconds(OffsetSeconds).ToOADate();
                        XDataIIArray.Add(pointX);

                        float temp = RecordToTemp(UCArray[StartAddr + 1], UCArray[StartAddr + 2], UCArray[StartAddr + 3]);
                        YDataArray.Add(temp);

                        StartAddr += bytesPerRecord;
                    }
                }

                // Update grid in DataLogger
                UpdateDataLoggerGrid();

                return 0; // success
            }
            catch (Exception)
            {
                return 35; // other error
            }
        }

        /// <summary>
        /// OL or open flags return OLValue. Otherwise bit 0 of b1 and the next two bytes form a
        /// 17-bit count in hundredths: 0x00 0x09 0xC4 is 2500, so 25.00, or -25.00 with bit 7 set.
        /// The largest value, 0x01 0xFF 0xFF, is 1310.71.
        /// </summary>
        private static float RecordToTemp(byte b1, byte b2, byte b3)
        {
            // Byte 1: bit7 = minus sign, bit6 = OL, bit4 = open sensor,
            //         bit0 = high bit of the 17-bit value.
            // Bytes 2+3 = remaining value bits; value scale ×0.01.
            if ((b1 & 0x40) != 0 || (b1 & 0x10) != 0)
                return OLValue;

            int LowValue = (b1 & 0x01) * 65536 + (b2 * 256) + b3;
            float temp = LowValue / 100.0f;
            if ((b1 & 0x80) == 0)
                return temp;
            else
                return -temp;
        }

        /// <summary>
        /// Replaces the DataLogger grid rows with one row per decoded set. Each row has a number
        /// from 1, the start date and time, the interval as MM:SS (90 s shows as 01:30), the record
        /// count, and C or F from the flags byte. Does nothing without a DataLogger window or grid.
        /// </summary>
        private void UpdateDataLoggerGrid()
        {
            if (DataLogger == null || DataLogger.IsDisposed)
                return;

            var dataGridView = DataLogger.GetDataGridView();
            if (dataGridView == null)
                return;

            dataGridView.Rows.Clear();

            for (int i = 0; i < RecStartTime.Count; i++)
            {
                // Use row index for No column
                string noStr       = (i + 1).ToString();

                string startDate = RecStartTime[i].ToString("yyyy/M/d");
                string startTime = RecStartTime[i].ToString("HH:mm:ss");
                string interval = $"{RecSamplingInt[i] / 60:D2}:{RecSamplingInt[i] % 60:D2}";
                string points = Records_Num[i].ToString();
                string rangeMode = (i < Weighting.Count && (Weighting[i] & 0x01) != 0) ? "C" : "F";

                dataGridView.Rows.Add(noStr, startDate, startTime, interval, points, rangeMode);
            }
        }

        /// <summary>
        /// Converts packed BCD to binary: 0x59 gives 5*10 + 9 = 59. Nibbles above 9 are not
        /// rejected, so 0x1A gives 20.
        /// </summary>
        private int BCDToByte(byte b)
        {
            return ((b >> 4) * 10) + (b & 0x0F);
        }

        /// <summary>
        /// Returns false without writing when the port is closed, and false when the write throws.
        /// </summary>
        public bool SendRS232Command(byte cmd)
        {
            if (!_port.IsOpen) return false;
            try { WriteCmd(cmd); return true; }
            catch { return false; }
        }

        /// <summary>
        /// Copies set SetNo's points out of the concatenated lists, starting at the sum of the
        /// earlier sets' record counts: with sets of 100 and 50 points, set 1 begins at index 100.
        /// An out-of-range SetNo returns silently. Zoom is undone before the graph receives the
        /// points, start time, interval, count and unit, and errors show a message box.
        /// </summary>
        public void DecodeDataSetsForGraph(int SetNo, Graph graphForm)
        {
            try
            {
                if (SetNo < 0 || SetNo >= Records_Num.Count)
                    return;

                // Calculate starting index in arrays
                int StartIndex = 0;
                for (int i = 0; i < SetNo; i++)
                    StartIndex += Records_Num[i];

                DateTime startTime = RecStartTime[SetNo];

                // Extract data points for this set
                var pointsX = new List<double>();
                var pointsY = new List<float>();

                for (int k = 0; k < Records_Num[SetNo]; k++)
                {
                    if (StartIndex + k < XDataIIArray.Count && StartIndex + k < YDataArray.Count)
                    {
                        pointsX.Add(XDataIIArray[StartIndex + k]);
                        pointsY.Add(YDataArray[StartIndex + k]);
                    }
                }

                var pc = graphForm.GetPesgoControl();
                if (pc != null)
                {
                    // Undo any zoom from the previous data set before the new data is applied.
                    pc.PeFunction.UndoZoom();
                }

                string tUnit = (SetNo < Weighting.Count && (Weighting[SetNo] & 0x01) != 0) ? "C" : "F";
                graphForm.UpdateChart(SetNo, pointsX, pointsY, startTime,
                    RecSamplingInt[SetNo], Records_Num[SetNo], tUnit, null, null, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error decoding data sets for graph: {ex.Message}", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ==================== Real Time Gauge Methods ====================

        private void ClosePort()
        {
            // Closes only when open and swallows close errors, so every path can call it.
            try
            {
                if (_port.IsOpen)
                    _port.Close();
            }
            catch
            {
                // Ignore errors when closing port
            }
        }

        // Try all available COM ports (9600 baud) and return true if a meter answers
        // with its model number ("375" or "376").
        private bool SearchPort()
        {
            // Tries ports in the order the system lists them and stops at the first meter. Each
            // failing port costs at least the 500 ms wait in TryConnectPort, and _port is left
            // closed when none answers.
            foreach (string port in SerialPort.GetPortNames())
            {
                if (TryConnectPort(port))
                    return true;
            }
            return false;
        }

        // Attempt to open and verify a single port. Closes the port on failure.
        // Command 'K' (4Bh) — the meter answers with its model number (376 or 375).
        private bool TryConnectPort(string portName)
        {
            // Closes whatever _port had open and reconfigures it for 9600 baud, 8N1, with short
            // timeouts, then sends 'K' and waits 500 ms. At least 4 bytes must be waiting and
            // contain 375 or 376; those 4 bytes are copied into pBuf for CheckModel. Any other
            // outcome, including an exception on open, closes the port and returns false.
            ClosePort();
            try
            {
                _port.PortName = portName;
                _port.BaudRate = 9600;
                _port.DataBits = 8;
                _port.Parity = Parity.None;
                _port.StopBits = StopBits.One;
                _port.ReadTimeout  = 600;
                _port.WriteTimeout = 500;
                _port.Open();

                _port.Write(Cmd8(0x4B), 0, 8);
                System.Threading.Thread.Sleep(500);

                if (_port.BytesToRead >= 4)
                {
                    byte[] tmp = new byte[4];
                    _port.Read(tmp, 0, 4);
                    string resp = Encoding.ASCII.GetString(tmp, 0, 4);
                    if (resp.Contains("376") || resp.Contains("375"))
                    {
                        Array.Copy(tmp, pBuf, 4);
                        return true;
                    }
                }
                ClosePort();
                return false;
            }
            catch
            {
                ClosePort();
                return false;
            }
        }

        /// <summary>
        /// Refills the box with the current port names sorted as text, so COM10 comes before COM2.
        /// The previous choice is reselected only if it still exists.
        /// </summary>
        private void RefreshPortCombo()
        {
            string previous = comboPort.ComboBox.SelectedItem as string;
            comboPort.Items.Clear();
            foreach (string p in SerialPort.GetPortNames().OrderBy(x => x))
                comboPort.Items.Add(p);
            if (previous != null && comboPort.Items.Contains(previous))
                comboPort.ComboBox.SelectedItem = previous;
        }

        /// <summary>
        /// Adds the port if it is missing and selects it. The SelectedIndexChanged this raises
        /// returns early, because the caller has already set ConnectFlag on this open port.
        /// </summary>
        private void SyncPortCombo(string portName)
        {
            if (!comboPort.Items.Contains(portName))
                comboPort.Items.Add(portName);
            comboPort.ComboBox.SelectedItem = portName;
        }

        private void comboPort_DropDown(object sender, EventArgs e)
        {
            // Enumerating again on each drop-down lists ports that appeared since the last look.
            RefreshPortCombo();
        }

        private void comboPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a port other than the connected one disconnects, records the pick in
            // manualPortName and marks a search as running. It then tries only that port on a pool
            // thread. Quick successive picks queue on lock(_port); a superseded attempt skips the
            // probe, and its callback returns without reporting.
            string selected = comboPort.ComboBox.SelectedItem as string;
            if (string.IsNullOrEmpty(selected))
                return;

            // Already connected to this exact port — nothing to do
            if (ConnectFlag && _port.IsOpen && _port.PortName == selected)
                return;

            manualPortName = selected;

            if (!isSearching)
                searchTickCounter = SearchIntervalTicks;

            if (ConnectFlag)
            {
                ClosePort();
                ConnectFlag     = false;
                ConnectErrCount = 0;
                EnableDataLoggerControls(false);
                EnableRunStopControls(false, false);
            }

            UpdateStatusBar("", "Connecting to " + selected + "...");
            isSearching = true;
            searchTickCounter = 0;

            System.Threading.Tasks.Task.Run(() =>
            {
                // Waits for a scan or an earlier pick that is still using _port, and gives way to
                // a later pick.
                bool found;
                // Checking the pick inside the lock lets a superseded attempt skip the 500 ms
                // probe entirely.
                lock (_port) found = manualPortName == selected && TryConnectPort(selected);
                BeginInvoke(new Action(() =>
                {
                    // A later pick takes over; its attempt reports.
                    if (manualPortName != selected) return;
                    isSearching = false;
                    if (found)
                    {
                        CheckModel();
                        ConnectFlag     = true;
                        ConnectErrCount = 0;
                        SyncPortCombo(_port.PortName);
                        UpdateStatusBar("", "On Connection (" + _port.PortName + ")");
                        EnableDataLoggerControls(true);
                        EnableRunStopControls(!RealTimeRun, RealTimeRun);
                    }
                    else
                    {
                        UpdateStatusBar("", "No meter on " + selected);
                    }
                }));
            });
        }

        // Read one 16-byte reading from the meter (command 'A').
        // Frame: [0]=STX ... [15]=ETX
        private bool SendACommand()
        {
            // Flushes stale input and sends 'A', then waits in 10 ms steps up to 600 ms for 16
            // bytes. It reads them into pBuf, looping in case Read returns fewer. Returns false on
            // a closed port, a timeout, a short read or any exception.
            if (!_port.IsOpen) return false;
            try
            {
                _port.DiscardInBuffer();
                _port.Write(Cmd8(0x41), 0, 8);

                int wait = 0;
                while (_port.BytesToRead < AFrameLen && wait < 600)
                {
                    System.Threading.Thread.Sleep(10);
                    wait += 10;
                }
                if (_port.BytesToRead < AFrameLen) return false;

                Array.Clear(pBuf, 0, AFrameLen);
                int read = 0;
                while (read < AFrameLen)
                {
                    int n = _port.Read(pBuf, read, AFrameLen - read);
                    if (n <= 0) break;
                    read += n;
                }
                return read == AFrameLen;
            }
            catch { return false; }
        }

        /// <summary>
        /// One decoded meter value with its flags. When formatted, OL takes precedence over open,
        /// and open over the number.
        /// </summary>
        private struct MeasValue
        {
            public double Val; public bool Minus, OL, Open;
            public string Text(string unit)
            {
                if (OL)   return Minus ? "-OL" : "OL";
                if (Open) return "OPEN";
                // Values below -99.99 get one decimal and others two: -123.456 shows as -123.5 and
                // 25.5 as 25.50, followed by the unit.
                return (Val < -99.99 ? $"{Val:F1}" : $"{Val:F2}") + " " + unit;
            }
        }

        /// <summary>
        /// Modal MM:SS picker for the real-time sampling period, from 00:03 to 60:00. It starts
        /// from the current RealTimeRate, so 3 s shows as 00:03 and 3700 s as 60:00. OK below
        /// MinIntervalSec is blocked; an accepted OK stores the total seconds in RealTimeRate and
        /// returns true. Cancel returns false and leaves the rate unchanged.
        /// </summary>
        private bool ShowIntervalDialog() {
            using var dlg = new Form {
                Width = 270, Height = 155,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                Text = "Interval Setup",
                StartPosition = FormStartPosition.CenterParent,
                MaximizeBox = false, MinimizeBox = false
            };

            // Row: label + MM : SS
            var lbl   = new Label { Left = 16,  Top = 18, Width = 68,  Text = "Interval :",
                                    TextAlign = System.Drawing.ContentAlignment.MiddleRight };
            var nudMin = new NumericUpDown { Left = 88,  Top = 15, Width = 52, Height = 24,
                                             Minimum = 0, Maximum = 60, Value = 0, TextAlign = HorizontalAlignment.Center,
                                             Font = new System.Drawing.Font("Arial", 11f, System.Drawing.FontStyle.Bold) };
            var sep   = new Label { Left = 142, Top = 15, Width = 14,  Height = 24, Text = ":",
                                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                                    Font = new System.Drawing.Font("Arial", 12f, System.Drawing.FontStyle.Bold) };
            var nudSec = new NumericUpDown { Left = 158, Top = 15, Width = 52, Height = 24,
                                             Minimum = 0, Maximum = 59, Value = 3, TextAlign = HorizontalAlignment.Center,
                                             Font = new System.Drawing.Font("Arial", 11f, System.Drawing.FontStyle.Bold) };
            var lblHint = new Label { Left = 88, Top = 44, Width = 148,
                                      Text = "MM : SS  (00:03 ~ 60:00)",
                                      ForeColor = System.Drawing.Color.Gray,
                                      Font = new System.Drawing.Font("Arial", 7.5f) };
            var btnCancel = new Button { Text = "Cancel", Left = 68,  Top = 75, Width = 76,
                                         DialogResult = DialogResult.Cancel };
            var btnOk     = new Button { Text = "OK",     Left = 154, Top = 75, Width = 76,
                                         DialogResult = DialogResult.OK };

            // Enforce: max = 60:00 exactly
            EventHandler clampMinButton = (s, ev) => {
                // Reaching 60 minutes zeroes the seconds, and the seconds cannot rise above 0
                // while minutes are 60, so 60:00 is the ceiling.
                if (nudMin.Value == 60) nudSec.Value = 0;
            };
            EventHandler clampSec = (s, ev) => {
                if (nudMin.Value == 60 && nudSec.Value > 0) nudSec.Value = 0;
            };
            nudMin.ValueChanged += clampMinButton;
            nudSec.ValueChanged += clampSec;

            // Warn on OK if the interval is below the minimum
            btnOk.Click += (s, ev) => {
                if (nudMin.Value * 60 + nudSec.Value < MinIntervalSec) {
                    MessageBox.Show($"Interval must be at least 00:{MinIntervalSec:D2}.", "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // None keeps the dialog open even though the OK button's DialogResult would
                    // otherwise close it.
                    dlg.DialogResult = DialogResult.None;
                }
            };

            // Use existing RealTimeRate to populate
            int prevSec = (int)RealTimeRate;
            nudMin.Value = Math.Min(60, prevSec / 60);
            // For example, RealTimeRate 125 gives 2 minutes and 5 seconds.
            nudSec.Value = nudMin.Value == 60 ? 0 : prevSec % 60;
            // Ensure initial value meets minimum
            if (nudMin.Value * 60 + nudSec.Value < MinIntervalSec) nudSec.Value = MinIntervalSec;

            dlg.Controls.AddRange(new Control[] { lbl, nudMin, sep, nudSec, lblHint, btnCancel, btnOk });
            // The dialog is disposed on return; its own fonts go with it.
            dlg.Disposed += (s, ev) => { nudMin.Font.Dispose(); sep.Font.Dispose(); nudSec.Font.Dispose(); lblHint.Font.Dispose(); };
            dlg.AcceptButton = btnOk;
            dlg.CancelButton = btnCancel;

            if (dlg.ShowDialog(this) == DialogResult.OK) {
                int total = (int)(nudMin.Value * 60 + nudSec.Value);
                if (total < MinIntervalSec) total = MinIntervalSec;
                RealTimeRate = total;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same bit layout as RecordToTemp, but the flags and the number are kept apart instead of
        /// collapsing OL and open into OLValue. The magnitude is computed even when a flag is set.
        /// </summary>
        private static MeasValue DecodeMeas(byte b1, byte b2, byte b3)
        {
            MeasValue m;
            m.Minus = (b1 & 0x80) != 0;
            m.OL    = (b1 & 0x40) != 0;
            m.Open  = (b1 & 0x10) != 0;
            int raw = (b1 & 0x01) * 65536 + b2 * 256 + b3;
            m.Val = raw / 100.0;
            if (m.Minus) m.Val = -m.Val;
            return m;
        }

        // 16-byte frame: [0]=STX, [1]=mode flags, [2]=range flags,
        // [3-5], [6-8], [9-11] = measurement values, [12-13] = time, [15]=ETX
        private void DecodeString()
        {
            // Turns the frame in pBuf into the panel display, the MAX/MIN indicators and, during a
            // run, a graph sample. The second value is shown in MAX mode and the third in MIN
            // mode. Otherwise the first is shown, including when MAX and MIN are both on. Any
            // exception is swallowed, so a bad frame leaves the display as it was.
            try
            {
                byte b1 = pBuf[1];   // operation mode flags
                byte b2 = pBuf[2];   // range + other flags

                // b1
                RecordingFlag     =  ((b1 & 0x01) != 0);               // REC: data recording in progress
                // For example, b1 = 0x06 gives (0x06 >> 1) & 3 = 3, MAX and MIN both, while 0x02
                // gives 1, MAX alone.
                int  minMaxCode   =  (b1 >> 1) & 0x03;                  // 01=MAX, 10=MIN, 11=BOTH
                bool hasFULLMode  = (b1 & 0x08) != 0;
                bool relMode      = (b1 & 0x10) != 0;
                bool holdMode     = (b1 & 0x20) != 0;
                bool batteryLow   = (b1 & 0x40) != 0;
                bool wakeTimerOff = (b1 & 0x80) == 0;                  // clear bit7 = degrees C

                // b2
                bool autoRange    = (b2 & 0x20) != 0;
                // Bit 7 clear shows °C and set shows °F; the same choice gives C or F for the
                // real-time table.
                string tUnit      = wakeTimerOff ? "°C" : "°F";

                bool isMaxMode = (minMaxCode == 0x01);
                bool isMinMode = (minMaxCode == 0x02);

                // measurement bytes
                MeasValue mv1 = DecodeMeas(pBuf[3],  pBuf[4],  pBuf[5]);
                MeasValue mv2 = DecodeMeas(pBuf[6],  pBuf[7],  pBuf[8]);
                MeasValue mvMP= DecodeMeas(pBuf[9],  pBuf[10], pBuf[11]);

                MeasValue mv = isMaxMode ? mv2 : (isMinMode ? mvMP : mv1);

                // time counter: two BCD bytes shown as digit pairs
                int hoursHi   = pBuf[12] >> 4;
                int hoursLo   = pBuf[12] & 0x0F;
                int minutesHi = pBuf[13] >> 4;
                int minutesLo = pBuf[13] & 0x0F;
                // Each nibble prints as a digit, so bytes 0x12 and 0x34 show as 12:34.
                string tStr = $"{hoursHi}{hoursLo}:{minutesHi}{minutesLo}";

                string status = "";
                if (isMaxMode)    status += "MAX ";
                if (isMinMode)    status += "MIN ";
                if (minMaxCode == 0x03) status += "MAX/MIN ";
                if (holdMode)     status += "HOLD ";
                if (relMode)      status += "REL ";
                if (batteryLow)   status += "BAT ";
                if (autoRange)    status += "AUTO ";
                if (hasFULLMode)  status += "FULL ";
                if (RecordingFlag) status += "REC ";

                string statusStr = "Connected  " + status.TrimEnd();

                if (RTPanel != null && !RTPanel.IsDisposed)
                {
                    RTPanel.UpdateDisplay(mv.Text(tUnit), tStr, statusStr);
                    // Sync MAX/MIN indicators with meter mode
                    if (minMaxCode == 0x03)
                    {
                        if (!MaxMinTimer.Enabled)
                            MaxMinTimer.Enabled = true;
                    }
                    else
                    {
                        MaxMinTimer.Enabled = false;
                        RTPanel.ShowMaxMin(isMaxMode, isMinMode);
                    }
                }

                // Add to real-time graph if running
                DateTime RSInTime = DateTime.Now;

                if (RealTimeRun && RealTimeGraph != null && !RealTimeGraph.IsDisposed)
                {
                    // OL and open are plotted as OLValue and listed as OL, -OL or OPEN; other
                    // values are plotted as read and listed with two decimals.
                    float graphVal = (mv.OL || mv.Open) ? OLValue : (float)mv.Val;
                    string dispStr = mv.OL ? (mv.Minus ? "-OL" : "OL") :
                                     mv.Open ? "OPEN" :
                                     mv.Val.ToString("F2");
                    ProcessRealTimeData(RSInTime, graphVal, dispStr, wakeTimerOff ? "C" : "F");
                }
            }
            catch (Exception)
            {
                // Ignore decode errors
            }
        }

        private void ProcessRealTimeData(DateTime RSInTime, float val, string dispStr, string unit)
        {
            // Receives every decoded frame during a run but plots only after RealTimeRate seconds
            // have passed since the last plot; at 3 s with one frame per second, that is about
            // every third frame. It updates the running max, min, mean and OL flag, writes the
            // point into subset 0 at GraphPointPos, adds a table row and scrolls the X window.
            if (!RealTimeRun) return;
            if (RealTimeGraph == null || RealTimeGraph.IsDisposed) return;

            var elapsed = RSInTime - LastSampleTime;
            if (elapsed.TotalSeconds < RealTimeRate)
                return;
            LastSampleTime = RSInTime;

            // OLValue samples still count toward the sum and the mean like any other value.
            if (val >= 9998f) RTChOL = true;
            RTChSum += val;
            if (val > RTChMax) { RTChMax = val; RTChMaxTime = RSInTime; }
            if (val < RTChMin) { RTChMin = val; RTChMinTime = RSInTime; }
            // The mean divides by GraphPointPos + 1, the count including this sample, because
            // GraphPointPos is advanced only further down.
            RealTimeGraph.UpdateChannelStats(0, RTChMax, RTChMaxTime, RTChMin, RTChMinTime, RTChSum / (GraphPointPos + 1), RTChOL);
            RealTimeGraph.UpdateDataNo(GraphPointPos + 1);

            var pc = RealTimeGraph.GetPesgoControl();
            if (pc == null) return;

            // When every point is used the chart grows by 500, so Run's 1800 points become 2300 on
            // the 1801st sample.
            if (GraphPointPos >= pc.PeData.Points)
                pc.PeData.Points += 500;

            double pointX = RSInTime.ToOADate();
            pc.PeData.Xii[0, GraphPointPos] = pointX;
            pc.PeData.Y[0, GraphPointPos]   = val;
            GraphPointPos++;

            RealTimeGraph.AddTabularRow(GraphPointPos, RSInTime, dispStr, unit);

            // Visible window = 30 samples. Scroll when the newest point passes 80 % of it.
            double pageSpan = RealTimeRate * 30.0 / 86400.0;
            double winMin = pc.PeGrid.Configure.ManualMinX;
            double winMax = pc.PeGrid.Configure.ManualMaxX;
            double autoScrollThreshold = winMin + (winMax - winMin) * 0.80;
            if (pointX > autoScrollThreshold)
            {
                // The new window starts two thirds of a page before the point. At 3 s per sample
                // the page is 90 s, counted in days as 90/86400, so the window runs from 60 s
                // before to 30 s after the newest point.
                double currPageStart = pointX - pageSpan * (2.0 / 3.0);
                pc.PeGrid.Configure.ManualMinX = currPageStart;
                pc.PeGrid.Configure.ManualMaxX = currPageStart + pageSpan;
            }
            pc.Refresh();
        }

        /// <summary>
        /// Writes the status into the window title, for example SE376 - On Connection (COM3); an
        /// empty second text leaves just the model name.
        /// </summary>
        private void UpdateStatusBar(string text1, string text2)
        {
            string model = Model == 375 ? "SE375" : "SE376";
            this.Text = string.IsNullOrEmpty(text2) ? model : model + " - " + text2;
        }

        private void EnableDataLoggerControls(bool enabled)
        {
            // On each connect or disconnect, Load Data is enabled only for model 376;
            // LoadDataFromMeter also refuses model 375.
            EnableDataLoggerControlsCore(enabled && Model == 376);
        }

        private void EnableDataLoggerControlsCore(bool enabled)
        {
            loadDataToolStripMenuItem.Enabled = enabled;
        }

        private void EnableRunStopControls(bool runEnabled, bool stopEnabled)
        {
            runToolStripMenuItem.Enabled = runEnabled;
            stopToolStripMenuItem.Enabled = stopEnabled;
        }

        public void StartMainTimer()
        {
            // Resets the tick count only when the timer was off; a call while it is running
            // changes nothing.
            if (!MainTimer.Enabled)
            {
                timer_count = 0;
                MainTimer.Enabled = true;
            }
        }

        public void StopMainTimer()
        {
            MainTimer.Enabled = false;
        }

        private void undoZoomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Acts on the active MDI child only; a non-graph child or a missing chart control gets
            // a message instead.
            try
            {
                // Get the active MDI child window
                Form activeChild = this.ActiveMdiChild;
                
                if (activeChild == null)
                {
                    MessageBox.Show("No active graph window found!", "Information", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Check if it's a Graph form
                if (activeChild is Graph graphForm)
                {
                    var pc = graphForm.GetPesgoControl();
                    if (pc != null)
                    {
                        pc.PeFunction.UndoZoom();
                    }
                    else
                    {
                        MessageBox.Show("Graph control not available!", "Error", 
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show("Active window is not a graph window!", "Information", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error executing Undo Zoom: {ex.Message}", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ==================== File Menu Handlers ====================

        // Get directory for file operations, ensuring it exists
        private string GetAndEnsureDirectory()
        {
            // Get saved directory from application settings
            save_directory = SE376.Properties.Settings.Default.LastDirectory;
            
            // Default to SE376 subdirectory under Documents if no saved directory
            string appSubDir = "SE376";
            // The saved folder is used only if it still exists; otherwise Documents\SE376 is used
            // and created if possible. That path is returned even if creation failed, and it also
            // stays in save_directory for LoadData's temp copy.
            if (string.IsNullOrEmpty(save_directory) || !Directory.Exists(save_directory))
            {
                save_directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), appSubDir);
            }

            // If still not exists, try to create it
            if (!Directory.Exists(save_directory))
            {
                try
                {
                    Directory.CreateDirectory(save_directory);
                }
                catch
                {
                    // If creation fails, keep the path anyway
                }
            }

            return save_directory;
        }

        // Save directory to application settings (persistent)
        private void SaveLastDirectory(string filePath)
        {
            // Stores the chosen file's folder in the user settings and saves them at once, so the
            // next dialog opens there.
            if (!string.IsNullOrEmpty(filePath))
            {
                save_directory = System.IO.Path.GetDirectoryName(filePath);
                SE376.Properties.Settings.Default.LastDirectory = save_directory;
                SE376.Properties.Settings.Default.Save();
            }
        }

        // Load .rec file (Data Set Collection)
        private void setFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // rec file format matches UCArray format (memory image with 0x100 header)
            try
            {
                // Loads a raw memory image into UCArray and decodes it as if it had just been
                // downloaded. LastRecordAddress comes straight from bytes 11..13. For decode codes
                // 0, 33, 34 or 35 it shows the record count and draws the first set.
                openFileDialog1.InitialDirectory = GetAndEnsureDirectory();
                openFileDialog1.RestoreDirectory = true;
                openFileDialog1.Filter = "Data Set Collection file(*.rec,only for SE376)|*.rec|All files (*.*)|*.*";
                openFileDialog1.Title = "Open Data Set Collection File";
                openFileDialog1.FileName = "";

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    SaveLastDirectory(openFileDialog1.FileName);

                    // Read rec file (binary data with 0x100 header)
                    byte[] fileData = File.ReadAllBytes(openFileDialog1.FileName);

                    if (fileData == null || fileData.Length == 0)
                    {
                        MessageBox.Show("File is empty or invalid.", "Error", 
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Replace UCArray content with file data
                    UCArray.Clear();
                    UCArray.AddRange(fileData);

                    // Extract last record address from header
                    if (UCArray.Count > 13)
                    {
                        byte Hi  = UCArray[11];
                        int Mid = UCArray[12];
                        int Low = UCArray[13];
                        LastRecordAddress = Hi * 65536 + Mid * 256 + Low;
                    }

                    // Create DataLogger if needed
                    if (DataLogger == null || DataLogger.IsDisposed)
                    {
                        DataLogger = new Graph();
                        DataLogger.MdiParent = this;
                        DataLogger.ConfigureMode(Graph.GraphMode.DataLogger, "DataLogger");
                        PositionGraphWindow(DataLogger);
                        DataLogger.Show();
                        DataLogger.BringToFront();
                    }
                    else
                    {
                        PositionGraphWindow(DataLogger);
                        DataLogger.Show();
                        DataLogger.BringToFront();
                    }

                    // Decode the loaded data
                    int result = DecodeEEPromArray();
                    if (result == 0 || result == 33 || result == 34 || result == 35)
                    {
                        string infoMsg = $"Data loaded successfully from:\n{openFileDialog1.FileName}\n\nTotal records: {Records_Num.Count}";
                        MessageBox.Show(infoMsg, "Success", 
                            MessageBoxButtons.OK, MessageBoxIcon.Information);

                        // Decode and display first data set on graph
                        if (Records_Num.Count > 0)
                        {
                            DecodeDataSetsForGraph(0, DataLogger);
                        }
                    }
                    else
                    {
                        MessageBox.Show($"Error decoding data file. Error code: {result}", "Error", 
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error opening file: {ex.Message}", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ghfFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Open .ghf graph file
            try
            {
                // Each .ghf file opens in a new graph window; the chart control restores itself
                // from the file, and the table is then filled from the chart's data.
                openFileDialog1.InitialDirectory = GetAndEnsureDirectory();
                openFileDialog1.RestoreDirectory = true;
                openFileDialog1.FileName = "";
                openFileDialog1.AddExtension = true;
                openFileDialog1.Filter = "Graph file(*.ghf,only for SE376)|*.ghf";
                openFileDialog1.Title = "Open Graph File";

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    SaveLastDirectory(openFileDialog1.FileName);

                    // Create new Graph window
                    Graph newGraph = new Graph();
                    newGraph.MdiParent = this;
                    newGraph.Text = System.IO.Path.GetFileName(openFileDialog1.FileName);
                    PositionGraphWindow(newGraph);
                    
                    // Hide DataGridView before Show()
                    var loadedGrid = newGraph.GetDataGridView();
                    if (loadedGrid != null) loadedGrid.Visible = false;
                    newGraph.Show();
                    newGraph.BringToFront();

                    // Load graph file using Pesgo and populate tabular grid from data
                    var pc = newGraph.GetPesgoControl();
                    if (pc != null)
                    {
                        pc.PeFunction.LoadObjectFromFile(openFileDialog1.FileName);
                        newGraph.FillTabularFromChartData("");
                        MessageBox.Show($"Graph file loaded successfully:\n{openFileDialog1.FileName}", "Success", 
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error opening graph file: {ex.Message}", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void textFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Open .txt file as text display
            try
            {
                // Shows a tab-separated file in a read-only grid. Lines with three or more fields
                // take date, time and value from the first three. Two-field lines split the first
                // field on spaces into date and time. Blank and one-field lines are skipped and do
                // not advance the row number.
                openFileDialog1.InitialDirectory = GetAndEnsureDirectory();
                openFileDialog1.RestoreDirectory = true;
                openFileDialog1.Filter = "TXT file(*.txt)|*.txt|All files (*.*)|*.*";
                openFileDialog1.Title = "Open Text File";
                openFileDialog1.FileName = "";

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    SaveLastDirectory(openFileDialog1.FileName);
                    
                    // Create new form to display text
                    Form textForm = new Form();
                    textForm.Text = openFileDialog1.FileName;
                    textForm.MdiParent = this;
                    textForm.Size = new Size(500, 400);
                    textForm.StartPosition = FormStartPosition.CenterScreen;

                    // Create DataGridView to display file content
                    var dataGridView = new DataGridView();
                    dataGridView.Dock = DockStyle.Fill;
                    dataGridView.AllowUserToAddRows = false;
                    dataGridView.ReadOnly = true;
                    dataGridView.RowHeadersVisible = false;
                    dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                    dataGridView.BackgroundColor = SystemColors.Window;

                    // Add columns
                    dataGridView.Columns.Add("No", "No");
                    dataGridView.Columns.Add("Date", "Date");
                    dataGridView.Columns.Add("Time", "Time");
                    dataGridView.Columns.Add("Value", "Value");

                    // Set column widths
                    dataGridView.Columns[0].Width = 50;
                    dataGridView.Columns[1].Width = 90;
                    dataGridView.Columns[2].Width = 90;
                    dataGridView.Columns[3].Width = 80;

                    // Read and parse file content
                    string[] lines = System.IO.File.ReadAllLines(openFileDialog1.FileName);
                    int rowNo = 1;
                    foreach (string line in lines)
                    {
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            string[] parts = line.Split(new char[] { '\t' });
                            if (parts.Length >= 3)
                            {
                                string date = parts[0];
                                string time = parts[1];
                                string value = parts[2];
                                dataGridView.Rows.Add(rowNo.ToString(), date, time, value);
                                rowNo++;
                            }
                            else if (parts.Length == 2)
                            {
                                string[] dtParts = parts[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                string date = dtParts.Length > 0 ? dtParts[0] : "";
                                string time = dtParts.Length > 1 ? dtParts[1] : "";
                                string value = parts[1];
                                dataGridView.Rows.Add(rowNo.ToString(), date, time, value);
                                rowNo++;
                            }
                        }
                    }

                    textForm.Controls.Add(dataGridView);
                    textForm.Show();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error opening text file: {ex.Message}", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dataSetCollectionFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Save current UCArray to .rec file
            try
            {
                // Writes the whole UCArray image, header included, so the .rec open path can later
                // decode it exactly as downloaded; saving clears LoggerModified.
                if (UCArray == null || UCArray.Count == 0)
                {
                    MessageBox.Show("No data to save. Please load data first.", "Information", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Ensure directory exists before saving
                saveFileDialog1.InitialDirectory = GetAndEnsureDirectory();
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.Filter = "Data Set Collection file(*.rec,only for SE376)|*.rec|All files (*.*)|*.*";
                saveFileDialog1.Title = "Save Data Set Collection File";
                saveFileDialog1.FileName = "";
                saveFileDialog1.DefaultExt = "rec";

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    SaveLastDirectory(saveFileDialog1.FileName);

                    // Save UCArray to file
                    File.WriteAllBytes(saveFileDialog1.FileName, UCArray.ToArray());
                    
                    LoggerModified = false;
                    MessageBox.Show($"Data set saved successfully:\n{saveFileDialog1.FileName}", "Success", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error saving data set file: {ex.Message}", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void graphFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Save current graph as .ghf file
            try
            {
                // Find active Graph window
                Graph activeGraph = ActiveMdiChild as Graph;
                
                // If ActiveMdiChild is not a Graph, try to find the first Graph window
                if (activeGraph == null)
                {
                    // Falls back to the first graph in MdiChildren order when the active child is
                    // not a graph.
                    foreach (Form f in this.MdiChildren)
                    {
                        if (f is Graph g)
                        {
                            activeGraph = g;
                            break;
                        }
                    }
                }
                
                if (activeGraph == null)
                {
                    MessageBox.Show("No graph window found. Please open a graph window first.", "Information", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                var pc = activeGraph.GetPesgoControl();
                var dataGridView = activeGraph.GetDataGridView();
                if (pc == null)
                    return;

                // Get selected data set from grid (optional - can save current graph as-is)
                int SetNo = -1;
                // A selected grid row picks the data set, which is redrawn before saving. With no
                // selection, the DataLogger falls back to the first set, and other graphs are
                // saved as drawn.
                if (dataGridView != null && dataGridView.SelectedCells.Count > 0)
                {
                    SetNo = dataGridView.SelectedCells[0].RowIndex;
                    if (SetNo >= 0 && SetNo < Records_Num.Count)
                    {
                        // Decode selected dataset to graph before saving
                        DecodeDataSetsForGraph(SetNo, activeGraph);
                        Application.DoEvents(); // Allow graph to update
                        System.Threading.Thread.Sleep(200); // Wait for graph to fully render
                    }
                }
                else if (activeGraph == DataLogger && Records_Num.Count > 0)
                {
                    // If no selection, use first dataset; other graphs are saved as they are
                    SetNo = 0;
                    DecodeDataSetsForGraph(0, activeGraph);
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(200);
                }

                // Ensure directory exists before saving
                saveFileDialog1.InitialDirectory = GetAndEnsureDirectory();
                saveFileDialog1.Filter = "Graph file(*.ghf,only for SE376)|*.ghf";
                saveFileDialog1.Title = "Save Graph File";
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.FileName = "";
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.DefaultExt = "ghf";

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    SaveLastDirectory(saveFileDialog1.FileName);

                    // The success message numbers the set from 1, so it shows 0 when no set was
                    // chosen.
                    pc.PeFunction.SaveObjectToFile(saveFileDialog1.FileName);

                    MessageBox.Show($"Graph file saved successfully:\n{saveFileDialog1.FileName}\n(Data Set: {SetNo + 1})", "Success", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error saving graph file: {ex.Message}", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void txtFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Use the active MDI child form if it is a Graph window.
                Form activeForm = this.ActiveMdiChild;
                // Only the active child counts here; unlike the .ghf save, this export does not
                // fall back to another graph window.
                if (activeForm == null || !(activeForm is Graph))
                {
                    MessageBox.Show("No active graph window found. Please open a graph window first.", "Information",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                Graph graphForm = activeForm as Graph;
                var dataGridView = graphForm.GetDataGridView();
                var pc = graphForm.GetPesgoControl();

                // Determine which dataset to export.
                int selectedDataSet = -1;
                if (dataGridView != null && dataGridView.SelectedCells.Count > 0)
                {
                    selectedDataSet = dataGridView.SelectedCells[0].RowIndex;
                    if (selectedDataSet >= 0 && selectedDataSet < Records_Num.Count)
                    {
                        DecodeDataSetsForGraph(selectedDataSet, graphForm);
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(200);
                    }
                }
                else if (graphForm == DataLogger && Records_Num.Count > 0)
                {
                    selectedDataSet = 0;
                    DecodeDataSetsForGraph(0, graphForm);
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(200);
                }

                // Ensure directory exists before saving.
                saveFileDialog1.InitialDirectory = GetAndEnsureDirectory();
                saveFileDialog1.Filter = "TXT file(*.txt,data separated by tab)|*.txt";
                saveFileDialog1.Title = "Save as Text File";
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.FileName = "";
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.DefaultExt = "txt";

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    SaveLastDirectory(saveFileDialog1.FileName);
                    // Every point of subset 0 is written, during a run only the points plotted so
                    // far; values of 9998 and above are written as "OL".
                    int points = graphForm == RealTimeGraph && RealTimeRun ? GraphPointPos : pc.PeData.Points;

                    using (var sw = new StreamWriter(saveFileDialog1.FileName))
                    {
                        for (int i = 0; i < points; i++)
                        {
                            // Each line holds the date as yyyy/MM/dd, the time as HH:mm:ss and the
                            // value, tab separated. That matches the three-field form the
                            // text-file open handler reads back.
                            DateTime dataTime = DateTime.FromOADate(pc.PeData.Xii[0, i]);
                            System.Text.StringBuilder line = new System.Text.StringBuilder();
                            line.Append(dataTime.ToString("yyyy/MM/dd"));
                            line.Append("\t");
                            line.Append(dataTime.ToString("HH:mm:ss"));
                            float val = pc.PeData.Y[0, i];
                            line.Append("\t");
                            line.Append(val >= 9998f ? "OL" : val.ToString("F2"));
                            sw.WriteLine(line.ToString());
                        }
                    }

                    MessageBox.Show($"Text file saved successfully:\n{saveFileDialog1.FileName}\n(Data Set: {selectedDataSet + 1})", "Success",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error saving text file: {ex.Message}", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ==================== Real-Time Menu Handlers ====================

        private void runToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts a run. It asks for the interval, makes sure the real-time graph exists, and
            // resets the statistics and sample clock. It then rebuilds the chart as one subset of
            // 1800 empty points with a 30-sample X window and Y from -20 to 100. RealTimeRun is
            // set last, so DecodeString feeds samples only once the chart is ready.
            if (!ConnectFlag)
            {
                MessageBox.Show("There is no connection with meter!", "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!ShowIntervalDialog())
                return;

            // Create RT Graph window if needed
            if (RealTimeGraph == null || RealTimeGraph.IsDisposed)
            {
                RealTimeGraph = new Graph();
                RealTimeGraph.MdiParent = this;
                RealTimeGraph.ConfigureMode(Graph.GraphMode.RealTime, "Real-Time Graph");
                PositionGraphWindow(RealTimeGraph);
                RealTimeGraph.Show();
                Application.DoEvents();
            }
            else
            {
                // Bring existing window to front
                RealTimeGraph.BringToFront();
                Application.DoEvents();
            }

            GraphPointPos = 0;
            DateTime startTime = DateTime.Now;
            // Setting LastSampleTime to the start time means the first sample is plotted only
            // after one full interval.
            LastSampleTime = startTime;
            RTChMax  = -99999f;
            RTChMin  =  99999f;
            RTChMaxTime = startTime;
            RTChMinTime = startTime;
            RTChSum  = 0.0;
            RTChOL   = false;
            RealTimeGraph.UpdateRTHeader(startTime, (float)RealTimeRate);
            RealTimeGraph.ClearTabular();

            // Setup and show graph immediately
            var pc = RealTimeGraph.GetPesgoControl();
            if (pc != null)
            {
                int subsets = 1;
                string[] labels = { "T" };
                double startDateTime = startTime.ToOADate();
                // With RealTimeRate at 3 the first window spans 90 s from the start.
                double endDateTime = startTime.AddSeconds(RealTimeRate * 30).ToOADate();

                pc.PeData.Subsets = subsets;
                pc.PeData.Points = 1800;
                // Points left at OLValue equal NullDataValue and, with NullDataGaps, are drawn as
                // gaps rather than at 9999.
                pc.PeData.NullDataValue = 9999.0;
                pc.PeData.SubsetByPoint = false;
                pc.PeData.DateTimeMode = true;
                pc.PeData.UsingXDataii = true;
                pc.PeData.DateTimeShowSeconds = true;
                pc.PeData.AutoScaleData = false;
                pc.PeData.Precision = Gigasoft.ProEssentials.Enums.DataPrecision.TwoDecimals;
                pc.PePlot.Option.NullDataGaps = true;
                // PrepareImages is off during the run and switched back on by Stop.
                pc.PeConfigure.PrepareImages = false;

                Color[] colors = 
                {
                    Color.Blue
                };

                for (int i = 0; i < subsets; i++)
                {
                    pc.PeString.SubsetLabels[i] = labels[i];
                    pc.PeLegend.SubsetLineTypes[i] = Gigasoft.ProEssentials.Enums.LineType.ThinSolid;
                    pc.PeLegend.SubsetPointTypes[i] = Gigasoft.ProEssentials.Enums.PointType.DotSolid;
                    pc.PeColor.SubsetColors[i] = colors[i];
                }

                pc.PeLegend.SubsetsToLegend[-1] = 0;

                // Initialize all points as empty
                for (int i = 0; i < subsets; i++)
                {
                    for (int j = 0; j < 1800; j++)
                    {
                        pc.PeData.Xii[i, j] = 0.0;
                        pc.PeData.Y[i, j] = OLValue;
                    }
                }

                pc.PeGrid.Configure.ManualScaleControlX = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
                pc.PeGrid.Configure.ManualMinX = startDateTime;
                pc.PeGrid.Configure.ManualMaxX = endDateTime;
                pc.PeGrid.Configure.ManualScaleControlY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
                pc.PeGrid.Configure.ManualMinY = -20.0;
                pc.PeGrid.Configure.ManualMaxY = 100.0;

                pc.PeFunction.UndoZoom();
                pc.PeFunction.ReinitializeResetImage();
                pc.Refresh();

                // Process any pending paint messages to ensure graph is visible
                Application.DoEvents();
            }

            RealTimeRun = true;
            runToolStripMenuItem.Enabled = false;
            stopToolStripMenuItem.Enabled = true;
        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Ends the run, then trims the chart to the samples taken and fits X from the first to
            // the last sample; with no samples the chart is left as it was.
            RealTimeRun = false;
            runToolStripMenuItem.Enabled = true;
            stopToolStripMenuItem.Enabled = false;

            // Finalize the graph
            if (RealTimeGraph != null && !RealTimeGraph.IsDisposed && GraphPointPos > 0)
            {
                var pc = RealTimeGraph.GetPesgoControl();
                if (pc != null)
                {
                    pc.PeConfigure.PrepareImages = true;
                    pc.PeData.Points = GraphPointPos;

                    pc.PeGrid.Configure.ManualMinX = pc.PeData.Xii[0, 0];
                    pc.PeGrid.Configure.ManualMaxX = pc.PeData.Xii[0, GraphPointPos - 1];

                    pc.PeFunction.ReinitializeResetImage();
                    pc.Refresh();

                    RealTimeGraph.UpdateFinalRTStats(GraphPointPos);
                }
            }
        }

        // ==================== Help Menu Handlers ====================

        private void contentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Looks for SE376.chm, then .htm, then .pdf, each in the program folder, two levels
            // above it and Documents\SE376. The first file that exists is opened with its
            // associated program; if none exists, nothing happens.
            string exeDir  = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string projDir = Path.GetFullPath(Path.Combine(exeDir, "..", ".."));
            string appSub  = "SE376";
            string docsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), appSub);
            string[] candidates = {
                Path.Combine(exeDir,  appSub + ".chm"),
                Path.Combine(projDir, appSub + ".chm"),
                Path.Combine(docsDir, appSub + ".chm"),
                Path.Combine(exeDir,  appSub + ".htm"),
                Path.Combine(projDir, appSub + ".htm"),
                Path.Combine(docsDir, appSub + ".htm"),
                Path.Combine(exeDir,  appSub + ".pdf"),
                Path.Combine(projDir, appSub + ".pdf"),
                Path.Combine(docsDir,  appSub + ".pdf"),
            };
            foreach (string path in candidates) {
                if (File.Exists(path)) {
                    try { Process.Start(new ProcessStartInfo { FileName = path, UseShellExecute = true }); }
                    catch (Exception ex) {
                        MessageBox.Show("Cannot open help file:\n" + ex.Message,
                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return;
                }
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shown modally over this form and disposed once closed.
            using (AboutBox about = new AboutBox())
            {
                about.ShowDialog(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, which holds Comm2, before the base
            // form's own cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.labelPort = new System.Windows.Forms.ToolStripLabel();
            this.comboPort = new System.Windows.Forms.ToolStripComboBox();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ghfFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataSetCollectionFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.graphFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.txtFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printerSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.realTimeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eraseMemoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.startMonitoringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopMonitoringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.graphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controlPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.realTimeGraphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newGraphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lEQToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.Comm2 = new System.IO.Ports.SerialPort(this.components);
            this.contentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();

            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();

            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { 
            this.fileToolStripMenuItem,
            this.realTimeToolStripMenuItem,
            this.dataToolStripMenuItem,
            this.graphToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.windowToolStripMenuItem,
            this.lEQToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.MdiWindowListItem = this.windowToolStripMenuItem;
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(840, 27);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";

            // toolStrip1 (COM port selector)
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.labelPort,
                this.comboPort});
            this.toolStrip1.Location = new System.Drawing.Point(0, 27);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(840, 25);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";

            // labelPort
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(35, 22);
            this.labelPort.Text = "Port:";

            // comboPort
            this.comboPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboPort.Name = "comboPort";
            this.comboPort.Size = new System.Drawing.Size(90, 25);
            this.comboPort.ToolTipText = "Select COM port to connect";
            this.comboPort.DropDown += new System.EventHandler(this.comboPort_DropDown);
            this.comboPort.SelectedIndexChanged += new System.EventHandler(this.comboPort_SelectedIndexChanged);

            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.toolStripSeparator2,
            this.printToolStripMenuItem,
            this.printerSetupToolStripMenuItem,
            this.toolStripSeparator3,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(45, 23);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.setFileToolStripMenuItem,
                this.ghfFileToolStripMenuItem,
                this.textFileToolStripMenuItem});
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(169, 24);
            this.openToolStripMenuItem.Text = "&Open";
            // 
            // setFileToolStripMenuItem
            // 
            this.setFileToolStripMenuItem.Name = "setFileToolStripMenuItem";
            this.setFileToolStripMenuItem.Size = new System.Drawing.Size(324, 24);
            this.setFileToolStripMenuItem.Text = "Data Set Collection file(*.rec)";
            this.setFileToolStripMenuItem.Click += new System.EventHandler(this.setFileToolStripMenuItem_Click);
            // 
            // ghfFileToolStripMenuItem
            // 
            this.ghfFileToolStripMenuItem.Name = "ghfFileToolStripMenuItem";
            this.ghfFileToolStripMenuItem.Size = new System.Drawing.Size(324, 24);
            this.ghfFileToolStripMenuItem.Text = "Graph file(*.ghf)";
            this.ghfFileToolStripMenuItem.Click += new System.EventHandler(this.ghfFileToolStripMenuItem_Click);
            // 
            // textFileToolStripMenuItem
            // 
            this.textFileToolStripMenuItem.Name = "textFileToolStripMenuItem";
            this.textFileToolStripMenuItem.Size = new System.Drawing.Size(324, 24);
            this.textFileToolStripMenuItem.Text = "TXT file(*.txt, data separated by tab)";
            this.textFileToolStripMenuItem.Click += new System.EventHandler(this.textFileToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.dataSetCollectionFileToolStripMenuItem,
                this.graphFileToolStripMenuItem,
                this.txtFileToolStripMenuItem});
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(169, 24);
            this.saveToolStripMenuItem.Text = "&Save";
            // 
            // dataSetCollectionFileToolStripMenuItem
            // 
            this.dataSetCollectionFileToolStripMenuItem.Name = "dataSetCollectionFileToolStripMenuItem";
            this.dataSetCollectionFileToolStripMenuItem.Size = new System.Drawing.Size(324, 24);
            this.dataSetCollectionFileToolStripMenuItem.Text = "Data Set Collection file(*.rec)";
            this.dataSetCollectionFileToolStripMenuItem.Click += new System.EventHandler(this.dataSetCollectionFileToolStripMenuItem_Click);
            // 
            // graphFileToolStripMenuItem
            // 
            this.graphFileToolStripMenuItem.Name = "graphFileToolStripMenuItem";
            this.graphFileToolStripMenuItem.Size = new System.Drawing.Size(324, 24);
            this.graphFileToolStripMenuItem.Text = "Graph file(*.ghf)";
            this.graphFileToolStripMenuItem.Click += new System.EventHandler(this.graphFileToolStripMenuItem_Click);
            // 
            // txtFileToolStripMenuItem
            // 
            this.txtFileToolStripMenuItem.Name = "txtFileToolStripMenuItem";
            this.txtFileToolStripMenuItem.Size = new System.Drawing.Size(324, 24);
            this.txtFileToolStripMenuItem.Text = "TXT file(*.txt, data separated by tab)";
            this.txtFileToolStripMenuItem.Click += new System.EventHandler(this.txtFileToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(166, 6);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Size = new System.Drawing.Size(169, 24);
            this.printToolStripMenuItem.Text = "&Print";
            this.printToolStripMenuItem.Visible = false;
            // 
            // printerSetupToolStripMenuItem
            // 
            this.printerSetupToolStripMenuItem.Name = "printerSetupToolStripMenuItem";
            this.printerSetupToolStripMenuItem.Size = new System.Drawing.Size(169, 24);
            this.printerSetupToolStripMenuItem.Text = "Printer Setup";
            this.printerSetupToolStripMenuItem.Visible = false;
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(166, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(169, 24);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Visible = false;
            // 
            // realTimeToolStripMenuItem
            // 
            this.realTimeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runToolStripMenuItem,
            this.stopToolStripMenuItem});
            this.realTimeToolStripMenuItem.Name = "realTimeToolStripMenuItem";
            this.realTimeToolStripMenuItem.Size = new System.Drawing.Size(89, 23);
            this.realTimeToolStripMenuItem.Text = "Real Time";
            // 
            // runToolStripMenuItem
            // 
            this.runToolStripMenuItem.Name = "runToolStripMenuItem";
            this.runToolStripMenuItem.Size = new System.Drawing.Size(110, 24);
            this.runToolStripMenuItem.Text = "Run";
            this.runToolStripMenuItem.Click += new System.EventHandler(this.runToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem
            // 
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Size = new System.Drawing.Size(110, 24);
            this.stopToolStripMenuItem.Text = "Stop";
            this.stopToolStripMenuItem.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // dataToolStripMenuItem
            // 
            this.dataToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadDataToolStripMenuItem,
            this.eraseMemoryToolStripMenuItem,
            this.setupToolStripMenuItem,
            this.toolStripSeparator1,
            this.startMonitoringToolStripMenuItem,
            this.stopMonitoringToolStripMenuItem});
            this.dataToolStripMenuItem.Name = "dataToolStripMenuItem";
            this.dataToolStripMenuItem.Size = new System.Drawing.Size(108, 23);
            this.dataToolStripMenuItem.Text = "&Data Logger";
            // 
            // loadDataToolStripMenuItem
            // 
            this.loadDataToolStripMenuItem.Name = "loadDataToolStripMenuItem";
            this.loadDataToolStripMenuItem.Size = new System.Drawing.Size(194, 24);
            this.loadDataToolStripMenuItem.Text = "&Load Data";
            this.loadDataToolStripMenuItem.Click += new System.EventHandler(this.loadDataToolStripMenuItem_Click);
            // 
            // eraseMemoryToolStripMenuItem
            // 
            this.eraseMemoryToolStripMenuItem.Name = "eraseMemoryToolStripMenuItem";
            this.eraseMemoryToolStripMenuItem.Size = new System.Drawing.Size(194, 24);
            this.eraseMemoryToolStripMenuItem.Text = "Erase Memory";
            this.eraseMemoryToolStripMenuItem.Visible = false;
            // 
            // setupToolStripMenuItem
            // 
            this.setupToolStripMenuItem.Name = "setupToolStripMenuItem";
            this.setupToolStripMenuItem.Size = new System.Drawing.Size(194, 24);
            this.setupToolStripMenuItem.Text = "Setup";
            this.setupToolStripMenuItem.Visible = false;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(191, 6);
            // 
            // startMonitoringToolStripMenuItem
            // 
            this.startMonitoringToolStripMenuItem.Enabled = false;
            this.startMonitoringToolStripMenuItem.Name = "startMonitoringToolStripMenuItem";
            this.startMonitoringToolStripMenuItem.Size = new System.Drawing.Size(194, 24);
            this.startMonitoringToolStripMenuItem.Text = "&Start Monitoring";
            this.startMonitoringToolStripMenuItem.Visible = false;
            this.startMonitoringToolStripMenuItem.Click += new System.EventHandler(this.startMonitoringToolStripMenuItem_Click);
            // 
            // stopMonitoringToolStripMenuItem
            // 
            this.stopMonitoringToolStripMenuItem.Name = "stopMonitoringToolStripMenuItem";
            this.stopMonitoringToolStripMenuItem.Size = new System.Drawing.Size(194, 24);
            this.stopMonitoringToolStripMenuItem.Text = "S&top Monitoring";
            this.stopMonitoringToolStripMenuItem.Visible = false;
            this.stopMonitoringToolStripMenuItem.Click += new System.EventHandler(this.stopMonitoringToolStripMenuItem_Click);
            // 
            // graphToolStripMenuItem
            // 
            this.graphToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoZoomToolStripMenuItem});
            this.graphToolStripMenuItem.Name = "graphToolStripMenuItem";
            this.graphToolStripMenuItem.Size = new System.Drawing.Size(64, 23);
            this.graphToolStripMenuItem.Text = "&Graph";
            // 
            // undoZoomToolStripMenuItem
            // 
            this.undoZoomToolStripMenuItem.Name = "undoZoomToolStripMenuItem";
            this.undoZoomToolStripMenuItem.Size = new System.Drawing.Size(162, 24);
            this.undoZoomToolStripMenuItem.Text = "&Undo Zoom";
            this.undoZoomToolStripMenuItem.Click += new System.EventHandler(this.undoZoomToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.controlPanelToolStripMenuItem,
            this.realTimeGraphToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(55, 23);
            this.viewToolStripMenuItem.Text = "&View";
            this.viewToolStripMenuItem.Visible = false;
            // 
            // controlPanelToolStripMenuItem
            // 
            this.controlPanelToolStripMenuItem.Name = "controlPanelToolStripMenuItem";
            this.controlPanelToolStripMenuItem.Size = new System.Drawing.Size(193, 24);
            this.controlPanelToolStripMenuItem.Text = "&Control Panel";
            // 
            // realTimeGraphToolStripMenuItem
            // 
            this.realTimeGraphToolStripMenuItem.Name = "realTimeGraphToolStripMenuItem";
            this.realTimeGraphToolStripMenuItem.Size = new System.Drawing.Size(193, 24);
            this.realTimeGraphToolStripMenuItem.Text = "Real Time &Graph";
            // 
            // windowToolStripMenuItem
            // 
            this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newGraphToolStripMenuItem});
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            this.windowToolStripMenuItem.Size = new System.Drawing.Size(80, 23);
            this.windowToolStripMenuItem.Text = "&Window";
            this.windowToolStripMenuItem.Visible = false;
            // 
            // newGraphToolStripMenuItem
            // 
            this.newGraphToolStripMenuItem.Name = "newGraphToolStripMenuItem";
            this.newGraphToolStripMenuItem.Size = new System.Drawing.Size(157, 24);
            this.newGraphToolStripMenuItem.Text = "&New Graph";
            this.newGraphToolStripMenuItem.Click += new System.EventHandler(this.newGraphToolStripMenuItem_Click);
            // 
            // lEQToolStripMenuItem
            // 
            this.lEQToolStripMenuItem.Name = "lEQToolStripMenuItem";
            this.lEQToolStripMenuItem.Size = new System.Drawing.Size(49, 23);
            this.lEQToolStripMenuItem.Text = "LEQ";
            this.lEQToolStripMenuItem.Visible = false;
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(53, 23);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "All files (*.*)|*.*";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "All files (*.*)|*.*";
            // 
            // contentToolStripMenuItem
            // 
            this.contentToolStripMenuItem.Name = "contentToolStripMenuItem";
            this.contentToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.contentToolStripMenuItem.Size = new System.Drawing.Size(180, 24);
            this.contentToolStripMenuItem.Text = "&Contents";
            this.contentToolStripMenuItem.Click += new System.EventHandler(this.contentToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(180, 24);
            this.aboutToolStripMenuItem.Text = "&About SE376...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(840, 382);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Main";
            this.Text = "SE376";
            this.WindowState = FormWindowState.Maximized;
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel labelPort;
        /// <summary>
        /// Drop-down list of COM port names; its DropDown and SelectedIndexChanged handlers refresh
        /// the list and drive manual connection.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox comboPort;
        private System.Windows.Forms.ToolStripMenuItem dataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem startMonitoringToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopMonitoringToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newGraphToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem graphToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoZoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ghfFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem textFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dataSetCollectionFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem graphFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem txtFileToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printerSetupToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem realTimeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem runToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem eraseMemoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem controlPanelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem realTimeGraphToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lEQToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.IO.Ports.SerialPort Comm2;
        private System.Windows.Forms.ToolStripMenuItem contentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
    }
}
