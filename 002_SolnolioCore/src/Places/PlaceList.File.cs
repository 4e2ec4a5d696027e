using System.Text.Json;
using System.Text.Json.Serialization;

namespace Solnolio.Core.Places;

/// <summary>A list of places and where they are, read from <c>solnolio-places</c> JSON.</summary>
public sealed class PlaceListFile
{
    /// <summary>
    /// JsonRequired makes a file without a format field fail to deserialize, even though the
    /// property has a default.
    /// </summary>
    [JsonRequired] public string Format { get; set; } = "solnolio-places";
    public int Version { get; set; } = 1;

    /// <summary>The country code every entry is placed under.</summary>
    public string Country { get; set; } = "";
    /// <summary>The kind of place in it — städer, socknar.</summary>
    public string Kind { get; set; } = "";
    /// <summary>Where the list is drawn from, for anyone reading it.</summary>
    public string? Attribution { get; set; }
    /// <summary>When it was pulled, so a source that changed afterwards is visible as changed.</summary>
    public DateTimeOffset? Retrieved { get; set; }
    public List<PlaceListEntry> Places { get; set; } = new();

    public static PlaceListFile Read(Stream stream)
    {
        PlaceListFile? list;
        try
        {
            list = JsonSerializer.Deserialize(stream, PlaceListJsonContext.Default.PlaceListFile);
        }
        catch (JsonException ex)
        {
            // Malformed JSON is rethrown as invalid data, so callers catch one exception type for
            // any unreadable list.
            throw new InvalidDataException("Not a list of places.", ex);
        }
        // A missing or differing format, or a version above 1, is refused rather than read in
        // part.
        if (list is null || list.Format != "solnolio-places" || list.Version > 1)
            throw new InvalidDataException("Not a list of places this version of Ættir reads.");
        // Missing lists read as empty ones.
        list.Places ??= new();
        foreach (var place in list.Places)
            place.Names ??= new();
        return list;
    }
}

/// <summary>One place on a list, with its names and where it lies.</summary>
public sealed class PlaceListEntry
{
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public List<PlaceListName> Names { get; set; } = new();
    /// <summary>The id of the place it lies in, where it is part of a larger one.</summary>
    public string? Within { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string? Wikidata { get; set; }
    public string? Link { get; set; }
}

/// <summary>A name a place is called by, and the language that name is in.</summary>
public sealed class PlaceListName
{
    public string Name { get; set; } = "";
    public string Language { get; set; } = "";
}
