namespace FormatDefinitions
{
    /// <summary>
    /// The number format of a cell style.
    /// </summary>
    internal enum FormatKind
    {
    }
}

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
