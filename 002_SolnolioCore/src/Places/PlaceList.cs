using System.Collections.Immutable;

namespace Solnolio.Core.Places;

/// <summary>One list of places that has come out of Ættir.</summary>
/// <param name="Id">The name of the list: its file name without the <c>.json</c>.</param>
/// <param name="Country"><see cref="PlaceListFile.Country"/>.</param>
/// <param name="Kind">The kind the places of the list are of.</param>
/// <param name="Count">How many places there are.</param>
public sealed record PlaceList(string Id, string Country, string Kind, int Count)
{
    /// <summary>The list as it is, in its own shape.</summary>
    public PlaceListFile Read() => PlaceLists.Read(Id);
}
