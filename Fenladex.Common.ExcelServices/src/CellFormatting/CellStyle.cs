using System.Drawing;

namespace CellFormatting
{
    internal struct CellStyle
    {
        /// <summary>
        /// Format kind.
        /// </summary>
        public FormatDefinitions.FormatKind Format;

        /// <summary>
        /// Border style.
        /// </summary>
        public BorderDefinitions.BorderKind BorderStyle;

        /// <summary>
        /// Line width.
        /// </summary>
        public double LineWidth;

        /// <summary>
        /// BackColor.
        /// </summary>
        public Color BackColor;

        /// <summary>
        /// Font name.
        /// </summary>
        public string FontName;

        /// <summary>
        /// Flag indicating whether the text is bold.
        /// </summary>
        public bool IsBold;

        /// <summary>
        /// Flag indicating whether the text is italic.
        /// </summary>
        public bool IsItalic;

        /// <summary>
        /// Indent.
        /// </summary>
        public int Indent;

        /// <summary>
        /// Rotation.
        /// </summary>
        public int Rotation;

        /// <summary>
        /// Flag indicating whether the text is wrapped.
        /// </summary>
        public bool IsWrapped;

        /// <summary>
        /// Additional state value.
        /// </summary>
        public int State;
        
        /// <summary>
        /// Underline style.
        /// </summary>
        public UnderlineDefinitions.UnderlineKind UnderlineStyle;

        public CellStyle(FormatDefinitions.FormatKind format)
        {
            this.Format = format;
            this.BorderStyle = BorderDefinitions.BorderKind.Unspecified;
            this.LineWidth = 0.0d;
            this.BackColor = Color.Empty;
            this.FontName = string.Empty;
            this.IsBold = false;
            this.IsItalic = false;
            this.Indent = 0;
            this.Rotation = 0;
            this.IsWrapped = false;
            this.State = 0;
            this.UnderlineStyle = UnderlineDefinitions.UnderlineKind.None;
        }
    }
}
