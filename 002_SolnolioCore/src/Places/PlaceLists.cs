using System.Collections.Immutable;

namespace Solnolio.Core.Places;

/// <summary>The lists of places that have come out of Ættir, and can be imported into the Library.</summary>
public static class PlaceLists
{
    /// <summary>
    /// Every list is read once, on first use of All, to learn its country, kind and count.
    /// </summary>
    private static readonly Lazy<IReadOnlyList<PlaceList>> Lists = new(ReadLists);

    /// <summary>Every list, by country and then by kind.</summary>
    public static IReadOnlyList<PlaceList> All => Lists.Value;

    /// <summary>One list, in its own shape.</summary>
    public static PlaceListFile Read(string id)
    {
        // The resource name is the prefix, the id and ".json", so an id that names no list gives a
        // null stream and throws here rather than later.
        using var stream = typeof(PlaceLists).Assembly.GetManifestResourceStream($"Solnolio.Core.PlaceLists.{id}.json")
                           ?? throw new InvalidOperationException($"Ættir has no list of places '{id}'.");

        return PlaceListFile.Read(stream);
    }

    private static List<PlaceList> ReadLists()
    {
        const string prefix = "Solnolio.Core.PlaceLists.", suffix = ".json";

        var lists = new List<PlaceList>();

        // Only names with both the prefix and the suffix count; any other resource in the assembly
        // is passed over.
        foreach (var name in typeof(PlaceLists).Assembly.GetManifestResourceNames()
                     .Where(n => n.StartsWith(prefix, StringComparison.Ordinal) && n.EndsWith(suffix, StringComparison.Ordinal)))
        {
            // The file name, without the `.json`, names the list.
            var id = name[prefix.Length..^suffix.Length];

            var file = Read(id);

            lists.Add(new(id, file.Country, file.Kind, file.Places.Count));
        }

        // Ordinal order, so the sort does not follow the user's culture.
        return lists
            .OrderBy(l => l.Country, StringComparer.Ordinal)
            .ThenBy(l => l.Kind, StringComparer.Ordinal)
            .ToList();
    }
}
