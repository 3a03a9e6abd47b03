// Stand-in for the commercial chart control Gigasoft.ProEssentials (see README). It holds the
// chart's settings and data, draws a plain line chart, zooms into a dragged rectangle, raises
// PeDataHotSpot for a clicked point and opens a small option dialog on a left double-click.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.EventArg;

namespace Gigasoft.ProEssentials
{
    public class Pesgo : Control
    {
        private static readonly Dictionary<IntPtr, Pesgo> objects = new Dictionary<IntPtr, Pesgo>();
        private static int lastObject;

        private bool zoomed;
        private double zoomMinX, zoomMaxX, zoomMinY, zoomMaxY;
        private Point? dragStart;
        private Point dragNow;
        private bool doubleClick;

        public Pesgo()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            PeFunction = new PeFunction(this);
            PeSpecial = new PeSpecial((IntPtr)(++lastObject));
            objects[PeSpecial.HObject] = this;
        }

        public PeData PeData { get; } = new PeData();
        public PeGrid PeGrid { get; } = new PeGrid();
        public PeString PeString { get; } = new PeString();
        public PeAnnotation PeAnnotation { get; } = new PeAnnotation();
        public PeColor PeColor { get; } = new PeColor();
        public PeConfigure PeConfigure { get; } = new PeConfigure();
        public PeFont PeFont { get; } = new PeFont();
        public PeLegend PeLegend { get; } = new PeLegend();
        public PePlot PePlot { get; } = new PePlot();
        public PeUserInterface PeUserInterface { get; } = new PeUserInterface();
        public PeFunction PeFunction { get; }
        public PeSpecial PeSpecial { get; }

        /// <summary>Raised after the option dialog is closed with OK.</summary>
        public event EventHandler PeCustomizeDlg;

        public event EventHandler<DataHotSpotEventArgs> PeDataHotSpot;

        /// <summary>The option dialog's "Save to Template" box, as Api.PEnget reads it.</summary>
        internal bool SaveToTemplate { get; private set; }

        internal static Pesgo FromObject(IntPtr hObject)
        {
            return objects.TryGetValue(hObject, out Pesgo p) ? p : null;
        }

        internal void UndoZoom()
        {
            zoomed = false;
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            objects.Remove(PeSpecial.HObject);
            base.Dispose(disposing);
        }

        // ===== Scale =====

        private Rectangle PlotArea()
        {
            return new Rectangle(64, 48, Math.Max(1, Width - 90), Math.Max(1, Height - 112));
        }

        private double XOf(int s, int p)
        {
            return PeData.UsingXDataii ? PeData.Xii[s, p] : p + 1;
        }

        private bool IsNull(float y)
        {
            return y == PeData.NullDataValue;
        }

        private void GetRange(out double x1, out double x2, out double y1, out double y2)
        {
            if (zoomed)
            {
                x1 = zoomMinX; x2 = zoomMaxX; y1 = zoomMinY; y2 = zoomMaxY;
                return;
            }
            // Without a manual scale the range is that of the plotted points.
            double dx1 = double.MaxValue, dx2 = double.MinValue, dy1 = double.MaxValue, dy2 = double.MinValue;
            for (int s = 0; s < PeData.Subsets; s++)
                for (int p = 0; p < PeData.Points; p++)
                {
                    float y = PeData.Y[s, p];
                    if (IsNull(y)) continue;
                    dx1 = Math.Min(dx1, XOf(s, p)); dx2 = Math.Max(dx2, XOf(s, p));
                    dy1 = Math.Min(dy1, y); dy2 = Math.Max(dy2, y);
                }
            if (dx1 > dx2) { dx1 = 0; dx2 = 1; dy1 = 0; dy2 = 1; }
            GridConfigure c = PeGrid.Configure;
            x1 = c.ManualScaleControlX == ManualScaleControl.MinMax ? c.ManualMinX : dx1;
            x2 = c.ManualScaleControlX == ManualScaleControl.MinMax ? c.ManualMaxX : dx2;
            y1 = c.ManualScaleControlY == ManualScaleControl.MinMax ? c.ManualMinY : dy1;
            y2 = c.ManualScaleControlY == ManualScaleControl.MinMax ? c.ManualMaxY : dy2;
            if (x2 <= x1) x2 = x1 + 1;
            if (y2 <= y1) y2 = y1 + 1;
        }

        private PointF ToScreen(double x, double y, Rectangle plot, double x1, double x2, double y1, double y2)
        {
            return new PointF((float)(plot.Left + (x - x1) / (x2 - x1) * plot.Width),
                              (float)(plot.Bottom - (y - y1) / (y2 - y1) * plot.Height));
        }

        private double FromScreenX(int px, Rectangle plot, double x1, double x2)
        {
            return x1 + (double)(px - plot.Left) / plot.Width * (x2 - x1);
        }

        private double FromScreenY(int py, Rectangle plot, double y1, double y2)
        {
            return y1 + (double)(plot.Bottom - py) / plot.Height * (y2 - y1);
        }

        // A subset without a colour of its own is drawn blue.
        private Color SubsetColor(int s)
        {
            Color c = PeColor.SubsetColors[s];
            return c.IsEmpty ? Color.Blue : c;
        }

        private string XLabel(double x)
        {
            if (!PeData.DateTimeMode || x < -657434 || x > 2958465)
                return x.ToString("G6");
            DateTime t = DateTime.FromOADate(x);
            return t.ToString("yyyy/M/d") + "\n" + t.ToString(PeData.DateTimeShowSeconds ? "HH:mm:ss" : "HH:mm");
        }

        // ===== Drawing =====

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            Rectangle plot = PlotArea();
            GetRange(out double x1, out double x2, out double y1, out double y2);

            using (var titleFont = new Font(Font.FontFamily, Font.Size + 3, FontStyle.Bold))
            using (var center = new StringFormat { Alignment = StringAlignment.Center })
            {
                g.DrawString(PeString.MainTitle, titleFont, Brushes.Black, Width / 2f, 4, center);
                g.DrawString(PeString.SubTitle, Font, Brushes.Black, Width / 2f, 26, center);
                g.DrawString(PeString.XAxisLabel, Font, Brushes.Black, plot.Left + plot.Width / 2f, plot.Bottom + 34, center);
            }
            g.DrawString(PeString.YAxisLabel, Font, Brushes.Black, 4, plot.Top - 16);

            // Grid and axis labels, five divisions each way
            using (var gridPen = new Pen(Color.Gray) { DashStyle = PeGrid.Style == GridStyle.Dot ? DashStyle.Dot : DashStyle.Solid })
            using (var center = new StringFormat { Alignment = StringAlignment.Center })
            using (var right = new StringFormat { Alignment = StringAlignment.Far })
            {
                for (int i = 0; i <= 5; i++)
                {
                    float px = plot.Left + plot.Width * i / 5f;
                    float py = plot.Bottom - plot.Height * i / 5f;
                    g.DrawLine(gridPen, px, plot.Top, px, plot.Bottom);
                    g.DrawLine(gridPen, plot.Left, py, plot.Right, py);
                    g.DrawString(XLabel(x1 + (x2 - x1) * i / 5), Font, Brushes.Black, px, plot.Bottom + 4, center);
                    double yv = y1 + (y2 - y1) * i / 5;
                    g.DrawString(yv.ToString(PeData.Precision == DataPrecision.TwoDecimals ? "F2" : "G5"), Font, Brushes.Black, plot.Left - 4, py - 7, right);
                }
            }
            g.DrawRectangle(Pens.Black, plot);

            g.SetClip(plot);
            for (int s = 0; s < PeData.Subsets; s++)
            {
                Color color = SubsetColor(s);
                bool thick = PeLegend.SubsetLineTypes[s] == LineType.ThickDashDotDot;
                using (var pen = new Pen(color, thick ? 3 : 1) { DashStyle = thick ? DashStyle.DashDotDot : DashStyle.Solid })
                using (var brush = new SolidBrush(color))
                {
                    PointF? last = null;
                    for (int p = 0; p < PeData.Points; p++)
                    {
                        float y = PeData.Y[s, p];
                        if (IsNull(y))
                        {
                            // A null point breaks the line when NullDataGaps is on.
                            if (PePlot.Option.NullDataGaps) last = null;
                            continue;
                        }
                        PointF pt = ToScreen(XOf(s, p), y, plot, x1, x2, y1, y2);
                        if (last.HasValue) g.DrawLine(pen, last.Value, pt);
                        if (PeLegend.SubsetPointTypes[s] == PointType.DotSolid)
                            g.FillEllipse(brush, pt.X - 2.5f, pt.Y - 2.5f, 5, 5);
                        last = pt;
                    }
                }
            }

            // The vertical annotation line
            double ax = PeAnnotation.Line.XAxis[0];
            Color ac = PeAnnotation.Line.XAxisColor[0];
            if (PeAnnotation.Line.XAxisShow && ax != 0 && ac.A != 0)
            {
                float px = ToScreen(ax, y1, plot, x1, x2, y1, y2).X;
                using (var pen = new Pen(ac, 2))
                    g.DrawLine(pen, px, plot.Top, px, plot.Bottom);
            }
            g.ResetClip();

            // Subset labels, one colour key each
            for (int s = 0; s < PeData.Subsets; s++)
            {
                Color color = SubsetColor(s);
                int lx = plot.Left + s * 90, ly = Height - 22;
                using (var brush = new SolidBrush(color))
                    g.FillRectangle(brush, lx, ly + 4, 14, 6);
                g.DrawString(PeString.SubsetLabels[s] ?? "", Font, Brushes.Black, lx + 18, ly);
            }

            if (dragStart.HasValue)
                g.DrawRectangle(Pens.DarkGray, DragRectangle());
        }

        // ===== Mouse =====

        private Rectangle DragRectangle()
        {
            Point a = dragStart.Value;
            return Rectangle.FromLTRB(Math.Min(a.X, dragNow.X), Math.Min(a.Y, dragNow.Y),
                                      Math.Max(a.X, dragNow.X), Math.Max(a.Y, dragNow.Y));
        }

        // Mono counts clicks itself and ends a double-click only on the chart's own button-up,
        // which goes to the option dialog once it is open: so the message tells a double-click.
        protected override void WndProc(ref Message m)
        {
            doubleClick = m.Msg == 0x0203;   // WM_LBUTTONDBLCLK
            base.WndProc(ref m);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            if (doubleClick)
            {
                // A left double-click opens the option dialog.
                dragStart = null;
                ShowOptionDialog();
                return;
            }
            dragStart = e.Location;
            dragNow = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragStart.HasValue) return;
            dragNow = e.Location;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!dragStart.HasValue || e.Button != MouseButtons.Left) return;
            dragNow = e.Location;
            Rectangle r = DragRectangle();
            dragStart = null;
            Rectangle plot = PlotArea();
            GetRange(out double x1, out double x2, out double y1, out double y2);
            if (r.Width > 4 && r.Height > 4)
            {
                if (PeUserInterface.Allow.Zooming == AllowZooming.HorzAndVert)
                {
                    zoomMinX = FromScreenX(r.Left, plot, x1, x2);
                    zoomMaxX = FromScreenX(r.Right, plot, x1, x2);
                    zoomMinY = FromScreenY(r.Bottom, plot, y1, y2);
                    zoomMaxY = FromScreenY(r.Top, plot, y1, y2);
                    zoomed = true;
                }
                Invalidate();
                return;
            }
            if (!PeUserInterface.HotSpot.Data) return;
            // The nearest plotted point within 8 pixels of the click
            int found = -1;
            double best = 8;
            for (int s = 0; s < PeData.Subsets; s++)
                for (int p = 0; p < PeData.Points; p++)
                {
                    if (IsNull(PeData.Y[s, p])) continue;
                    PointF pt = ToScreen(XOf(s, p), PeData.Y[s, p], plot, x1, x2, y1, y2);
                    double d = Math.Sqrt((pt.X - e.X) * (pt.X - e.X) + (pt.Y - e.Y) * (pt.Y - e.Y));
                    if (d <= best) { best = d; found = p; }
                }
            if (found >= 0)
                PeDataHotSpot?.Invoke(this, new DataHotSpotEventArgs(found));
        }

        private void ShowOptionDialog()
        {
            using (var dlg = new OptionDialog())
            {
                dlg.MainTitle = PeString.MainTitle;
                dlg.SubTitle = PeString.SubTitle;
                if (dlg.ShowDialog(FindForm()) != DialogResult.OK) return;
                PeString.MainTitle = dlg.MainTitle;
                PeString.SubTitle = dlg.SubTitle;
                SaveToTemplate = dlg.SaveToTemplate;
                Invalidate();
                PeCustomizeDlg?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class PeFunction
    {
        private readonly Pesgo chart;

        internal PeFunction(Pesgo chart)
        {
            this.chart = chart;
        }

        /// <summary>Redraws the chart from its current settings and data.</summary>
        public void ReinitializeResetImage()
        {
            chart.Invalidate();
        }

        /// <summary>Returns to the manual (or automatic) scale after a drag zoom.</summary>
        public void UndoZoom()
        {
            chart.UndoZoom();
        }

        public void SaveObjectToFile(string path)
        {
            PeFile.Save(chart, path);
        }

        public void LoadObjectFromFile(string path)
        {
            PeFile.Load(chart, path);
            chart.Invalidate();
        }
    }

    public class PeSpecial
    {
        internal PeSpecial(IntPtr hObject)
        {
            HObject = hObject;
        }

        /// <summary>The key by which Api finds this chart.</summary>
        public IntPtr HObject { get; }
    }

    public static class Api
    {
        /// <summary>The "Save to Template" box of the option dialog.</summary>
        private const int SaveToTemplateProperty = 2981;

        /// <summary>Reads one numbered property of a chart: 2981 answers 1 when the option
        /// dialog's "Save to Template" box was ticked, else 0; other numbers answer 0.</summary>
        public static int PEnget(IntPtr hObject, int property)
        {
            Pesgo chart = Pesgo.FromObject(hObject);
            return property == SaveToTemplateProperty && chart != null && chart.SaveToTemplate ? 1 : 0;
        }
    }
}
