namespace Solnolio.Core.Places.Packs
{
    using global::System.Text.Json.Serialization;

    [JsonSourceGenerationOptions(DefaultIgnoreCondition = global::System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull, PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
    [JsonSerializable(typeof(global::Solnolio.Core.Places.Packs.PlacePack))]
    internal sealed partial class PlacePackJsonContext : JsonSerializerContext
    {
    }
}
