namespace PageOptions
{
    /// <summary>
    /// Where a requested page comes from.
    /// </summary>
    internal enum PageSource
    {
    }

    /// <summary>
    /// Where a requested page is kept.
    /// </summary>
    internal enum PageStore
    {
    }
}
