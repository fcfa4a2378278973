namespace NamedOptions
{
    /// <summary>
    /// Represents a labelled flag.
    /// </summary>
    internal class NamedFlag
    {
        /// <summary>
        /// Label of the flag.
        /// </summary>
        private string label;
        
        /// <summary>
        /// true if the flag is enabled.
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedFlag"/> class.
        /// </summary>
        /// <param name="name">Label of the flag.</param>
        /// <param name="isEnabled">True if the flag is enabled.</param>
        public NamedFlag(string name, bool isEnabled)
        {
            this.SetLabel(name);
            this.SetEnabled(isEnabled);
        }

        /// <summary>
        /// Gets the label.
        /// </summary>
        public string GetLabel()
        {
            return label;
        }

        /// <summary>
        /// Sets the label.
        /// </summary>
        public void SetLabel(string value)
        {
            label = value;
        }

        /// <summary>
        /// Gets whether the flag is enabled.
        /// </summary>
        public bool IsEnabled()
        {
            return enabled;
        }

        /// <summary>
        /// Sets whether the flag is enabled.
        /// </summary>
        public void SetEnabled(bool value)
        {
            enabled = value;
        }
    }
}
