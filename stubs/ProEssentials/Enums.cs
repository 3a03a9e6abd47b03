// Stand-in for the commercial chart control Gigasoft.ProEssentials (see README): the enums that
// SE376 uses, with only the members it names.
namespace Gigasoft.ProEssentials.Enums
{
    public enum ManualScaleControl { MinMax = 3 }

    public enum MultiAxesSeparators { Thin = 1 }

    public enum AllowDataLabels { None = 0 }

    public enum AnnotationHotSpot { Small = 1, Medium = 2 }

    public enum GridStyle { Dot = 1 }

    public enum AllowZooming { HorzAndVert = 3 }

    public enum LineType { ThinSolid = 0, ThickDashDotDot = 1 }

    public enum PointType { DotSolid = 1 }

    public enum HotSpotSize { Large = 2 }

    public enum QuickStyle { LightNoBorder = 1 }

    public enum DataPrecision { TwoDecimals = 2 }
}

namespace Gigasoft.ProEssentials.EventArg
{
    /// <summary>Raised when a left click lands on or near a plotted point.</summary>
    public class DataHotSpotEventArgs : System.EventArgs
    {
        public DataHotSpotEventArgs(int pointIndex)
        {
            PointIndex = pointIndex;
        }

        public int PointIndex { get; }
    }
}
