namespace PageEntries
{
    internal class PageEntry
    {
        private string key;

        private FormulaTokenKind.PageLocator target;

        private int size;

        public PageEntry(string key, FormulaTokenKind.PageLocator target, int size)
        {
            Key = key;
            Target = target;
            Size = size;
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public FormulaTokenKind.PageLocator Target
        {
            get { return target; }
            set { target = value; }
        }

        public int Size
        {
            get { return size; }
            set { size = value; }
        }
    }
}
