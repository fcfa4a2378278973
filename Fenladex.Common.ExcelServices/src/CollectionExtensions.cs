using System.Collections.ObjectModel;
using System.Linq;


///<summary>
/// Contains extension methods for collections.
///</summary>
static class CollectionExtensions
{
    ///<summary>
    /// Converts from the Collection&lt;string&gt; to a ReadOnlyCollection&lt;string&gt;.
    ///</summary>
    ///<param name="items">The original items.</param>
    ///<returns>The new items.</returns>
    public static ReadOnlyCollection<string> ToReadOnly(this Collection<string> items)
    {
        return new ReadOnlyCollection<string>(items);
    }

    ///<summary>
    /// Converts from the Collection&lt;string&gt; to an array.
    ///</summary>
    ///<param name="items">The original items.</param>
    ///<returns>The new items.</returns>
    public static string[] ConvertToArray(Collection<string> items)
    {
        return items.ToArray();
    }
}
