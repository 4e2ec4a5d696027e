/*
 * Models a place pack, which holds a country's division types and divisions with their naming
 * periods, stored as gzip-compressed JSON. Read decompresses a stream and deserializes it through
 * a source-generated serializer context. ReadBuiltIn applies Read to each embedded resource ending
 * in .pack.gz. PackDivision adds derived views of its periods and a test for overlap with a year
 * range.
 */
namespace Solnolio.Core.Places.Packs;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

public sealed class PlacePack
{
    public required string Country { get; init; }

    public required string Version { get; init; }

    public string? Attribution { get; init; }

    public required IReadOnlyList<PackType> Types { get; init; }

    public required IReadOnlyList<PackDivision> Divisions { get; init; }

    public static PlacePack Read(Stream stream)
    {
        using GZipStream gzip = new(stream, CompressionMode.Decompress);

        // A JSON null document deserializes to null, which becomes an exception instead of a
        // return value.
        return JsonSerializer.Deserialize(gzip, PlacePackJsonContext.Default.PlacePack) ?? throw new InvalidDataException("The place pack is empty.");
    }

    public static IReadOnlyList<PlacePack> ReadBuiltIn()
    {
        Assembly assembly = typeof(PlacePack).Assembly;
        List<PlacePack> packs = new();

        // Sorting names ordinally gives a stable pack order whatever order the manifest lists
        // resources in.
        foreach (string name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".pack.gz", StringComparison.Ordinal)).Order(StringComparer.Ordinal))
        {
            using Stream stream = assembly.GetManifestResourceStream(name) ?? throw new InvalidDataException($"Missing resource {name}.");
            packs.Add(Read(stream));
        }

        return packs;
    }

    /// <summary>
    /// Packs whose JSON omits coverage or unions keep these empty lists.
    /// </summary>
    public IReadOnlyList<PackCoverage> Coverage { get; init; } = Array.Empty<PackCoverage>();

    public IReadOnlyList<PackUnion> Unions { get; init; } = Array.Empty<PackUnion>();
}

public sealed record PackType
{
    public PackType(string Id, string Label, string English, int Level, string Hierarchy, bool Historical, IReadOnlyList<string> Words)
    {
        this.Id = Id;
        this.Label = Label;
        this.English = English;
        this.Level = Level;
        this.Hierarchy = Hierarchy;
        this.Historical = Historical;
        this.Words = Words;
    }

    public string Id { get; init; }

    public string Label { get; init; }

    public string English { get; init; }

    public int Level { get; init; }

    public string Hierarchy { get; init; }

    public bool Historical { get; init; }

    public IReadOnlyList<string> Words { get; init; }

    /// <summary>
    /// Defaults to true when the value is not set, since the constructor does not take it.
    /// </summary>
    public bool Shown { get; init; } = true;
}

public sealed record PackDivision
{
    public PackDivision(string Id, IReadOnlyList<PackPeriod> Periods, IReadOnlyList<PackName> OtherNames, double? Latitude, double? Longitude, IReadOnlyList<string> Successors)
    {
        this.Id = Id;
        this.Periods = Periods;
        this.OtherNames = OtherNames;
        this.Latitude = Latitude;
        this.Longitude = Longitude;
        this.Successors = Successors;
    }

    public string Id { get; init; }

    public IReadOnlyList<PackPeriod> Periods { get; init; }

    public IReadOnlyList<PackName> OtherNames { get; init; }

    public double? Latitude { get; init; }

    public double? Longitude { get; init; }

    public IReadOnlyList<string> Successors { get; init; }

    [JsonIgnore]
    public PackPeriod? Current => Periods.Count > 0 && Periods[^1].End is null ? Periods[^1] : null;

    [JsonIgnore]
    public PackPeriod Latest => Periods[^1];

    public IReadOnlyList<string> Origins { get; init; } = Array.Empty<string>();

    /// <summary>
    /// These setters turn an explicit null, including a JSON null, into an empty list, so these
    /// three properties never return null.
    /// </summary>
    public IReadOnlyList<string> SuccessorsAbroad { get; init => field = value ?? Array.Empty<string>(); } = Array.Empty<string>();

    public IReadOnlyList<string> OriginsAbroad { get; init => field = value ?? Array.Empty<string>(); } = Array.Empty<string>();

    public IReadOnlyList<PackGap> Gaps { get; init => field = value ?? Array.Empty<PackGap>(); } = Array.Empty<PackGap>();

    /// <summary>
    /// With no bounds every division matches; otherwise a period matches if it starts no later than
    /// max and either has no End or ends no earlier than min. A 1900–1950 period with min 1940 and
    /// max 2000 matches, but with min 1960 it does not.
    /// </summary>
    public bool ExistedDuring(int? min, int? max) => (min is null && max is null) || Periods.Any(p => (max is null || p.Start <= max) && (min is null || p.End is null || p.End >= min));
}
