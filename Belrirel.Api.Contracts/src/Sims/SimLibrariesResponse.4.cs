/*
 * Read-only list of sim libraries that forwards Count, the indexer and enumeration to the list
 * given to its constructor, so it serializes as a plain JSON array. The list is stored by
 * reference, so later changes to it show through. Record equality compares that stored list by
 * reference.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Sims;

public sealed record SimLibrariesResponse : IReadOnlyList<Core.Sims.Entities.SimLibrary>
{
    internal readonly IReadOnlyList<Core.Sims.Entities.SimLibrary> items;

    public SimLibrariesResponse(IReadOnlyList<Core.Sims.Entities.SimLibrary> items)
    {
        this.items = items;
    }

    public int Count => items.Count;

    public Core.Sims.Entities.SimLibrary this[int index] => items[index];

    public IEnumerator<Core.Sims.Entities.SimLibrary> GetEnumerator() => items.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
