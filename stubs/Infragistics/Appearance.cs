// Stand-in for the Infragistics UltraChart appearance classes and style enums that CylaRo's designer sets
// (Infragistics.UltraChart.*): plain settings objects read by the UltraChart stand-in when it draws.
namespace Infragistics.UltraChart.Shared.Styles
{
    public enum PaintElementType { None }

    public enum AxisLabelLayoutBehaviors { Auto }

    public enum TextOrientation { Horizontal, VerticalRightFacing }

    public enum LineDrawStyle { Dot }

    public enum AxisTickStyle { Smart }

    public enum ColorModels { CustomLinear }
}

namespace Infragistics.UltraChart.Data
{
    /// <summary>How the chart reads its data source.</summary>
    public class DataAppearance
    {
        public string DataMember { get; set; }

        public bool UseRowLabelsColumn { get; set; }
    }
}

namespace Infragistics.UltraChart.Resources.Appearance
{
    using System.Collections.Generic;
    using System.Drawing;
    using Infragistics.UltraChart.Shared.Styles;

    public class PaintElement
    {
        public PaintElementType ElementType { get; set; }

        public Color Fill { get; set; }
    }

    /// <summary>Shades each bar from light to full colour.</summary>
    public class GradientEffect
    {
    }

    public class EffectsAppearance
    {
        private readonly List<GradientEffect> effects = new List<GradientEffect>();

        public List<GradientEffect> Effects
        {
            get { return effects; }
        }
    }

    public class LabelLayout
    {
        public AxisLabelLayoutBehaviors Behavior { get; set; }
    }

    public class SeriesLabelAppearance
    {
        public SeriesLabelAppearance()
        {
            Layout = new LabelLayout();
        }

        public Font Font { get; set; }

        public Color FontColor { get; set; }

        public StringAlignment HorizontalAlign { get; set; }

        public StringAlignment VerticalAlign { get; set; }

        public TextOrientation Orientation { get; set; }

        public LabelLayout Layout { get; private set; }
    }

    public class AxisLabelAppearance : SeriesLabelAppearance
    {
        public AxisLabelAppearance()
        {
            SeriesLabels = new SeriesLabelAppearance();
        }

        public string ItemFormatString { get; set; }

        public SeriesLabelAppearance SeriesLabels { get; private set; }
    }

    public class GridLinesAppearance
    {
        public byte AlphaLevel { get; set; }

        public Color Color { get; set; }

        public LineDrawStyle DrawStyle { get; set; }

        public bool Visible { get; set; }
    }

    public class AxisItem
    {
        public AxisItem()
        {
            Labels = new AxisLabelAppearance();
            MajorGridLines = new GridLinesAppearance();
            MinorGridLines = new GridLinesAppearance();
        }

        public int Extent { get; set; }

        public AxisLabelAppearance Labels { get; private set; }

        public int LineThickness { get; set; }

        public GridLinesAppearance MajorGridLines { get; private set; }

        public GridLinesAppearance MinorGridLines { get; private set; }

        public double TickmarkInterval { get; set; }

        public AxisTickStyle TickmarkStyle { get; set; }

        public bool Visible { get; set; }
    }

    public class AxisAppearance
    {
        public AxisAppearance()
        {
            X = new AxisItem();
            X2 = new AxisItem();
            Y = new AxisItem();
            Y2 = new AxisItem();
            Z = new AxisItem();
            Z2 = new AxisItem();
        }

        public Color BackColor { get; set; }

        public PaintElement PE { get; set; }

        public AxisItem X { get; private set; }

        public AxisItem X2 { get; private set; }

        public AxisItem Y { get; private set; }

        public AxisItem Y2 { get; private set; }

        public AxisItem Z { get; private set; }

        public AxisItem Z2 { get; private set; }
    }

    public class ColorAppearance
    {
        public byte AlphaLevel { get; set; }

        public Color ColorBegin { get; set; }

        public Color ColorEnd { get; set; }

        public ColorModels ModelStyle { get; set; }
    }

    public class TitleAppearance
    {
        public StringAlignment HorizontalAlign { get; set; }

        public string Text { get; set; }

        public bool Visible { get; set; }
    }

    public class TooltipsAppearance
    {
        public Color HighlightFillColor { get; set; }

        public Color HighlightOutlineColor { get; set; }
    }
}
