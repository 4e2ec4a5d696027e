using System.Text.Json.Serialization;

namespace Solnolio.Core.Settings;

/// <summary>
/// Source-generated JSON serializer context for the persisted settings graph rooted at
/// <see cref="AppSettings"/>. Output is indented and uses camel-case property names.
/// </summary>
[JsonSourceGenerationOptions(
    WriteIndented = true,
    PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
[JsonSerializable(typeof(AppSettings))]
internal sealed partial class SettingsJsonContext : JsonSerializerContext
{
}
