// Stand-in for the commercial chart control Gigasoft.ProEssentials (see README): the setting
// groups that SE376 reads and writes, and the plain text file that SaveObjectToFile writes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials
{
    /// <summary>A group of settings; every read/write property of a group is saved to file.</summary>
    public abstract class PeGroup { }

    /// <summary>Anything indexed that is saved as "Name[key]=value" lines.</summary>
    internal interface IPeIndexed
    {
        IEnumerable<KeyValuePair<string, string>> Entries { get; }
        void Set(string key, string value);
    }

    /// <summary>Per-subset settings. Setting index -1 gives every index that value.</summary>
    public class Indexed<T> : IPeIndexed
    {
        private readonly SortedDictionary<int, T> items = new SortedDictionary<int, T>();

        public T this[int index]
        {
            get
            {
                if (items.TryGetValue(index, out T v) || items.TryGetValue(-1, out v))
                    return v;
                return default(T);
            }
            set
            {
                if (index == -1)
                    items.Clear();
                items[index] = value;
            }
        }

        IEnumerable<KeyValuePair<string, string>> IPeIndexed.Entries =>
            items.Select(kv => new KeyValuePair<string, string>(kv.Key.ToString(CultureInfo.InvariantCulture), PeValue.Format(kv.Value)));

        void IPeIndexed.Set(string key, string value)
        {
            this[int.Parse(key, CultureInfo.InvariantCulture)] = (T)PeValue.Parse(typeof(T), value);
        }
    }

    /// <summary>Subsets x Points values; resizing keeps the values already there.</summary>
    public class Data2D<T> : IPeIndexed
    {
        private T[,] values = new T[1, 1];

        public T this[int subset, int point]
        {
            get { return values[subset, point]; }
            set { values[subset, point] = value; }
        }

        internal void Resize(int subsets, int points, T fill)
        {
            T[,] old = values;
            values = new T[subsets, points];
            for (int s = 0; s < subsets; s++)
                for (int p = 0; p < points; p++)
                    values[s, p] = s < old.GetLength(0) && p < old.GetLength(1) ? old[s, p] : fill;
        }

        IEnumerable<KeyValuePair<string, string>> IPeIndexed.Entries
        {
            get
            {
                for (int s = 0; s < values.GetLength(0); s++)
                    for (int p = 0; p < values.GetLength(1); p++)
                        yield return new KeyValuePair<string, string>(s + "," + p, PeValue.Format(values[s, p]));
            }
        }

        void IPeIndexed.Set(string key, string value)
        {
            string[] sp = key.Split(',');
            this[int.Parse(sp[0], CultureInfo.InvariantCulture), int.Parse(sp[1], CultureInfo.InvariantCulture)] = (T)PeValue.Parse(typeof(T), value);
        }
    }

    public class PeData : PeGroup
    {
        private int subsets = 1, points = 1;

        // Subsets and Points come before the data, so a loaded file sizes the arrays first.
        public int Subsets { get { return subsets; } set { subsets = value; Resize(); } }
        public int Points { get { return points; } set { points = value; Resize(); } }
        public double NullDataValue { get; set; }
        public bool SubsetByPoint { get; set; }
        public bool DateTimeMode { get; set; }
        public bool UsingXDataii { get; set; }
        public bool DateTimeShowSeconds { get; set; }
        public bool DateTimeMilliSeconds { get; set; }
        public bool AutoScaleData { get; set; }
        public DataPrecision Precision { get; set; }
        public Data2D<double> Xii { get; } = new Data2D<double>();
        public Data2D<float> Y { get; } = new Data2D<float>();

        private void Resize()
        {
            Xii.Resize(subsets, points, 0);
            // New points start empty.
            Y.Resize(subsets, points, (float)NullDataValue);
        }
    }

    public class GridConfigure : PeGroup
    {
        public ManualScaleControl ManualScaleControlX { get; set; }
        public ManualScaleControl ManualScaleControlY { get; set; }
        public double ManualMinX { get; set; }
        public double ManualMaxX { get; set; }
        public double ManualMinY { get; set; }
        public double ManualMaxY { get; set; }
    }

    public class GridOption : PeGroup
    {
        public MultiAxesSeparators MultiAxesSeparators { get; set; }
    }

    public class PeGrid : PeGroup
    {
        public GridConfigure Configure { get; } = new GridConfigure();
        public GridOption Option { get; } = new GridOption();
        public GridStyle Style { get; set; }
        public Indexed<int> MultiAxesSubsets { get; } = new Indexed<int>();
        public Indexed<float> MultiAxesProportions { get; } = new Indexed<float>();
    }

    public class PeString : PeGroup
    {
        public string MainTitle { get; set; } = "";
        public string SubTitle { get; set; } = "";
        public string XAxisLabel { get; set; } = "";
        public string YAxisLabel { get; set; } = "";
        public Indexed<string> SubsetLabels { get; } = new Indexed<string>();
    }

    public class GraphAnnotation : PeGroup
    {
        public bool Show { get; set; }
    }

    public class LineAnnotation : PeGroup
    {
        public bool XAxisShow { get; set; }
        public Indexed<double> XAxis { get; } = new Indexed<double>();
        public Indexed<Color> XAxisColor { get; } = new Indexed<Color>();
    }

    public class PeAnnotation : PeGroup
    {
        public GraphAnnotation Graph { get; } = new GraphAnnotation();
        public LineAnnotation Line { get; } = new LineAnnotation();
    }

    public class PeColor : PeGroup
    {
        public bool BitmapGradientMode { get; set; }
        public QuickStyle QuickStyle { get; set; }
        public Indexed<Color> SubsetColors { get; } = new Indexed<Color>();
    }

    public class PeConfigure : PeGroup
    {
        public bool PrepareImages { get; set; }
    }

    public class PeFont : PeGroup
    {
        public int LineAnnotationTextSize { get; set; }
        public int GraphAnnotationTextSize { get; set; }
    }

    public class PeLegend : PeGroup
    {
        public Indexed<LineType> SubsetLineTypes { get; } = new Indexed<LineType>();
        public Indexed<PointType> SubsetPointTypes { get; } = new Indexed<PointType>();
        public Indexed<int> SubsetsToLegend { get; } = new Indexed<int>();
    }

    public class PlotOption : PeGroup
    {
        public bool NullDataGaps { get; set; }
        public AllowDataLabels AllowDataLabels { get; set; }
    }

    public class PePlot : PeGroup
    {
        public PlotOption Option { get; } = new PlotOption();
    }

    public class UserAllow : PeGroup
    {
        public bool Help { get; set; }
        public bool Popup { get; set; }
        public AllowZooming Zooming { get; set; }
    }

    public class UserHotSpot : PeGroup
    {
        public bool Data { get; set; }
        public bool Subset { get; set; }
        public HotSpotSize Size { get; set; }
        public AnnotationHotSpot GraphAnnotation { get; set; }
        public AnnotationHotSpot XAxisLineAnnotation { get; set; }
    }

    public class UserScrollbar : PeGroup
    {
        public bool ScrollingHorzZoom { get; set; }
        public bool ScrollingVertZoom { get; set; }
    }

    public class PeUserInterface : PeGroup
    {
        public UserAllow Allow { get; } = new UserAllow();
        public UserHotSpot HotSpot { get; } = new UserHotSpot();
        public UserScrollbar Scrollbar { get; } = new UserScrollbar();
    }

    /// <summary>Values as text in the stand-in's file, independent of the culture.</summary>
    internal static class PeValue
    {
        public static string Format(object v)
        {
            if (v is Color c) return c.ToArgb().ToString(CultureInfo.InvariantCulture);
            if (v is double d) return d.ToString("R", CultureInfo.InvariantCulture);
            if (v is float f) return f.ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public static object Parse(Type type, string s)
        {
            if (type == typeof(Color)) return Color.FromArgb(int.Parse(s, CultureInfo.InvariantCulture));
            if (type.IsEnum) return Enum.Parse(type, s);
            return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The stand-in's own file format: a header line, then "Group.Setting=value" lines for every
    /// setting group of the chart and "PeData.Y[s,p]=value" lines for the data.
    /// </summary>
    internal static class PeFile
    {
        private const string Header = "Pesgo stand-in chart 1";

        public static void Save(Pesgo chart, string path)
        {
            using (var w = new StreamWriter(path))
            {
                w.WriteLine(Header);
                foreach (var p in chart.GetType().GetProperties().Where(p => typeof(PeGroup).IsAssignableFrom(p.PropertyType)))
                    Write(w, p.Name, p.GetValue(chart));
            }
        }

        private static void Write(TextWriter w, string prefix, object group)
        {
            foreach (var p in group.GetType().GetProperties())
            {
                string name = prefix + "." + p.Name;
                object v = p.GetValue(group);
                if (v is PeGroup)
                    Write(w, name, v);
                else if (v is IPeIndexed ix)
                    foreach (var e in ix.Entries)
                        w.WriteLine(name + "[" + e.Key + "]=" + e.Value);
                else if (p.CanWrite)
                    w.WriteLine(name + "=" + PeValue.Format(v));
            }
        }

        public static void Load(Pesgo chart, string path)
        {
            string[] lines = File.ReadAllLines(path);
            if (lines.Length == 0 || lines[0] != Header)
                throw new InvalidDataException(path + " is not a graph file.");
            foreach (string line in lines.Skip(1))
            {
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                string key = line.Substring(0, eq), value = line.Substring(eq + 1);
                int br = key.IndexOf('[');
                string[] names = (br < 0 ? key : key.Substring(0, br)).Split('.');
                object target = chart;
                for (int i = 0; i < names.Length - 1; i++)
                    target = target.GetType().GetProperty(names[i]).GetValue(target);
                var prop = target.GetType().GetProperty(names[names.Length - 1]);
                if (br < 0)
                    prop.SetValue(target, PeValue.Parse(prop.PropertyType, value));
                else
                    ((IPeIndexed)prop.GetValue(target)).Set(key.Substring(br + 1, key.Length - br - 2), value);
            }
        }
    }
}
