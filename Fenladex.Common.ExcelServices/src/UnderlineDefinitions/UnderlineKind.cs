namespace UnderlineDefinitions
{
    /// <summary>
    /// The underline of a cell style.
    /// </summary>
    internal enum UnderlineKind
    {
        None
    }
}
