// Stand-in for the Infragistics UltraChart control (Infragistics.Win.UltraWinChart.UltraChart): a WinForms control
// that draws a column chart of the numbers in its bound table (DataSource, a DataSet with DataMember naming the
// table): one column per numeric field of each row, labelled with the field's name, coloured along
// the ColorModel from ColorBegin to ColorEnd. It redraws when the table's rows change.
namespace Infragistics.Win.UltraWinChart
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Windows.Forms;
    using Infragistics.UltraChart.Data;
    using Infragistics.UltraChart.Resources.Appearance;

    public class UltraChart : Control, ISupportInitialize
    {
        private DataSet dataSource;

        public UltraChart()
        {
            Axis = new AxisAppearance();
            ColorModel = new ColorAppearance();
            Data = new DataAppearance();
            Effects = new EffectsAppearance();
            TitleLeft = new TitleAppearance();
            Tooltips = new TooltipsAppearance();
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
        }

        public AxisAppearance Axis { get; private set; }

        public ColorAppearance ColorModel { get; private set; }

        public DataAppearance Data { get; private set; }

        public EffectsAppearance Effects { get; private set; }

        public TitleAppearance TitleLeft { get; private set; }

        public TooltipsAppearance Tooltips { get; private set; }

        /// <summary>The table to chart when the data source is a DataSet.</summary>
        public string DataMember { get; set; }

        public object DataSource
        {
            set
            {
                dataSource = (DataSet)value;
                foreach (DataTable table in dataSource.Tables)
                {
                    table.RowChanged += (s, e) => Invalidate();
                }
                Invalidate();
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        /// <summary>The bound table, or null when the data member names no table of the data set.</summary>
        private DataTable BoundTable()
        {
            return dataSource != null && !string.IsNullOrEmpty(DataMember) && dataSource.Tables.Contains(DataMember) ? dataSource.Tables[DataMember] : null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            DataTable table = BoundTable();
            List<KeyValuePair<string, double>> values = new List<KeyValuePair<string, double>>();
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    foreach (DataColumn column in table.Columns)
                    {
                        if (!row.IsNull(column))
                        {
                            values.Add(new KeyValuePair<string, double>(column.ColumnName, Convert.ToDouble(row[column], CultureInfo.InvariantCulture)));
                        }
                    }
                }
            }

            int left = (TitleLeft.Visible ? 16 : 0) + Math.Max(Axis.Y.Extent, 20);
            int bottom = Math.Min(Axis.X.Extent, Height / 2);
            Rectangle plot = new Rectangle(left, 6, Math.Max(1, Width - left - 6), Math.Max(1, Height - bottom - 6));
            using (SolidBrush back = new SolidBrush(Axis.BackColor.IsEmpty ? Color.White : Axis.BackColor))
            {
                g.FillRectangle(back, plot);
            }
            Font labelFont = Axis.X.Labels.Font ?? Font;
            if (TitleLeft.Visible && !string.IsNullOrEmpty(TitleLeft.Text))
            {
                DrawRotated(g, TitleLeft.Text, Font, Color.Black, new PointF(4 + Font.Height / 2f, plot.Top + plot.Height / 2f), true);
            }

            double max = 0;
            foreach (KeyValuePair<string, double> value in values)
            {
                max = Math.Max(max, value.Value);
            }
            double step = NiceStep(max);
            double top = Math.Max(step, Math.Ceiling(max / step) * step);
            using (Pen grid = new Pen(Axis.Y.MajorGridLines.Color.IsEmpty ? Color.Gainsboro : Axis.Y.MajorGridLines.Color))
            using (SolidBrush text = new SolidBrush(Axis.Y.Labels.FontColor.IsEmpty ? Color.DimGray : Axis.Y.Labels.FontColor))
            {
                grid.DashStyle = DashStyle.Dot;
                for (double v = 0; v <= top + step / 2; v += step)
                {
                    float y = plot.Bottom - (float)(v / top * plot.Height);
                    g.DrawLine(grid, plot.Left, y, plot.Right, y);
                    string s = v.ToString("0", CultureInfo.CurrentCulture);
                    SizeF size = g.MeasureString(s, labelFont);
                    g.DrawString(s, labelFont, text, plot.Left - size.Width - 2, y - size.Height / 2);
                }
            }

            if (values.Count == 0)
            {
                return;
            }
            float slot = plot.Width / (float)values.Count;
            for (int i = 0; i < values.Count; i++)
            {
                float height = (float)(values[i].Value / top * plot.Height);
                RectangleF bar = new RectangleF(plot.Left + i * slot + slot * 0.15f, plot.Bottom - height, slot * 0.7f, height);
                Color color = Blend(ColorModel.ColorBegin, ColorModel.ColorEnd, values.Count > 1 ? i / (float)(values.Count - 1) : 0f);
                color = Color.FromArgb(ColorModel.AlphaLevel == 0 ? 255 : ColorModel.AlphaLevel, color);
                if (bar.Height >= 1)
                {
                    using (Brush brush = Effects.Effects.Count > 0
                        ? (Brush)new LinearGradientBrush(new RectangleF(bar.X - 1, bar.Y, bar.Width + 2, bar.Height), ControlPaint.Light(color), color, LinearGradientMode.Horizontal)
                        : new SolidBrush(color))
                    {
                        g.FillRectangle(brush, bar);
                    }
                }
                DrawRotated(g, values[i].Key, labelFont, Axis.X.Labels.FontColor.IsEmpty ? Color.DimGray : Axis.X.Labels.FontColor, new PointF(bar.Left + bar.Width / 2f, plot.Bottom + 3), false);
            }
        }

        /// <summary>Draws text turned a quarter: upwards centred on the point (title) or downwards from it (labels).</summary>
        private static void DrawRotated(Graphics g, string text, Font font, Color color, PointF at, bool centred)
        {
            GraphicsState state = g.Save();
            SizeF size = g.MeasureString(text, font);
            g.TranslateTransform(at.X, at.Y);
            g.RotateTransform(centred ? -90 : 90);
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.DrawString(text, font, brush, centred ? -size.Width / 2 : 0, -size.Height / 2);
            }
            g.Restore(state);
        }

        private static Color Blend(Color begin, Color end, float t)
        {
            return Color.FromArgb(
                (int)(begin.R + (end.R - begin.R) * t),
                (int)(begin.G + (end.G - begin.G) * t),
                (int)(begin.B + (end.B - begin.B) * t));
        }

        /// <summary>A round step for about five grid lines up to the given maximum.</summary>
        private static double NiceStep(double max)
        {
            if (max <= 5)
            {
                return 1;
            }
            double raw = max / 5;
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double unit = raw / power;
            return (unit <= 1 ? 1 : unit <= 2 ? 2 : unit <= 5 ? 5 : 10) * power;
        }
    }
}
