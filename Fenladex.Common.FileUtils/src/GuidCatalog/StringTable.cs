using System;
using System.Globalization;

namespace GuidCatalog
{
    /// <summary>
    /// The assembly's table of constant strings, looked up by index.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetString(int index)
        {
            switch (index)
            {
                case 4614:
                    // IID_IShellFolder
                    return "000214E6-0000-0000-C000-000000000046";
                default:
                    throw new ArgumentOutOfRangeException("index", index.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
