/*
 * Supplies System.Text.Json with ready-made serialization metadata for the settings model, so
 * AppSettings and its nested AppearanceSettings are read and written through delegates rather than
 * members found at run time. Each Create_ method builds a JsonTypeInfo for one type. It first
 * defers to any converter for that type registered on the options, otherwise assembles value or
 * object metadata, and then tags the result with this context as its originating resolver. Object
 * types get a constructor delegate, a property initializer that runs lazily, and a serialize
 * handler that writes each value straight to a Utf8JsonWriter. Public accessors cache the type
 * info fetched from Options on first use, and output uses camelCase names with indentation.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Diagnostics.CodeAnalysis;



namespace Solnolio.Core.Settings
{
    [JsonSourceGenerationOptions(WriteIndented = true, PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
    [JsonSerializable(typeof(AppSettings))]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "10.0.15.3008")]
    internal sealed partial class SettingsJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Backing caches for the NullableBoolean and AppSettings accessors; each stays null until
        /// its accessor first runs and fills it.
        /// </summary>
        private JsonTypeInfo<bool?>? _NullableBoolean;
        private JsonTypeInfo<AppSettings>? _AppSettings;
        private JsonTypeInfo<Guid?>? _NullableGuid;

        /// <summary>
        /// Metadata for plain bool, the type of AppearanceSettings.ReduceMotion.
        /// </summary>
        private JsonTypeInfo<bool> Create_Boolean(JsonSerializerOptions options)
        {
            // A bool converter registered on the options at run time takes precedence; only
            // without one is the built-in BooleanConverter wired in.
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out JsonTypeInfo<bool> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<bool>(options, JsonMetadataServices.BooleanConverter);
            }

            // Set on both branches so the serializer knows this context produced the info, even
            // when a runtime converter supplied it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lazily fetches and caches the bool? metadata through Options, so repeated reads return
        /// the same instance; the cast assumes Options resolves bool? to a
        /// JsonTypeInfo&lt;bool?&gt;.
        /// </summary>
        public JsonTypeInfo<bool?> NullableBoolean => _NullableBoolean ??= (JsonTypeInfo<bool?>)Options.GetTypeInfo(typeof(bool?));

        /// <summary>
        /// Metadata for bool?, where JSON null maps to a null value instead of failing as it would
        /// for plain bool.
        /// </summary>
        private JsonTypeInfo<bool?> Create_NullableBoolean(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool?>(options, out JsonTypeInfo<bool?> jsonTypeInfo))
            {
                // The nullable converter wraps the underlying bool converter resolved from the
                // options, so a custom bool converter also shapes how bool? values are read and
                // written.
                JsonConverter converter = JsonMetadataServices.GetNullableConverter<bool>(options);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<bool?>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Metadata for double, the type of AppearanceSettings.Scale; same precedence as
        /// Create_Boolean, with the built-in DoubleConverter as fallback.
        /// </summary>
        private JsonTypeInfo<double> Create_Double(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<double>(options, out JsonTypeInfo<double> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<double>(options, JsonMetadataServices.DoubleConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes AppearanceSettings as a JSON object: a parameterless constructor creates the
        /// instance, the properties are set one by one while reading, and a dedicated handler
        /// writes them.
        /// </summary>
        private JsonTypeInfo<AppearanceSettings> Create_AppearanceSettings(JsonSerializerOptions options)
        {
            // A runtime converter registered for AppearanceSettings replaces this whole object
            // description, including the property list and the serialize handler.
            if (!TryGetTypeInfoForRuntimeCustomConverter<AppearanceSettings>(options, out JsonTypeInfo<AppearanceSettings> jsonTypeInfo))
            {
                // No parameterized constructor or constructor parameter metadata is given, so
                // deserialization needs the parameterless constructor and fills properties only
                // through their setters.
                var objectInfo = new JsonObjectInfoValues<AppearanceSettings>
                {
                    ObjectCreator = static () => new global::Solnolio.Core.Settings.AppearanceSettings(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AppearanceSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AppearanceSettingsSerializeHandler
                };

                // PropertyMetadataInitializer is a delegate, so AppearanceSettingsPropInit runs
                // only when the property list is first needed, not here.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<AppearanceSettings>(options, objectInfo);
                // default leaves number handling unset for the type, so the options' number
                // handling applies to Scale, Contrast and Dimming.
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds the property descriptions for AppearanceSettings in a fixed order that the
        /// serialize handler also follows, so both paths write properties in the same order.
        /// </summary>
        private static JsonPropertyInfo[] AppearanceSettingsPropInit(JsonSerializerOptions options)
        {
            // The size must equal the number of described properties, eleven here (indexes 0 to
            // 10); adding a property means raising it and filling the new slot, or an entry stays
            // null.
            var properties = new JsonPropertyInfo[11];

            // Each info block pairs a typed getter and setter delegate with the C# name; a null
            // JsonPropertyName lets the camelCase policy derive the JSON key, so Scale becomes
            // "scale".
            var info0 = new JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Scale,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Scale = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Scale",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.Scale), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(double), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // CreatePropertyInfo combines the values with the options, so a null Converter here
            // means the converter for double is resolved from the options.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<double>(options, info0);

            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Theme,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Theme = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Theme",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.Theme), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Theme is a string, so JSON null is representable; the two flags below record it as
            // non-nullable for both reading and writing.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            // The flags take effect only when the options enable nullable annotation checks; then
            // writing a null Theme or reading "theme": null throws instead of passing null
            // through.
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            // Colors is the one property with an explicit JSON name, so it reads and writes under
            // "style" and not the camelCase "colors"; a document with a "colors" key leaves Colors
            // at its constructed value.
            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Colors,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Colors = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Colors",
                JsonPropertyName = "style",
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.Colors), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Same non-nullable string handling as Theme, applied to the "style" key.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;

            // Contrast and Dimming are int, so they need no nullability flags; a JSON null for
            // them fails on reading because int cannot hold null.
            var info3 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Contrast,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Contrast = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Contrast",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.Contrast), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(int), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Like Scale, no per-property number handling is set, so with default options a quoted
            // number such as "40" is rejected for Contrast.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<int>(options, info3);

            var info4 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Dimming,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Dimming = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Dimming",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.Dimming), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(int), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo<int>(options, info4);

            var info5 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Corners,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Corners = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Corners",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.Corners), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Corners, Depth, TextFont, HeadingFont and AppName repeat the Theme pattern:
            // camelCase key from the C# name and both nullability flags set to false.
            properties[5] = JsonMetadataServices.CreatePropertyInfo<string>(options, info5);
            properties[5].IsGetNullable = false;
            properties[5].IsSetNullable = false;

            var info6 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Depth,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).Depth = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Depth",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.Depth), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo<string>(options, info6);
            properties[6].IsGetNullable = false;
            properties[6].IsSetNullable = false;

            var info7 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).TextFont,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).TextFont = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "TextFont",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.TextFont), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[7] = JsonMetadataServices.CreatePropertyInfo<string>(options, info7);
            properties[7].IsGetNullable = false;
            properties[7].IsSetNullable = false;

            var info8 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).HeadingFont,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).HeadingFont = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "HeadingFont",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.HeadingFont), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[8] = JsonMetadataServices.CreatePropertyInfo<string>(options, info8);
            properties[8].IsGetNullable = false;
            properties[8].IsSetNullable = false;

            // ReduceMotion uses the bool metadata; only true and false are accepted, with no null
            // and no quoted form.
            var info9 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).ReduceMotion,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).ReduceMotion = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ReduceMotion",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.ReduceMotion), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(bool), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[9] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info9);

            var info10 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.AppearanceSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).AppName,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.AppearanceSettings)obj).AppName = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AppName",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppearanceSettings).GetProperty(nameof(global::Solnolio.Core.Settings.AppearanceSettings.AppName), global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Last slot; index 10 is the eleventh entry, which fills the array sized at 11.
            properties[10] = JsonMetadataServices.CreatePropertyInfo<string>(options, info10);
            properties[10].IsGetNullable = false;
            properties[10].IsSetNullable = false;

            // The array order becomes the property order in the object metadata.
            return properties;
        }

        /// <summary>
        /// Writes an AppearanceSettings directly with the writer, using cached property-name fields
        /// and skipping the per-property metadata.
        /// </summary>
        private void AppearanceSettingsSerializeHandler(Utf8JsonWriter writer, AppearanceSettings? value)
        {
            // A null reference becomes a JSON null literal and not an empty object, so a null
            // nested AppearanceSettings round-trips as null.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            // Keys are written in the same order as the property array; Scale 1.5 and Theme "dark"
            // begin the object as {"scale":1.5,"theme":"dark",...}.
            writer.WriteStartObject();
            writer.WriteNumber(PropName_scale, value.Scale);
            writer.WriteString(PropName_theme, value.Theme);
            // Colors is written under the "style" key, matching its JSON name in the metadata; a
            // changed JSON name must be changed in both places.
            writer.WriteString(PropName_style, value.Colors);
            writer.WriteNumber(PropName_contrast, value.Contrast);
            writer.WriteNumber(PropName_dimming, value.Dimming);
            writer.WriteString(PropName_corners, value.Corners);
            writer.WriteString(PropName_depth, value.Depth);
            writer.WriteString(PropName_textFont, value.TextFont);
            writer.WriteString(PropName_headingFont, value.HeadingFont);
            // WriteBoolean emits a bare true or false, which the bool converter reads back.
            writer.WriteBoolean(PropName_reduceMotion, value.ReduceMotion);
            // A string property that is null here is written by WriteString as a JSON null; the
            // non-nullable flags do not check values on this path.
            writer.WriteString(PropName_appName, value.AppName);

            // Closes the object opened above; every property is always written and none is skipped
            // for holding a default value.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Same lazy caching as NullableBoolean: the first access asks Options for the AppSettings
        /// metadata and later accesses reuse it.
        /// </summary>
        public JsonTypeInfo<AppSettings> AppSettings => _AppSettings ??= (JsonTypeInfo<AppSettings>)Options.GetTypeInfo(typeof(AppSettings));

        /// <summary>
        /// Describes the root AppSettings type in the same way as AppearanceSettings: parameterless
        /// constructor, lazily built property list, and a dedicated serialize handler.
        /// </summary>
        private JsonTypeInfo<AppSettings> Create_AppSettings(JsonSerializerOptions options)
        {
            // A converter for AppSettings registered on the options at run time takes over the
            // whole root object.
            if (!TryGetTypeInfoForRuntimeCustomConverter<AppSettings>(options, out JsonTypeInfo<AppSettings> jsonTypeInfo))
            {
                // As with AppearanceSettings, no constructor parameters are described, so reading
                // creates the object with its parameterless constructor and then assigns
                // properties through setters.
                var objectInfo = new JsonObjectInfoValues<AppSettings>
                {
                    ObjectCreator = static () => new global::Solnolio.Core.Settings.AppSettings(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AppSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.AppSettings).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AppSettingsSerializeHandler
                };

                // AppSettingsPropInit runs only when the property list is first requested, through
                // the initializer delegate.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<AppSettings>(options, objectInfo);
                // Leaves number handling to the options, as for AppearanceSettings.
                jsonTypeInfo.NumberHandling = default;
            }

            // Marks this context as the source of the AppSettings metadata, whichever branch
            // produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
