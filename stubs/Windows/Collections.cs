// Stand-in for the Windows Runtime (the UWP host): Windows.Foundation.Collections over .NET collections.
using System.Collections.Generic;

namespace Windows.Foundation.Collections
{
    public interface IVector<T> : IList<T>
    {
    }

    public sealed class ValueSet : Dictionary<string, object>
    {
    }
}
