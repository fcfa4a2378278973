namespace BorderDefinitions
{
    /// <summary>
    /// The border of a cell style.
    /// </summary>
    internal enum BorderKind
    {
        Unspecified
    }
}
