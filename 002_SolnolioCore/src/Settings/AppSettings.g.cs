#pragma warning disable CS0162
#pragma warning disable CS0219
#pragma warning disable CS0414
#pragma warning disable CS8073
#pragma warning disable CS8604
#pragma warning disable CS8618
#pragma warning disable CS9264
#nullable enable annotations
#nullable disable warnings

// Suppress warnings about [Obsolete] member usage in generated code.
#pragma warning disable CS0612, CS0618

namespace Solnolio.Core.Settings
{
    /// <summary>
    /// Metadata and serialization support for <see cref="global::Solnolio.Core.Settings.SplitTemplatePane"/>.
    /// </summary>
    internal sealed partial class SettingsJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SplitTemplatePanePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties =
            [
                global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Solnolio.Core.Settings.SplitTemplatePane),
                    Converter = null,
                    Getter = static obj => ((global::Solnolio.Core.Settings.SplitTemplatePane)obj).Section,
                    Setter = static (obj, value) => ((global::Solnolio.Core.Settings.SplitTemplatePane)obj).Section = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Section",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.SplitTemplatePane).GetProperty("Section", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), [], null),
                }),
                global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Solnolio.Core.Settings.SplitTemplatePane),
                    Converter = null,
                    Getter = static obj => ((global::Solnolio.Core.Settings.SplitTemplatePane)obj).OnlyPersons,
                    Setter = static (obj, value) => ((global::Solnolio.Core.Settings.SplitTemplatePane)obj).OnlyPersons = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "OnlyPersons",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.SplitTemplatePane).GetProperty("OnlyPersons", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(bool), [], null),
                }),
                global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Solnolio.Core.Settings.SavedPanels>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Solnolio.Core.Settings.SavedPanels>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Solnolio.Core.Settings.SplitTemplatePane),
                    Converter = null,
                    Getter = static obj => ((global::Solnolio.Core.Settings.SplitTemplatePane)obj).Panels,
                    Setter = static (obj, value) => ((global::Solnolio.Core.Settings.SplitTemplatePane)obj).Panels = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Panels",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.SplitTemplatePane).GetProperty("Panels", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(global::Solnolio.Core.Settings.SavedPanels), [], null),
                }),
            ];

            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            return properties;
        }

        private void SplitTemplatePaneSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Solnolio.Core.Settings.SplitTemplatePane? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_section, value.Section);
            writer.WriteBoolean(PropName_onlyPersons, value.OnlyPersons);
            writer.WritePropertyName(PropName_panels);
            SavedPanelsSerializeHandler(writer, value.Panels);

            writer.WriteEndObject();
        }
    }
}
namespace Solnolio.Core.Settings
{
    /// <summary>
    /// Metadata and serialization support for <see cref="global::Solnolio.Core.Settings.TreeSettings"/>.
    /// </summary>
    internal sealed partial class SettingsJsonContext
    {
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Solnolio.Core.Settings.TreeSettings> Create_TreeSettings(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Solnolio.Core.Settings.TreeSettings>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Solnolio.Core.Settings.TreeSettings> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Solnolio.Core.Settings.TreeSettings>(
                    options,
                    new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Solnolio.Core.Settings.TreeSettings>
                    {
                        ObjectCreator = static () => new global::Solnolio.Core.Settings.TreeSettings(),
                        PropertyMetadataInitializer = _ => TreeSettingsPropInit(options),
                        ConstructorAttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.TreeSettings).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, [], null),
                        SerializeHandler = TreeSettingsSerializeHandler,
                    });
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
