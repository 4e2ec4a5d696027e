using System.Text.Json.Serialization;

namespace Solnolio.Core.Places;

/// <summary>
/// Source-generated JSON context for the places-list subfile family.
/// </summary>
[JsonSourceGenerationOptions(
    WriteIndented = true,
    PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(PlaceListFile))]
internal sealed partial class PlaceListJsonContext : JsonSerializerContext;
