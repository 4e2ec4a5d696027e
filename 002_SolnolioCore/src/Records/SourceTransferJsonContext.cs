namespace Solnolio.Core.Records
{
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(WriteIndented = true, PropertyNamingPolicy = global::System.Text.Json.Serialization.JsonKnownNamingPolicy.CamelCase, DefaultIgnoreCondition = global::System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Solnolio.Core.Records.SourceTransferFile))]
    internal sealed partial class SourceTransferJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
