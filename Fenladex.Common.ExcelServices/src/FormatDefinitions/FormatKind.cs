namespace FormatDefinitions
{
    /// <summary>
    /// The number format of a cell style.
    /// </summary>
    internal enum FormatKind
    {
    }
}
