/*
 * Hosts one chart window that plots up to four channels of time-stamped samples in a Pesgo graph.
 * Around the graph are a data-set list on the left, a per-point table below it, and
 * max/min/average boxes. A caller can push a whole data set through UpdateChart, which rebuilds
 * the chart with SetupGraph and then refills the statistics and the table. A caller can instead
 * drive it sample by sample through UpdateRTHeader, UpdateDataNo and UpdateFinalRTStats. The
 * table's row index equals the chart's point index, which lets a table click mark the graph and a
 * graph click select the matching row. Chart settings come from a graph.ghf template in the user's
 * Documents folder when it exists; both the option dialog and the Y Axis dialog can write that
 * file.
 */
namespace SE376;

using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.EventArg;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public class Graph : Form
{
    /// <summary>
    /// Appends one row to the point table and scrolls it into view, so the newest row stays visible
    /// while rows are added one at a time. The row number is taken as given, so the caller keeps it
    /// in step with the chart's point index.
    /// </summary>
    public void AddTabularRow(int no, DateTime t, string valueStr, string unit)
    {
        int idx = dgvTabular.Rows.Add(no.ToString(), t.ToString("yyyy/M/d"),
                                       t.ToString("HH:mm:ss"), valueStr, unit);
        // Rows.Add returns the new row's index; the non-negative check guards the scroll
        // assignment.
        if (idx >= 0) dgvTabular.FirstDisplayedScrollingRowIndex = idx;
    }

    /// <summary>Undo Zoom button -> Pesgo.UndoZoom().</summary>
    private void UndoZoom_Click(object sender, EventArgs e)
    {
        // The Pesgo is created in InitializeComponent, so it is only null before construction
        // finishes or after disposal.
        if (pesgo1 == null) return;
        // UndoZoom restores the axis range that was in force before the user's zooming; Refresh
        // then repaints with that range.
        pesgo1.PeFunction.UndoZoom();
        pesgo1.Refresh();
    }

    /// <summary>Graph Option button -> sends a left-button double-click to the center of
    /// the Pesgo control, which opens its option dialog.</summary>
    private void GraphOption_Click(object sender, EventArgs e)
    {
        if (pesgo1 == null) return;
        int wParam = 1; // MK_LBUTTON
        // Packs the client-area centre into lParam, with x in the low 16 bits and y in the high 16
        // bits. For a 655 x 286 control, x = 327 and y = 143, giving 327 | (143 << 16).
        int lParam = ((pesgo1.Width / 2) & 0xFFFF) | ((pesgo1.Height / 2) << 16);
        // SendMessage is synchronous, so the dialog the control opens on a double-click is handled
        // before this handler returns.
        SendMessage(pesgo1.Handle, WM_LBUTTONDBLCLK, (IntPtr)wParam, (IntPtr)lParam);
    }

    // Windows message for a left-button double-click.
    private const uint WM_LBUTTONDBLCLK = 0x0203;

    /// <summary>
    /// Win32 SendMessage from user32, used only to post the synthetic double-click above.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
    private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Selects between a data-set viewer with the set list (DataLogger) and a live view without it
    /// (RealTime); ApplyModeSettings turns this into control visibility and a title.
    /// </summary>
    public enum GraphMode
    {
        RealTime    = 0,
        DataLogger  = 1
    }

    /// <summary>
    /// Starts as DataLogger, so a form that never gets ConfigureMode keeps the set list visible.
    /// </summary>
    private GraphMode currentMode = GraphMode.DataLogger;
    /// <summary>
    /// Static and never decremented, so it counts every Graph constructed in the process. It
    /// numbers the initial title, which ApplyModeSettings replaces when the form loads.
    /// </summary>
    private static int childFormCount = 0;
    /// <summary>
    /// The three arrays are indexed by channel 0 to 3 and filled in the constructor. Channel stats
    /// code goes through them rather than the individual T1 to T4 fields.
    /// </summary>
    private TextBox[] chMaxBoxes;
    private TextBox[] chMinBoxes;
    private TextBox[] chAvgBoxes;
    /// <summary>
    /// When non-blank, replaces the mode-based window title; set only through ConfigureMode.
    /// </summary>
    private string titleOverride;
    private IContainer components = null;
    private Splitter splitter1;
    public DataGridView dataGridView1;
    public DataGridView dgvTabular;
    private Splitter splitterTabular;
    private Panel panel2;
    private Panel panel1;
    private Pesgo pesgo1;
    private Panel pnlTopStats;
    private Button GraphOption;
    private Button UndoZoom;
    private CheckBox chkSplit;
    private Button btnYAxis;
    private Label LabelStartTime;
    private TextBox txtStartTime;
    private Label labelSamplingRate;
    private TextBox txtSamplingRate;
    private Label labelDataNo;
    private TextBox txtDataNo;
    private Label lblT1Max;
    private TextBox txtT1Max;
    private Label lblT1Min;
    private TextBox txtT1Min;
    private Label lblT1Avg;
    private TextBox txtT1Avg;
    private Label lblT2Max;
    private TextBox txtT2Max;
    private Label lblT2Min;
    private TextBox txtT2Min;
    private Label lblT2Avg;
    private TextBox txtT2Avg;
    private Label lblT3Max;
    private TextBox txtT3Max;
    private Label lblT3Min;
    private TextBox txtT3Min;
    private Label lblT3Avg;
    private TextBox txtT3Avg;
    private Label lblT4Max;
    private TextBox txtT4Max;
    private Label lblT4Min;
    private TextBox txtT4Min;
    private Label lblT4Avg;
    private TextBox txtT4Avg;

    public Graph()
    {
        InitializeComponent();

        // Auto-generate the window title with incrementing number
        childFormCount++;
        // Temporary title; Graph_Load calls ApplyModeSettings, which always assigns Text.
        Text = $"Graph {childFormCount}";

        Main.ApplyAppIcon(this);

        // Group the per-channel boxes for indexed access
        chMaxBoxes = new[] { txtT1Max, txtT2Max, txtT3Max, txtT4Max };
        // These arrays must be built after InitializeComponent, because before that every text-box
        // field is still null.
        chMinBoxes = new[] { txtT1Min, txtT2Min, txtT3Min, txtT4Min };
        chAvgBoxes = new[] { txtT1Avg, txtT2Avg, txtT3Avg, txtT4Avg };

        lblT1Max.Text = "T MAX";
        // Only T1 is used; T2-T4 and the Split checkbox are hidden
        foreach (Control c in new Control[] { lblT2Max, txtT2Max, lblT2Min, txtT2Min, lblT2Avg, txtT2Avg,
                                              lblT3Max, txtT3Max, lblT3Min, txtT3Min, lblT3Avg, txtT3Avg,
                                              lblT4Max, txtT4Max, lblT4Min, txtT4Min, lblT4Avg, txtT4Avg,
                                              chkSplit })
            c.Visible = false;
        // Subscribing here, not in the designer, keeps both chart events wired before Load runs
        // InitializeChart.
        pesgo1.PeCustomizeDlg += pesgo1_PeCustomizeDlg;

        pesgo1.PeDataHotSpot += pesgo1_PeDataHotSpot;
    }

    /// <summary>
    /// Runs after the user closes the chart's own customization dialog. It offers to persist the
    /// whole chart object to the shared template that SetupGraph loads on every later setup.
    /// </summary>
    private void pesgo1_PeCustomizeDlg(object sender, EventArgs e)
    {
        // Only act when the "Save to Template" checkbox was ticked in the Graph Option dialog
        if (Api.PEnget(pesgo1.PeSpecial.HObject, 2981) != 1)
            return;

        // Fixed path in the user's Documents folder—never in the exe folder (Program Files is read-only)
        string graphFolder  = Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
            "SE376", "template");
        // Same path SetupGraph checks and btnYAxis_Click writes, so all three share one template
        // file.
        string templatePath = Path.Combine(graphFolder, "graph.ghf");

        // Ask before persisting
        DialogResult answer = MessageBox.Show(
            $"Do you want to save the changes?\n\n({templatePath})",
            "Save Template",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question,
            MessageBoxDefaultButton.Button2);

        // Button2 is the default, so pressing Enter answers No and nothing is written.
        if (answer == DialogResult.Yes)
        {
            try
            {
                // CreateDirectory creates any missing parent folders and does nothing if the
                // folder already exists.
                Directory.CreateDirectory(graphFolder);
                // Writes the chart settings to .ghf
                pesgo1.PeFunction.SaveObjectToFile(templatePath);
                MessageBox.Show("Template saved successfully:\n" + templatePath,
                    "Saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error saving template:\n{ex.Message}",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    // Mode only changes which controls are visible and the window title.
    // DataLogger is the default.
    public GraphMode Mode => currentMode;

    /// <summary>
    /// Stores the mode and optional title, then applies them at once. Graph_Load applies them
    /// again, so calling this before or after the form is shown gives the same result.
    /// </summary>
    public void ConfigureMode(GraphMode mode, string title = null)
    {
        currentMode   = mode;
        titleOverride = title;
        ApplyModeSettings();
    }

    private void ApplyModeSettings()
    {
        // Only DataLogger shows the set list; RealTime and any other value hide it.
        bool isDataLogger = currentMode == GraphMode.DataLogger;

        // Real-Time mode has no set table, so hide both it and its splitter
        // entirely (not just the grid) to leave the graph full-width.
        if (dataGridView1 != null) dataGridView1.Visible = isDataLogger;
        // With both the left-docked grid and its splitter hidden, panel2's Fill docking takes the
        // whole client width.
        if (splitter1 != null) splitter1.Visible = isDataLogger;

        if (!string.IsNullOrWhiteSpace(titleOverride))
            Text = titleOverride;
        else
            Text = currentMode == GraphMode.RealTime ? "Real-Time Graph" : "DataLogger";
    }

    // Formats one channel's max/min as "value@timestamp", or OL for sentinel values.
    private static string FormatStat(float v, DateTime t)
    {
        // Values at or beyond ±9998 are treated as out of range; 9999 is the chart's null value.
        // For example, 9999 gives "OL", and 23.456 at 14:05:00 gives "23.46@2024/3/7 14:05:00"
        // style text.
        if (v >= 9998f || v <= -9998f) return "OL";
        return $"{v:F2}@{t:yyyy/M/d HH:mm:ss}";
    }

    public void ClearChannelStats()
    {
        // Clears all four channel rows, including the hidden T2 to T4 boxes.
        for (int ch = 0; ch < 4; ch++)
        {
            chMaxBoxes[ch].Text = "";
            chMinBoxes[ch].Text = "";
            chAvgBoxes[ch].Text = "";
        }
    }

    // Real-Time mode: called once when monitoring starts. Start time and Sampling
    // Rate are fixed for the whole recording session.
    public void UpdateRTHeader(DateTime startTime, float samplingRate)
    {
        // Start time uses zero-padded month and day, unlike the table's "yyyy/M/d".
        txtStartTime.Text = startTime.ToString("yyyy/MM/dd HH:mm:ss");
        txtSamplingRate.Text = samplingRate.ToString("F1");
        txtDataNo.Text = "0";
        ClearChannelStats();
    }

    // Real-Time mode: called each time a new sample is plotted, so Data No. reflects
    // how many points are currently on the graph.
    public void UpdateDataNo(int count)
    {
        txtDataNo.Text = count.ToString();
    }

    // Shows one channel's max/min (with timestamps) and average.
    public void UpdateChannelStats(int ch, float max, DateTime maxTime,
                                   float min, DateTime minTime, double avg, bool hasOL)
    {
        // Channels outside 0 to 3 are ignored, because the box arrays hold exactly four entries.
        if (ch < 0 || ch > 3) return;
        chMaxBoxes[ch].Text = FormatStat(max, maxTime);
        chMinBoxes[ch].Text = FormatStat(min, minTime);
        // Any out-of-range sample turns the average into "OL", because the sentinel would dominate
        // the mean.
        chAvgBoxes[ch].Text = hasOL ? "OL" : $"{avg:F3}";
    }

    // Real-Time mode: final per-channel stats from the full plotted buffer, including
    // timestamps of max/min.
    public void UpdateFinalRTStats(int count)
    {
        // Returning on zero also avoids dividing by count below.
        if (count <= 0) return;

        txtDataNo.Text = count.ToString();

        // Caps at four because only four sets of stat boxes exist.
        int cols = Math.Min(pesgo1.PeData.Subsets, 4);

        for (int ch = 0; ch < cols; ch++)
        {
            // Starting max at -99999 and min at 99999 lets the first sample replace both, so every
            // real value inside that range is found.
            float max = -99999f, min = 99999f;
            double sum = 0;
            int maxIdx = 0, minIdx = 0;
            bool hasOL = false;
            // Reads the first count points straight from the chart's Y buffer, so it reflects
            // exactly what was plotted.
            for (int i = 0; i < count; i++)
            {
                float v = pesgo1.PeData.Y[ch, i];
                // Sentinel values still enter the sum and the max, so FormatStat will print OL for
                // the max and the average is replaced by OL.
                if (v >= 9998f) hasOL = true;
                sum += v;
                if (v > max) { max = v; maxIdx = i; }
                if (v < min) { min = v; minIdx = i; }
            }

            // Timestamps come from subset 0's X values, which UpdateChart writes identically for
            // every subset.
            DateTime maxTime = DateTime.FromOADate(pesgo1.PeData.Xii[0, maxIdx]);
            DateTime minTime = DateTime.FromOADate(pesgo1.PeData.Xii[0, minIdx]);

            UpdateChannelStats(ch, max, maxTime, min, minTime, sum / count, hasOL);
        }
    }

    /// <summary>
    /// Toggles between one shared plot and four stacked axes, one per subset.
    /// </summary>
    private void chkSplit_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            if (chkSplit.Checked)
            {
                // One axis per subset, each taking an equal quarter of the chart
                for (int i = 0; i < 4; i++)
                {
                    // MultiAxesSubsets[i] = 1 gives each of the first four subsets its own axis,
                    // and 0.25 splits the plot height evenly. These four values add up to 1.
                    pesgo1.PeGrid.MultiAxesSubsets[i] = 1;
                    pesgo1.PeGrid.MultiAxesProportions[i] = 0.25f;
                }
                pesgo1.PeGrid.Option.MultiAxesSeparators = MultiAxesSeparators.Thin;
            }
            else
            {
                for (int i = 0; i < 4; i++)
                    pesgo1.PeGrid.MultiAxesSubsets[i] = 0;  // 0 = shared axes, single whole pane
                // Back to a single pane, so the first proportion alone must cover the full height.
                pesgo1.PeGrid.MultiAxesProportions[0] = 1f;
            }
            // ReinitializeResetImage makes the axis-layout change take effect before Refresh
            // repaints.
            pesgo1.PeFunction.ReinitializeResetImage();
            pesgo1.Refresh();
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Opens a small modal dialog to edit the Y range and the first subset's label. It applies the
    /// values to the chart and can optionally write the template.
    /// </summary>
    private void btnYAxis_Click(object sender, EventArgs e)
    {
        // Current scale mode is always manual (set in SetupGraph), so the live
        // values come from ManualMinY/ManualMaxY.
        double curMin = pesgo1.PeGrid.Configure.ManualMinY;
        double curMax = pesgo1.PeGrid.Configure.ManualMaxY;
        // The dialog edits only subset 0's label, matching the single visible T channel.
        string curName = pesgo1.PeString.SubsetLabels[0];

        using (Form dlg = new Form())
        {
            dlg.Text = "Y Axis Maximum And Minimum Scale Setup";
            dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
            dlg.MaximizeBox = false;
            dlg.MinimizeBox = false;
            dlg.StartPosition = FormStartPosition.CenterParent;
            // Fixed pixel layout; all child positions below are absolute within this 224 x 200
            // client area.
            dlg.ClientSize = new Size(224, 200);

            GroupBox grpMain = new GroupBox
            {
                Text = "T",
                Left = 10,
                Top = 8,
                Width = 194,
                Height = 104
            };
            Label lblMin = new Label { Text = "MIN", Left = 8, Top = 26, Width = 30 };
            TextBox txtMin = new TextBox { Left = 40, Top = 22, Width = 50, Text = curMin.ToString("G") };
            Label lblMax = new Label { Text = "MAX", Left = 98, Top = 26, Width = 32 };
            TextBox txtMax = new TextBox { Left = 132, Top = 22, Width = 50, Text = curMax.ToString("G") };
            Label lblName = new Label { Text = "CH Title", Left = 8, Top = 64, Width = 48 };
            TextBox txtName = new TextBox { Left = 60, Top = 60, Width = 122, Text = curName };

            grpMain.Controls.AddRange(new Control[] { lblMin, txtMin, lblMax, txtMax, lblName, txtName });
            dlg.Controls.Add(grpMain);

            CheckBox chkSave = new CheckBox { Text = "Save this setting", Left = 12, Top = 166, Width = 130 };
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 34, Top = 128, Width = 85 };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 127, Top = 128, Width = 85 };
            dlg.Controls.Add(chkSave);
            dlg.Controls.Add(btnOK);
            dlg.Controls.Add(btnCancel);
            dlg.AcceptButton = btnOK;
            dlg.CancelButton = btnCancel;

            // Cancel, Escape or closing the window leaves the chart untouched; the using block
            // disposes the dialog either way.
            if (dlg.ShowDialog(this) != DialogResult.OK) return;

            // Reject non-numeric MIN/MAX before touching Pesgo
            if (!double.TryParse(txtMin.Text, out double newMin)) { MessageBox.Show(txtMin.Text + " is invalid."); return; }
            // Parsing uses the current culture; the first invalid field stops the update, and
            // neither value is applied.
            if (!double.TryParse(txtMax.Text, out double newMax)) { MessageBox.Show(txtMax.Text + " is invalid."); return; }

            string newName = txtName.Text;

            pesgo1.PeString.SubsetLabels[0] = newName;
            // Setting MinMax here keeps the new range in force even if a template had switched
            // scaling to automatic.
            pesgo1.PeGrid.Configure.ManualScaleControlY = ManualScaleControl.MinMax;
            pesgo1.PeGrid.Configure.ManualMinY = newMin;
            pesgo1.PeGrid.Configure.ManualMaxY = newMax;

            // ReinitializeResetImage is needed for the new scale and label to appear.
            pesgo1.PeFunction.ReinitializeResetImage();
            pesgo1.Refresh();

            // Saves after applying, so the template captures the chart with the new range and
            // label.
            if (chkSave.Checked)
            {
                try
                {
                    string graphFolder = Path.Combine(
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                        "SE376", "template");
                    Directory.CreateDirectory(graphFolder);
                    // Same file the customization-dialog handler writes and SetupGraph reads.
                    pesgo1.PeFunction.SaveObjectToFile(Path.Combine(graphFolder, "graph.ghf"));
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error saving template: " + ex.Message,
                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }

    /// <summary>
    /// Order matters: both grids get their columns before the chart is set up, and
    /// ApplyModeSettings runs last so mode visibility and title win over designer defaults.
    /// </summary>
    private void Graph_Load(object sender, EventArgs e)
    {
        InitializeDataGridView();
        InitializeTabular();
        InitializeChart();
        ApplyModeSettings();
    }

    // ===== Tabular = one row per plotted point (No, Date, Time, Value, Unit),
    // linked both ways with the graph. =====
    private void InitializeTabular()
    {
        // The table only mirrors chart points, so users cannot add, delete or edit rows.
        dgvTabular.AllowUserToAddRows = false;
        dgvTabular.AllowUserToDeleteRows = false;
        dgvTabular.ReadOnly = true;
        dgvTabular.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvTabular.MultiSelect = false;
        dgvTabular.RowHeadersVisible = false;
        dgvTabular.BackgroundColor = SystemColors.Window;
        dgvTabular.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        dgvTabular.Columns.Clear();
        dgvTabular.Columns.Add("No", "NO");
        dgvTabular.Columns.Add("Date", "DATE");
        dgvTabular.Columns.Add("Time", "TIME");
        // The Value column header is "T", matching subset 0's label.
        dgvTabular.Columns.Add("Value", "T");
        dgvTabular.Columns.Add("Unit", "UNIT");
        dgvTabular.Columns[0].Width = 55;
        dgvTabular.Columns[1].Width = 105;
        dgvTabular.Columns[2].Width = 105;
        dgvTabular.Columns[3].Width = 90;
        dgvTabular.Columns[4].Width = 55;

        // Row clicks drive ShowVAnno; the reverse link, from graph to table, is
        // pesgo1_PeDataHotSpot.
        dgvTabular.CellClick += DgvTabular_CellClick;
    }

    private void DgvTabular_CellClick(object sender, DataGridViewCellEventArgs e)
    {
        // Header clicks arrive with RowIndex -1, which ShowVAnno rejects.
        ShowVAnno(e.RowIndex);
    }

    // Shows a blue vertical annotation line at the graph point matching a tabular row.
    private void ShowVAnno(int pointIndex)
    {
        // Row index doubles as point index, so it must fall inside the chart's Points.
        if (pointIndex < 0 || pointIndex >= pesgo1.PeData.Points) return;
        try
        {
            double xVal = pesgo1.PeData.Xii[0, pointIndex];
            // SetupGraph zeroes every X slot, so 0 marks a point that was never filled.
            if (xVal == 0) return;   // empty/unfilled point—nothing there to anchor

            pesgo1.PeAnnotation.Line.XAxisShow = true;
            pesgo1.PeAnnotation.Line.XAxis[0] = xVal;
            // SetupGraph resets this color to Transparent on each setup, hiding the marker until
            // the next click.
            pesgo1.PeAnnotation.Line.XAxisColor[0] = Color.Blue;

            pesgo1.PeFunction.ReinitializeResetImage();
            pesgo1.Refresh();
        }
        catch (Exception) { }
    }

    // When the user clicks the graph points, update the tabular view along with the graph
    private void pesgo1_PeDataHotSpot(object sender, DataHotSpotEventArgs e)
    {
        try
        {
            int pointIndex = e.PointIndex;
            // Bounded by the table's row count, not the chart's points, so clicks on points
            // without a row are ignored.
            if (pointIndex < 0 || pointIndex >= dgvTabular.Rows.Count) return;

            dgvTabular.ClearSelection();
            dgvTabular.Rows[pointIndex].Selected = true;

            // Scroll so this row sits in the middle of the visible area
            int visibleRows = Math.Max(1, dgvTabular.DisplayedRowCount(false));
            // Centres the row: with 10 visible rows and point 25, the first displayed row becomes
            // 20. Near the top the value clamps to 0.
            int first = pointIndex - visibleRows / 2;
            if (first < 0) first = 0;
            dgvTabular.FirstDisplayedScrollingRowIndex = first;

            ShowVAnno(pointIndex);
        }
        catch (Exception) { }
    }

    public void ClearTabular()
    {
        dgvTabular.Rows.Clear();
    }


    /// <summary>
    /// Sets up the left-hand list of recorded data sets; selecting a set asks the MDI parent to
    /// decode it into this graph.
    /// </summary>
    private void InitializeDataGridView()
    {
        dataGridView1.AllowUserToAddRows = false;
        dataGridView1.AllowUserToDeleteRows = false;
        dataGridView1.ReadOnly = true;
        dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dataGridView1.MultiSelect = false;
        dataGridView1.RowHeadersVisible = false;

        dataGridView1.CellClick += DataGridView1_CellClick;
        // Both CellClick and SelectionChanged route to DisplayChartForRow, so mouse clicks and
        // keyboard navigation both load a set.
        dataGridView1.SelectionChanged += DataGridView1_SelectionChanged;
        // Set columns to not auto-resize so user can scroll
        dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        
        // Clear default columns and add the data set columns
        dataGridView1.Columns.Clear();
        dataGridView1.Columns.Add("Set", "Set");
        dataGridView1.Columns.Add("Date", "DATE");
        dataGridView1.Columns.Add("Time", "TIME");
        dataGridView1.Columns.Add("Rate", "Rate");
        dataGridView1.Columns.Add("Nums", "Nums");
        dataGridView1.Columns.Add("Unit", "Unit");
        dataGridView1.Columns[0].Width = 35;   // Set
        dataGridView1.Columns[1].Width = 75;   // Date
        dataGridView1.Columns[2].Width = 65;   // Time
        dataGridView1.Columns[3].Width = 55;   // Rate
        dataGridView1.Columns[4].Width = 55;   // Nums
        dataGridView1.Columns[5].Width = 40;   // Unit
        
        // Set initial width to show all columns (sum of all Width values ~= 325)
        const int minWidth = 345;
        if (dataGridView1.Width < minWidth)
        {
            // Only widens the grid and never shrinks a wider one.
            dataGridView1.Width = minWidth;
        }
    }

    private void InitializeChart()
    {
        // Initial empty chart: one subset, 100 null points, X scaled automatically because x1 is
        // 0, Y fixed at -20 to 100, label "T".
        SetupGraph(pesgo1, 1, 100, 0, 0, -20f, 100f, "T", "", "");
    }

    /// <summary>
    /// Static so any Pesgo can be prepared the same way. It resets the chart to nSubsets x nPoints
    /// of null data, then applies base settings, then the template or fallback look, then settings
    /// forced after the template. Everything after the template branch overrides the template. The
    /// fileName argument is not read.
    /// </summary>
    public static void SetupGraph(Pesgo pesgo1, int nSubsets, int nPoints,
                                  double x1, double x2, float y1, float y2,
                                  string sublabel1, string sublabel2, string fileName)
    {
        try
        {
            // Check for saved template in the user's Documents folder
            string templatePath = Path.Combine(
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    "SE376", "template"),
                "graph.ghf");

            // The template is checked on every call, so a file saved from either dialog takes
            // effect on the next setup.
            bool hasTemplate = File.Exists(templatePath);

            pesgo1.PeConfigure.PrepareImages = true;
            // 9999 is the null marker; it matches the Y fill below and the 9998 OL threshold used
            // throughout this class.
            pesgo1.PeData.NullDataValue = 9999;
            pesgo1.PeData.SubsetByPoint = false;
            pesgo1.PeUserInterface.Allow.Help = false;
            pesgo1.PeUserInterface.Allow.Popup = false;
            pesgo1.PePlot.Option.AllowDataLabels = AllowDataLabels.None;

            // LoadObjectFromFile restores the whole saved chart object, so later statements in
            // this method are what keep data shape, scale and colors under code control.
            if (hasTemplate)
            {
                // Load settings from template (predefined project to set fonts)
                pesgo1.PeFunction.LoadObjectFromFile(templatePath);
            }
            else
            {
                // No template—apply hardcoded fallback settings
                pesgo1.PeAnnotation.Line.XAxisShow = true;
                pesgo1.PeUserInterface.HotSpot.XAxisLineAnnotation = AnnotationHotSpot.Medium;
                pesgo1.PeFont.LineAnnotationTextSize = 8 * 10;
                pesgo1.PeFont.LineAnnotationTextSize = 10 * 10;

                pesgo1.PeAnnotation.Graph.Show = true;
                pesgo1.PeFont.GraphAnnotationTextSize = 10 * 10;

                pesgo1.PeGrid.Style = GridStyle.Dot;
                pesgo1.PeString.MainTitle = "";
                pesgo1.PeString.SubTitle = " ";
                pesgo1.PeString.XAxisLabel = "Time";
                pesgo1.PeUserInterface.Allow.Zooming = AllowZooming.HorzAndVert;
                pesgo1.PeUserInterface.Scrollbar.ScrollingHorzZoom = false;
                pesgo1.PeUserInterface.Scrollbar.ScrollingVertZoom = false;
                pesgo1.PeColor.SubsetColors[0] = Color.Black;  // T1
                if (nSubsets > 1) pesgo1.PeColor.SubsetColors[1] = Color.Red;  // T2
                pesgo1.PeLegend.SubsetLineTypes[0] = LineType.ThinSolid;
                if (nSubsets > 1) pesgo1.PeLegend.SubsetLineTypes[1] = LineType.ThickDashDotDot;

                pesgo1.PeAnnotation.Line.XAxisColor[0] = Color.FromArgb(255, 0xff, 0x00, 0x00);
            }

            // Annotation lines are per-session UI state, never part of a saved
            // template—reset them so a position saved in the template does not
            // come back as a stray line.
            pesgo1.PeAnnotation.Line.XAxis[0] = 0;
            pesgo1.PeAnnotation.Line.XAxisColor[0] = Color.Transparent;

            pesgo1.PeUserInterface.Scrollbar.ScrollingHorzZoom = false;
            pesgo1.PeUserInterface.Scrollbar.ScrollingVertZoom = false;

            // Vertical scale is always manual, set unconditionally so a saved
            // template's auto-scale settings can never override the given range.
            pesgo1.PeGrid.Configure.ManualScaleControlY = ManualScaleControl.MinMax;
            pesgo1.PeGrid.Configure.ManualMinY = y1;
            pesgo1.PeGrid.Configure.ManualMaxY = y2;

            // A zero x1 is the signal for automatic X scaling; any other value fixes the range to
            // x1 to x2.
            if (x1 != 0)
            {
                pesgo1.PeGrid.Configure.ManualScaleControlX = ManualScaleControl.MinMax;
                pesgo1.PeGrid.Configure.ManualMinX = x1;
                pesgo1.PeGrid.Configure.ManualMaxX = x2;
            }

            pesgo1.PeData.Subsets = nSubsets;
            // Subsets and Points size the data arrays before they are written below.
            pesgo1.PeData.Points = nPoints;

            for (int i = 0; i < nSubsets; i++)
            {
                for (int j = 0; j < nPoints; j++)
                {
                    pesgo1.PeData.Xii[i, j] = 0;
                    // Every point starts null, and NullDataGaps later makes these slots appear as
                    // gaps rather than lines to 9999.
                    pesgo1.PeData.Y[i, j] = 9999; //PEnull
                }
            }

            // X values are read as OLE Automation dates (days since 1899-12-30) because
            // DateTimeMode and UsingXDataii are set.
            pesgo1.PeData.DateTimeMode = true;
            pesgo1.PeData.UsingXDataii = true;
            pesgo1.PeData.DateTimeMilliSeconds = false;
            pesgo1.PeData.DateTimeShowSeconds = true;

            pesgo1.PeUserInterface.HotSpot.GraphAnnotation = AnnotationHotSpot.Small;

            pesgo1.PeData.Precision = DataPrecision.TwoDecimals;

            // Default labels if not set by template
            if (!string.IsNullOrEmpty(sublabel1))
                pesgo1.PeString.SubsetLabels[0] = sublabel1;
            // The second label needs a second subset; labels T3 and T4 are fixed strings.
            if (!string.IsNullOrEmpty(sublabel2) && nSubsets > 1)
                pesgo1.PeString.SubsetLabels[1] = sublabel2;
            if (nSubsets > 2)
                pesgo1.PeString.SubsetLabels[2] = "T3";
            if (nSubsets > 3)
                pesgo1.PeString.SubsetLabels[3] = "T4";

            // With one subset, only subset 0 goes in the legend.
            if (nSubsets == 1)
                pesgo1.PeLegend.SubsetsToLegend[0] = 0;  // legend to subset 0 (T1)
            else
                pesgo1.PeLegend.SubsetsToLegend[-1] = 0;

            for (int i = 0; i < nSubsets && i < 4; i++)
            {
                pesgo1.PeLegend.SubsetPointTypes[i] = PointType.DotSolid;
            }

            pesgo1.PeUserInterface.HotSpot.Data = true;
            pesgo1.PeUserInterface.HotSpot.Subset = true;
            pesgo1.PeUserInterface.HotSpot.Size = Gigasoft.ProEssentials.Enums.HotSpotSize.Large;

            // Override template NullDataGaps
            pesgo1.PePlot.Option.NullDataGaps = true;
            pesgo1.PeColor.BitmapGradientMode = true;
            pesgo1.PeColor.QuickStyle = QuickStyle.LightNoBorder;
            pesgo1.PeData.AutoScaleData = false;

            Color[] colors = new Color[] { Color.Blue, Color.Red, Color.Green, Color.DarkOrange };
            // Applied after the template branch, so the first four subsets always end up blue,
            // red, green and dark orange with thin solid lines, whatever the template or fallback
            // set.
            for (int i = 0; i < nSubsets && i < 4; i++)
            {
                pesgo1.PeColor.SubsetColors[i] = colors[i];
                pesgo1.PeLegend.SubsetLineTypes[i] = LineType.ThinSolid;
            }

            pesgo1.PeFunction.ReinitializeResetImage();
            pesgo1.Refresh();
        }
        catch (Exception)
        {
            throw;
        }
    }

    public Pesgo GetPesgoControl()
    {
        return pesgo1;
    }

    /// <summary>
    /// The two values fill the first two of six columns (Set and Date); the others stay empty.
    /// </summary>
    public void AddDataRow(string time, string value)
    {
        dataGridView1.Rows.Add(time, value);
    }

    public void ClearData()
    {
        dataGridView1.Rows.Clear();
    }

    public DataGridView GetDataGridView()
    {
        return dataGridView1;
    }

    /// <summary>
    /// Sets the set-list width, with a floor of 300 pixels, and moves its splitter to the new edge.
    /// All exceptions are swallowed.
    /// </summary>
    public void SetDataGridViewWidth(int width)
    {
        try
        {
            if (dataGridView1 != null)
            {
                // Hidden (Real-Time mode) -> no data grid and no splitter to reposition.
                if (!dataGridView1.Visible) return;

                // Minimum width of the grid
                const int minWidth = 300;
                if (width < minWidth)
                {
                    width = minWidth;
                }

                // Update the width of the grid control
                dataGridView1.Width = width;

                if (splitter1 != null && splitter1.Visible)
                    splitter1.Location = new Point(width, 0);
            }
        }
        catch (Exception) { }
    }

    private void DataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex >= 0)
        {
            DisplayChartForRow(e.RowIndex);
        }
    }

    private void DataGridView1_SelectionChanged(object sender, EventArgs e)
    {
        if (dataGridView1.SelectedRows.Count > 0)
        {
            int rowIndex = dataGridView1.SelectedRows[0].Index;
            DisplayChartForRow(rowIndex);
        }
    }

    /// <summary>
    /// Validates the row, then hands the row index and this form to the MDI parent's
    /// DecodeDataSetsForGraph. Nothing happens when the form has no Main parent.
    /// </summary>
    private void DisplayChartForRow(int rowIndex)
    {
        try
        {
            if (rowIndex < 0 || rowIndex >= dataGridView1.Rows.Count) return;
            
            DataGridViewRow brow = dataGridView1.Rows[rowIndex];
            // Decoding of the selected data set is done by the MDI parent.
            if (this.MdiParent is not Main main) return;
            main.DecodeDataSetsForGraph(rowIndex, this);
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Error displaying chart: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Replaces the chart contents with one data set. yData is required; yData2 to yData4 are added
    /// only when non-empty, so the subset count is 1 to 4. It then refreshes the statistics and the
    /// table from the same data. Any exception is shown in a message box rather than thrown.
    /// </summary>
    public void UpdateChart(int setNo, List<double> xData, List<float> yData,
                            DateTime startTime, int samplingInterval, int recordCount,
                            string unit = "C",
                            List<float> yData2 = null, List<float> yData3 = null, List<float> yData4 = null)
    {
        try
        {
            // Empty X or first-channel data leaves the current chart, stats and table unchanged.
            if (xData.Count == 0 || yData.Count == 0) return;

            // Assemble the channel list. yData = T, yData2 = T2, yData3 = T3, yData4 = T4
            var channels = new List<List<float>> { yData };
            if (yData2 != null && yData2.Count > 0) channels.Add(yData2);
            if (yData3 != null && yData3.Count > 0) channels.Add(yData3);
            if (yData4 != null && yData4.Count > 0) channels.Add(yData4);

            int nSubsets = channels.Count;

            // Calculate interval to display complete dataset
            double xStart = startTime.ToOADate();
            double interval = samplingInterval / 86400.0;
            // OLE dates count days, so seconds are divided by 86400. With 60 s and 100 records,
            // interval is about 0.000694 days and xEnd is xStart + 102 intervals, about 1 h 42 min
            // later.
            double xEnd = xStart + (recordCount + 2) * interval;

            // SetupGraph resizes the chart to recordCount points of null data before the real
            // values are written.
            SetupGraph(pesgo1, nSubsets, recordCount,
                      xStart, xEnd, -20f, 100f, "T", "", "");

            pesgo1.PeString.MainTitle = "";
            pesgo1.PeString.SubTitle = "";
            pesgo1.PeString.XAxisLabel = "Time";
            pesgo1.PeString.YAxisLabel = "";

            double[] xArray = xData.ToArray();
            int nPoints = yData.Count;

            // Feed every subset; missing samples of shorter channels get the null value.
            for (int subset = 0; subset < nSubsets; subset++)
            {
                List<float> src = channels[subset];
                // Every subset reuses the same X array; a channel shorter than yData gets 9999
                // (null) for its missing tail.
                for (int i = 0; i < nPoints && i < xArray.Length; i++)
                {
                    pesgo1.PeData.Xii[subset, i] = xArray[i];
                    pesgo1.PeData.Y[subset, i] = i < src.Count ? src[i] : 9999;
                }
            }

            // Y range comes from the first channel's observed values
            float maxV = -99999, minV = 99999;
            foreach (var v in yData)
            {
                if (v >= 9998f) continue;   // don't let OL sentinel (9999) stretch the range
                if (v > maxV) maxV = v;
                if (v < minV) minV = v;
            }

            // maxV >= minV only when at least one non-OL value was seen. Example: values 20 to 30
            // give a range of 18 to 33. With negatives, min -10 gives -11, because the 10% margin
            // uses the absolute value.
            if (maxV >= minV)
            {
                pesgo1.PeGrid.Configure.ManualMaxY = maxV + (Math.Abs(maxV) * 0.1);
                pesgo1.PeGrid.Configure.ManualMinY = minV - (Math.Abs(minV) * 0.1);
            }
            else
            {
                // Used when every first-channel value is OL.
                pesgo1.PeGrid.Configure.ManualMaxY = 1370f;
                pesgo1.PeGrid.Configure.ManualMinY = -200f;
            }

            // With two or more samples, X is pinned to the first and last sample times, replacing
            // the xEnd range set above.
            if (xArray.Length > 1)
            {
                pesgo1.PeGrid.Configure.ManualScaleControlX = ManualScaleControl.MinMax;
                pesgo1.PeGrid.Configure.ManualMinX = xArray[0];
                pesgo1.PeGrid.Configure.ManualMaxX = xArray[xArray.Length - 1];
            }

            // UndoZoom clears any zoom left from the previous set, so the new ranges are what the
            // user sees.
            pesgo1.PeFunction.UndoZoom();
            pesgo1.PeFunction.ReinitializeResetImage();
            pesgo1.Refresh();

            SetupStatistic(xData, channels, samplingInterval);
            // The table lists only the first channel, matching its single Value column.
            FillTabular(xData, yData, unit);
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                $"Error updating chart: {ex.Message}",
                "Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Rebuild the tabular grid from the points currently loaded in the chart.
    /// </summary>
    public void FillTabularFromChartData(string unit = "")
    {
        // Reads subset 0 for every chart point, including unfilled ones. Those show X 0, so they
        // appear as "OL" rows dated 1899/12/30.
        try
        {
            dgvTabular.SuspendLayout();
            dgvTabular.Rows.Clear();
            int nPoints = pesgo1.PeData.Points;
            for (int i = 0; i < nPoints; i++)
            {
                DateTime t = DateTime.FromOADate(pesgo1.PeData.Xii[0, i]);
                float v = pesgo1.PeData.Y[0, i];
                string vStr = (v >= 9998f) ? "OL" : v.ToString("F2");
                dgvTabular.Rows.Add((i + 1).ToString(), t.ToString("yyyy/M/d"),
                                     t.ToString("HH:mm:ss"), vStr, unit);
            }
            if (dgvTabular.Rows.Count > 0)
                dgvTabular.FirstDisplayedScrollingRowIndex = 0;
        }
        catch (Exception) { }
        finally
        {
            // In finally so layout resumes even when row building fails.
            dgvTabular.ResumeLayout();
        }
    }

    private void FillTabular(List<double> xData, List<float> yData, string unit)
    {
        try
        {
            dgvTabular.SuspendLayout();
            dgvTabular.Rows.Clear();
            // Uses the shorter list so X and Y indexes stay paired; row i therefore matches chart
            // point i.
            int n = Math.Min(xData.Count, yData.Count);
            for (int i = 0; i < n; i++)
            {
                DateTime t = DateTime.FromOADate(xData[i]);
                string valueStr = (yData[i] >= 9998f) ? "OL" : yData[i].ToString("F2");
                dgvTabular.Rows.Add((i + 1).ToString(), t.ToString("yyyy/M/d"),
                                     t.ToString("HH:mm:ss"), valueStr, unit);
            }
            if (dgvTabular.Rows.Count > 0)
                dgvTabular.FirstDisplayedScrollingRowIndex = 0;
        }
        catch (Exception) { }
        finally
        {
            dgvTabular.ResumeLayout();
        }
    }

    /// <summary>
    /// Fills the header boxes and the per-channel max/min/avg for up to four channels, using the
    /// same sentinel rules as UpdateFinalRTStats.
    /// </summary>
    private void SetupStatistic(List<double> xData, List<List<float>> channels, float samplingRate)
    {
        if (xData == null || xData.Count == 0 || channels == null || channels.Count == 0)
            return;

        txtStartTime.Text = DateTime.FromOADate(xData[0]).ToString("yyyy/MM/dd HH:mm:ss");
        // Format "G" prints the value without forced decimals, unlike UpdateRTHeader's "F1".
        txtSamplingRate.Text = samplingRate.ToString("G");
        txtDataNo.Text = xData.Count.ToString();
        ClearChannelStats();

        for (int ch = 0; ch < channels.Count && ch < 4; ch++)
        {
            var y = channels[ch];
            // A missing or empty channel leaves its boxes blank from ClearChannelStats.
            if (y == null || y.Count == 0) continue;

            float max = -99999, min = 99999;
            double sum = 0;
            int maxIdx = 0, minIdx = 0;
            bool hasOL = false;
            for (int i = 0; i < y.Count; i++)
            {
                var v = y[i];
                if (v >= 9998f) hasOL = true;
                sum += v;
                if (v > max) { max = v; maxIdx = i; }
                if (v < min) { min = v; minIdx = i; }
            }

            // xData is per-sample (same index as y), so max/min timestamps come
            // straight from the time series.
            DateTime maxTime = maxIdx < xData.Count ? DateTime.FromOADate(xData[maxIdx]) : DateTime.Now;
            DateTime minTime = minIdx < xData.Count ? DateTime.FromOADate(xData[minIdx]) : DateTime.Now;

            UpdateChannelStats(ch, max, maxTime, min, minTime, sum / y.Count, hasOL);
        }
    }



    /// <summary>
    /// Standard designer dispose; child controls are disposed by base.Dispose through the Controls
    /// collection.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. In both the form and panel2, WinForms docks the controls added last first.
    /// So the left set list and its splitter take their space before panel2 fills the rest. Inside
    /// panel2 the top stats bar goes first, then the stats panel, the point table and its splitter
    /// at the bottom, and the chart fills what remains.
    /// </summary>
    private void InitializeComponent()
    {
        dataGridView1 = new DataGridView();
        splitter1 = new Splitter();
        panel2 = new Panel();
        pesgo1 = new Pesgo();
        panel1 = new Panel();
        lblT1Max = new Label();
        txtT1Max = new TextBox();
        lblT1Min = new Label();
        txtT1Min = new TextBox();
        lblT1Avg = new Label();
        txtT1Avg = new TextBox();
        lblT2Max = new Label();
        txtT2Max = new TextBox();
        lblT2Min = new Label();
        txtT2Min = new TextBox();
        lblT2Avg = new Label();
        txtT2Avg = new TextBox();
        lblT3Max = new Label();
        txtT3Max = new TextBox();
        lblT3Min = new Label();
        txtT3Min = new TextBox();
        lblT3Avg = new Label();
        txtT3Avg = new TextBox();
        lblT4Max = new Label();
        txtT4Max = new TextBox();
        lblT4Min = new Label();
        txtT4Min = new TextBox();
        lblT4Avg = new Label();
        txtT4Avg = new TextBox();
        pnlTopStats = new Panel();
        btnYAxis = new Button();
        chkSplit = new CheckBox();
        txtDataNo = new TextBox();
        labelDataNo = new Label();
        txtSamplingRate = new TextBox();
        labelSamplingRate = new Label();
        txtStartTime = new TextBox();
        LabelStartTime = new Label();
        GraphOption = new Button();
        UndoZoom = new Button();
        dgvTabular = new DataGridView();
        splitterTabular = new Splitter();
        ((System.ComponentModel.ISupportInitialize)dgvTabular).BeginInit();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
        panel2.SuspendLayout();
        panel1.SuspendLayout();
        pnlTopStats.SuspendLayout();
        SuspendLayout();
        // 
        // dataGridView1
        // 
        dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dataGridView1.Dock = DockStyle.Left;
        dataGridView1.Location = new Point(0, 0);
        dataGridView1.Name = "dataGridView1";
        dataGridView1.RowTemplate.Height = 24;
        dataGridView1.Size = new Size(319, 476);
        dataGridView1.TabIndex = 0;
        // 
        // splitter1
        // 
        splitter1.Location = new Point(319, 0);
        splitter1.Name = "splitter1";
        splitter1.Size = new Size(3, 476);
        splitter1.TabIndex = 1;
        splitter1.TabStop = false;
        // 
        // panel2
        // 
        panel2.Controls.Add(pesgo1);
        panel2.Controls.Add(splitterTabular);
        panel2.Controls.Add(dgvTabular);
        panel2.Controls.Add(panel1);
        panel2.Controls.Add(pnlTopStats);
        panel2.Dock = DockStyle.Fill;
        panel2.Location = new Point(322, 0);
        panel2.Name = "panel2";
        panel2.Size = new Size(655, 476);
        panel2.TabIndex = 5;
        // 
        // pesgo1
        // 

        pesgo1.Dock = DockStyle.Fill;
        this.pesgo1.Location = new System.Drawing.Point(0, 62);
        this.pesgo1.Name = "pesgo1";
        this.pesgo1.Size = new System.Drawing.Size(655, 286);
        this.pesgo1.TabIndex = 5;
        this.pesgo1.Text = "pesgo1";
        // 
        // dgvTabular
        // 
        dgvTabular.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgvTabular.Dock = DockStyle.Bottom;
        dgvTabular.Location = new Point(0, 195);
        dgvTabular.Name = "dgvTabular";
        dgvTabular.RowTemplate.Height = 24;
        dgvTabular.Size = new Size(655, 150);
        dgvTabular.TabIndex = 7;
        // 
        // splitterTabular
        // 
        splitterTabular.Dock = DockStyle.Bottom;
        splitterTabular.Location = new Point(0, 192);
        splitterTabular.Name = "splitterTabular";
        splitterTabular.Size = new Size(655, 3);
        splitterTabular.TabIndex = 8;
        splitterTabular.TabStop = false;
        // 
        // panel1
        // 
        panel1.Controls.Add(lblT1Max);
        panel1.Controls.Add(txtT1Max);
        panel1.Controls.Add(lblT1Min);
        panel1.Controls.Add(txtT1Min);
        panel1.Controls.Add(lblT1Avg);
        panel1.Controls.Add(txtT1Avg);
        panel1.Controls.Add(lblT2Max);
        panel1.Controls.Add(txtT2Max);
        panel1.Controls.Add(lblT2Min);
        panel1.Controls.Add(txtT2Min);
        panel1.Controls.Add(lblT2Avg);
        panel1.Controls.Add(txtT2Avg);
        panel1.Controls.Add(lblT3Max);
        panel1.Controls.Add(txtT3Max);
        panel1.Controls.Add(lblT3Min);
        panel1.Controls.Add(txtT3Min);
        panel1.Controls.Add(lblT3Avg);
        panel1.Controls.Add(txtT3Avg);
        panel1.Controls.Add(lblT4Max);
        panel1.Controls.Add(txtT4Max);
        panel1.Controls.Add(lblT4Min);
        panel1.Controls.Add(txtT4Min);
        panel1.Controls.Add(lblT4Avg);
        panel1.Controls.Add(txtT4Avg);
        panel1.Dock = DockStyle.Bottom;
        panel1.Location = new Point(0, 348);
        panel1.Name = "panel1";
        panel1.Size = new Size(655, 128);
        panel1.TabIndex = 6;
        // 
        // lblT1Max
        // 
        lblT1Max.AutoSize = true;
        lblT1Max.Location = new Point(8, 12);
        lblT1Max.Name = "lblT1Max";
        lblT1Max.Size = new Size(47, 12);
        lblT1Max.TabIndex = 0;
        lblT1Max.Text = "T1 MAX";
        // 
        // txtT1Max
        // 
        txtT1Max.Location = new Point(60, 8);
        txtT1Max.Name = "txtT1Max";
        txtT1Max.ReadOnly = true;
        txtT1Max.Size = new Size(180, 22);
        txtT1Max.TabIndex = 1;
        // 
        // lblT1Min
        // 
        lblT1Min.AutoSize = true;
        lblT1Min.Location = new Point(248, 12);
        lblT1Min.Name = "lblT1Min";
        lblT1Min.Size = new Size(27, 12);
        lblT1Min.TabIndex = 2;
        lblT1Min.Text = "MIN";
        // 
        // txtT1Min
        // 
        txtT1Min.Location = new Point(280, 8);
        txtT1Min.Name = "txtT1Min";
        txtT1Min.ReadOnly = true;
        txtT1Min.Size = new Size(180, 22);
        txtT1Min.TabIndex = 3;
        // 
        // lblT1Avg
        // 
        lblT1Avg.AutoSize = true;
        lblT1Avg.Location = new Point(468, 12);
        lblT1Avg.Name = "lblT1Avg";
        lblT1Avg.Size = new Size(28, 12);
        lblT1Avg.TabIndex = 4;
        lblT1Avg.Text = "AVG";
        // 
        // txtT1Avg
        // 
        txtT1Avg.Location = new Point(500, 8);
        txtT1Avg.Name = "txtT1Avg";
        txtT1Avg.ReadOnly = true;
        txtT1Avg.Size = new Size(70, 22);
        txtT1Avg.TabIndex = 5;
        // 
        // lblT2Max
        // 
        lblT2Max.AutoSize = true;
        lblT2Max.Location = new Point(8, 42);
        lblT2Max.Name = "lblT2Max";
        lblT2Max.Size = new Size(47, 12);
        lblT2Max.TabIndex = 6;
        lblT2Max.Text = "T2 MAX";
        // 
        // txtT2Max
        // 
        txtT2Max.Location = new Point(60, 38);
        txtT2Max.Name = "txtT2Max";
        txtT2Max.ReadOnly = true;
        txtT2Max.Size = new Size(180, 22);
        txtT2Max.TabIndex = 7;
        // 
        // lblT2Min
        // 
        lblT2Min.AutoSize = true;
        lblT2Min.Location = new Point(248, 42);
        lblT2Min.Name = "lblT2Min";
        lblT2Min.Size = new Size(27, 12);
        lblT2Min.TabIndex = 8;
        lblT2Min.Text = "MIN";
        // 
        // txtT2Min
        // 
        txtT2Min.Location = new Point(280, 38);
        txtT2Min.Name = "txtT2Min";
        txtT2Min.ReadOnly = true;
        txtT2Min.Size = new Size(180, 22);
        txtT2Min.TabIndex = 9;
        // 
        // lblT2Avg
        // 
        lblT2Avg.AutoSize = true;
        lblT2Avg.Location = new Point(468, 42);
        lblT2Avg.Name = "lblT2Avg";
        lblT2Avg.Size = new Size(28, 12);
        lblT2Avg.TabIndex = 10;
        lblT2Avg.Text = "AVG";
        // 
        // txtT2Avg
        // 
        txtT2Avg.Location = new Point(500, 38);
        txtT2Avg.Name = "txtT2Avg";
        txtT2Avg.ReadOnly = true;
        txtT2Avg.Size = new Size(70, 22);
        txtT2Avg.TabIndex = 11;
        // 
        // lblT3Max
        // 
        lblT3Max.AutoSize = true;
        lblT3Max.Location = new Point(8, 72);
        lblT3Max.Name = "lblT3Max";
        lblT3Max.Size = new Size(47, 12);
        lblT3Max.TabIndex = 12;
        lblT3Max.Text = "T3 MAX";
        // 
        // txtT3Max
        // 
        txtT3Max.Location = new Point(60, 68);
        txtT3Max.Name = "txtT3Max";
        txtT3Max.ReadOnly = true;
        txtT3Max.Size = new Size(180, 22);
        txtT3Max.TabIndex = 13;
        // 
        // lblT3Min
        // 
        lblT3Min.AutoSize = true;
        lblT3Min.Location = new Point(248, 72);
        lblT3Min.Name = "lblT3Min";
        lblT3Min.Size = new Size(27, 12);
        lblT3Min.TabIndex = 14;
        lblT3Min.Text = "MIN";
        // 
        // txtT3Min
        // 
        txtT3Min.Location = new Point(280, 68);
        txtT3Min.Name = "txtT3Min";
        txtT3Min.ReadOnly = true;
        txtT3Min.Size = new Size(180, 22);
        txtT3Min.TabIndex = 15;
        // 
        // lblT3Avg
        // 
        lblT3Avg.AutoSize = true;
        lblT3Avg.Location = new Point(468, 72);
        lblT3Avg.Name = "lblT3Avg";
        lblT3Avg.Size = new Size(28, 12);
        lblT3Avg.TabIndex = 16;
        lblT3Avg.Text = "AVG";
        // 
        // txtT3Avg
        // 
        txtT3Avg.Location = new Point(500, 68);
        txtT3Avg.Name = "txtT3Avg";
        txtT3Avg.ReadOnly = true;
        txtT3Avg.Size = new Size(70, 22);
        txtT3Avg.TabIndex = 17;
        // 
        // lblT4Max
        // 
        lblT4Max.AutoSize = true;
        lblT4Max.Location = new Point(8, 102);
        lblT4Max.Name = "lblT4Max";
        lblT4Max.Size = new Size(47, 12);
        lblT4Max.TabIndex = 18;
        lblT4Max.Text = "T4 MAX";
        // 
        // txtT4Max
        // 
        txtT4Max.Location = new Point(60, 98);
        txtT4Max.Name = "txtT4Max";
        txtT4Max.ReadOnly = true;
        txtT4Max.Size = new Size(180, 22);
        txtT4Max.TabIndex = 19;
        // 
        // lblT4Min
        // 
        lblT4Min.AutoSize = true;
        lblT4Min.Location = new Point(248, 102);
        lblT4Min.Name = "lblT4Min";
        lblT4Min.Size = new Size(27, 12);
        lblT4Min.TabIndex = 20;
        lblT4Min.Text = "MIN";
        // 
        // txtT4Min
        // 
        txtT4Min.Location = new Point(280, 98);
        txtT4Min.Name = "txtT4Min";
        txtT4Min.ReadOnly = true;
        txtT4Min.Size = new Size(180, 22);
        txtT4Min.TabIndex = 21;
        // 
        // lblT4Avg
        // 
        lblT4Avg.AutoSize = true;
        lblT4Avg.Location = new Point(468, 102);
        lblT4Avg.Name = "lblT4Avg";
        lblT4Avg.Size = new Size(28, 12);
        lblT4Avg.TabIndex = 22;
        lblT4Avg.Text = "AVG";
        // 
        // txtT4Avg
        // 
        txtT4Avg.Location = new Point(500, 98);
        txtT4Avg.Name = "txtT4Avg";
        txtT4Avg.ReadOnly = true;
        txtT4Avg.Size = new Size(70, 22);
        txtT4Avg.TabIndex = 23;
        // 
        // pnlTopStats
        // 
        pnlTopStats.Controls.Add(btnYAxis);
        pnlTopStats.Controls.Add(chkSplit);
        pnlTopStats.Controls.Add(txtDataNo);
        pnlTopStats.Controls.Add(labelDataNo);
        pnlTopStats.Controls.Add(txtSamplingRate);
        pnlTopStats.Controls.Add(labelSamplingRate);
        pnlTopStats.Controls.Add(txtStartTime);
        pnlTopStats.Controls.Add(LabelStartTime);
        pnlTopStats.Controls.Add(GraphOption);
        pnlTopStats.Controls.Add(UndoZoom);
        pnlTopStats.Dock = DockStyle.Top;
        pnlTopStats.Location = new Point(0, 0);
        pnlTopStats.Name = "pnlTopStats";
        pnlTopStats.Size = new Size(655, 62);
        pnlTopStats.TabIndex = 4;
        // 
        // btnYAxis
        // 
        btnYAxis.Location = new Point(240, 3);
        btnYAxis.Name = "btnYAxis";
        btnYAxis.Size = new Size(60, 23);
        btnYAxis.TabIndex = 9;
        btnYAxis.Text = "Y Axis";
        btnYAxis.UseVisualStyleBackColor = true;
        btnYAxis.Click += btnYAxis_Click;
        // 
        // chkSplit
        // 
        chkSplit.AutoSize = true;
        chkSplit.Location = new Point(180, 7);
        chkSplit.Name = "chkSplit";
        chkSplit.Size = new Size(46, 16);
        chkSplit.TabIndex = 8;
        chkSplit.Text = "Split";
        chkSplit.UseVisualStyleBackColor = true;
        chkSplit.CheckedChanged += chkSplit_CheckedChanged;
        // 
        // txtDataNo
        // 
        txtDataNo.Location = new Point(420, 32);
        txtDataNo.Name = "txtDataNo";
        txtDataNo.ReadOnly = true;
        txtDataNo.Size = new Size(50, 22);
        txtDataNo.TabIndex = 7;
        // 
        // labelDataNo
        // 
        labelDataNo.AutoSize = true;
        labelDataNo.Location = new Point(372, 37);
        labelDataNo.Name = "labelDataNo";
        labelDataNo.Size = new Size(46, 12);
        labelDataNo.TabIndex = 6;
        labelDataNo.Text = "Data No.";
        // 
        // txtSamplingRate
        // 
        txtSamplingRate.Location = new Point(318, 32);
        txtSamplingRate.Name = "txtSamplingRate";
        txtSamplingRate.ReadOnly = true;
        txtSamplingRate.Size = new Size(40, 22);
        txtSamplingRate.TabIndex = 5;
        // 
        // labelSamplingRate
        // 
        labelSamplingRate.AutoSize = true;
        labelSamplingRate.Location = new Point(240, 37);
        labelSamplingRate.Name = "labelSamplingRate";
        labelSamplingRate.Size = new Size(73, 12);
        labelSamplingRate.TabIndex = 4;
        labelSamplingRate.Text = "Sampling Rate";
        // 
        // txtStartTime
        // 
        txtStartTime.Location = new Point(66, 32);
        txtStartTime.Name = "txtStartTime";
        txtStartTime.ReadOnly = true;
        txtStartTime.Size = new Size(160, 22);
        txtStartTime.TabIndex = 3;
        // 
        // LabelStartTime
        // 
        LabelStartTime.AutoSize = true;
        LabelStartTime.Location = new Point(8, 37);
        LabelStartTime.Name = "LabelStartTime";
        LabelStartTime.Size = new Size(53, 12);
        LabelStartTime.TabIndex = 2;
        LabelStartTime.Text = "Start Time";
        // 
        // GraphOption
        // 
        GraphOption.Location = new Point(88, 3);
        GraphOption.Name = "GraphOption";
        GraphOption.Size = new Size(84, 23);
        GraphOption.TabIndex = 1;
        GraphOption.Text = "Graph Option";
        GraphOption.UseVisualStyleBackColor = true;
        GraphOption.Click += GraphOption_Click;
        // 
        // UndoZoom
        // 
        UndoZoom.Location = new Point(8, 3);
        UndoZoom.Name = "UndoZoom";
        UndoZoom.Size = new Size(75, 23);
        UndoZoom.TabIndex = 0;
        UndoZoom.Text = "Undo Zoom";
        UndoZoom.UseVisualStyleBackColor = true;
        UndoZoom.Click += UndoZoom_Click;
        // 
        // Graph
        // 
        AutoScaleDimensions = new SizeF(6F, 12F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(977, 476);
        Controls.Add(panel2);
        Controls.Add(splitter1);
        Controls.Add(dataGridView1);
        Name = "Graph";
        Text = "Graph";
        Load += Graph_Load;
        ((System.ComponentModel.ISupportInitialize)dgvTabular).EndInit();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
        panel2.ResumeLayout(false);
        panel1.ResumeLayout(false);
        panel1.PerformLayout();
        pnlTopStats.ResumeLayout(false);
        pnlTopStats.PerformLayout();
        ResumeLayout(false);
    }
}
