/*
 * Holds the settings for one page request: a path, source, store and revision supplied by the
 * caller, plus descriptive text, sizes, priority, limit and state flags that start at fixed
 * defaults. One constructor builds a fresh instance from the four required values, and the other
 * duplicates an existing instance member by member. Every property reads and writes its backing
 * field directly, so no value is checked or derived and callers may change any of them after
 * construction.
 */
using System;
using System.IO;

namespace PageOptions
{
    internal class RequestOptions
    {
        /// <summary>
        /// Only the path, source, store and revision come from the first constructor's parameters;
        /// every other field gets a default there.
        /// </summary>
        private string path;

        private PageSource source;

        private PageStore store;

        private int revision;

        private int index;

        private string title;

        private string author;

        private string description;

        private string category;

        private string tag;

        private string locale;

        private int width;

        private int height;

        private int depth;

        private bool isEnabled;

        private bool isVisible;

        private int priority;

        private int limit;

        private bool isLocked;

        private bool isDirty;

        private string note;

        /// <summary>
        /// No argument is checked, so a null path, source or store is stored as given. Index,
        /// Width, Height, Depth, Priority and Limit start at -1, every text field starts empty
        /// rather than null, and all four flags start true.
        /// </summary>
        public RequestOptions(string path, PageSource source, PageStore store, int revision)
        {
            Path = path;
            Source = source;
            Store = store;
            Revision = revision;
            Index = -1;
            Title = "";
            Author = "";
            Description = "";
            Category = "";
            Tag = "";
            Locale = "";
            Width = -1;
            Height = -1;
            Depth = -1;
            IsVisible = true;
            IsEnabled = true;
            Priority = -1;
            Limit = -1;
            IsLocked = true;
            IsDirty = true;
            Note = "";
        }

        /// <summary>
        /// Setting a property on the copy does not change other. Any field added to the class must
        /// be assigned here and in the first constructor, or copies will hold the default value of
        /// its type instead of the source's value.
        /// </summary>
        public RequestOptions(RequestOptions other)
        {
            if (other == null)
            {
                // A null instance is rejected before any member is read, and the exception message
                // is looked up in the resource string table.
                throw new ArgumentNullException(ResourceStrings.StringTable.GetString(31568));
            }
            // The copy goes through the properties, whose setters only assign fields, so it
            // matches a field-by-field copy. Source and Store are assigned as they are, with no
            // clone call.
            Path = other.Path;
            Source = other.Source;
            Store = other.Store;
            Revision = other.Revision;
            Index = other.Index;
            Title = other.Title;
            Author = other.Author;
            Description = other.Description;
            Category = other.Category;
            Tag = other.Tag;
            Locale = other.Locale;
            Width = other.Width;
            Height = other.Height;
            Depth = other.Depth;
            IsEnabled = other.IsEnabled;
            IsVisible = other.IsVisible;
            Priority = other.Priority;
            Limit = other.Limit;
            IsLocked = other.IsLocked;
            IsDirty = other.IsDirty;
            Note = other.Note;
        }

        /// <summary>
        /// Setters accept any value. For example, setting Width to 0 replaces the -1 default, and
        /// nothing keeps Width, Height and Depth consistent with one another.
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public PageSource Source
        {
            get { return source; }
            set { source = value; }
        }

        public PageStore Store
        {
            get { return store; }
            set { store = value; }
        }

        public int Revision
        {
            get { return revision; }
            set { revision = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public string Locale
        {
            get { return locale; }
            set { locale = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public int Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public int Limit
        {
            get { return limit; }
            set { limit = value; }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        public bool IsDirty
        {
            get { return isDirty; }
            set { isDirty = value; }
        }

        public string Note
        {
            get { return note; }
            set { note = value; }
        }
    }
}
