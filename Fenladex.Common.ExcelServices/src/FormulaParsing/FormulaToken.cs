namespace FormulaParsing
{
    internal class FormulaToken
    {
        private string text;

        private FormulaTokenKind kind;

        private int position;

        public FormulaToken(string text, FormulaTokenKind kind, int position)
        {
            Text = text;
            Kind = kind;
            Position = position;
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public FormulaTokenKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        public int Position
        {
            get { return position; }
            set { position = value; }
        }
    }
}
