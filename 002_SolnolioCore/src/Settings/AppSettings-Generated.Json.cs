/*
 * Describes the settings classes to System.Text.Json so they can be written and read through
 * delegates rather than through member lookup at run time. For each type, a Create_ method returns
 * its JsonTypeInfo and links the type's PropInit method and SerializeHandler method into it. The
 * PropInit method lists each property with a getter, a setter and nullability flags. The
 * SerializeHandler writes an instance straight to a Utf8JsonWriter. The AppSettings writer opens
 * the root object and hands each section to that section's writer after writing its property name,
 * so the output nests in the order of those calls. Property names come from shared PropName_
 * fields, and the two Recent lists reuse one of them.
 */
using System.Buffers;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Converters;
using System.Text.Json.Serialization.Metadata;
using System.Collections.Generic;

namespace Solnolio.Core.Settings
{
    internal sealed partial class SettingsJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes the whole settings tree as one JSON object. Version is written first as a number,
        /// then Language and LanguageFile as strings. Each section that follows is a property name
        /// and then a call to that section's writer, which emits either a nested object or a null.
        /// The writer's depth stays balanced only while each of those writers emits exactly one
        /// value.
        /// </summary>
        private void AppSettingsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Solnolio.Core.Settings.AppSettings? value)
        {
            // A null root becomes a bare JSON null rather than an empty object, the same rule each
            // writer in this class applies to its own value.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // The output order is exactly the call order below. Reordering these lines reorders
            // the file text but does not change how it is read back, because reading matches
            // properties by name, not by position.
            writer.WriteStartObject();
            // Version is written as a JSON number. With NumberHandling left null in the metadata,
            // reading it back follows whatever number rules the options set.
            writer.WriteNumber(PropName_version, value.Version);
            // WriteString turns a null string into a JSON null, so Language and LanguageFile are
            // always present in the output, even when unset.
            writer.WriteString(PropName_language, value.Language);
            writer.WriteString(PropName_languageFile, value.LanguageFile);
            // The name has to be written before the nested call, because each section writer emits
            // only a value. Without it, the writer would be asked to put a nameless value inside
            // an object.
            writer.WritePropertyName(PropName_window);
            WindowSettingsSerializeHandler(writer, value.Window);
            writer.WritePropertyName(PropName_appearance);
            AppearanceSettingsSerializeHandler(writer, value.Appearance);
            writer.WritePropertyName(PropName_workspaces);
            WorkspaceSettingsSerializeHandler(writer, value.Workspaces);
            writer.WritePropertyName(PropName_databases);
            DatabaseSettingsSerializeHandler(writer, value.Databases);
            writer.WritePropertyName(PropName_tree);
            TreeSettingsSerializeHandler(writer, value.Tree);
            writer.WritePropertyName(PropName_person);
            PersonPageSettingsSerializeHandler(writer, value.Person);
            writer.WritePropertyName(PropName_dates);
            DateSettingsSerializeHandler(writer, value.Dates);
            writer.WritePropertyName(PropName_sources);
            SourcePageSettingsSerializeHandler(writer, value.Sources);
            writer.WritePropertyName(PropName_research);
            ResearchPageSettingsSerializeHandler(writer, value.Research);
            writer.WritePropertyName(PropName_family);
            FamilyPageSettingsSerializeHandler(writer, value.Family);
            writer.WritePropertyName(PropName_media);
            MediaPageSettingsSerializeHandler(writer, value.Media);
            writer.WritePropertyName(PropName_maps);
            MapSettingsSerializeHandler(writer, value.Maps);
            writer.WritePropertyName(PropName_places);
            PlaceSettingsSerializeHandler(writer, value.Places);
            writer.WritePropertyName(PropName_placePage);
            PlacePageSettingsSerializeHandler(writer, value.PlacePage);
            writer.WritePropertyName(PropName_kinship);
            KinshipSettingsSerializeHandler(writer, value.Kinship);
            writer.WritePropertyName(PropName_characters);
            CharacterSettingsSerializeHandler(writer, value.Characters);
            writer.WritePropertyName(PropName_printing);
            PrintSettingsSerializeHandler(writer, value.Printing);
            writer.WritePropertyName(PropName_privacy);
            PrivacySettingsSerializeHandler(writer, value.Privacy);
            writer.WritePropertyName(PropName_shortcuts);
            // Shortcuts maps string keys to lists of strings and is written by a dictionary writer
            // rather than an object writer. Each key becomes a property name inside the nested
            // object.
            DictionaryStringListStringSerializeHandler(writer, value.Shortcuts);
            writer.WritePropertyName(PropName_updates);
            UpdateSettingsSerializeHandler(writer, value.Updates);
            // Closes the root object. Every nested writer has closed its own object by now, so
            // this end pairs with the single WriteStartObject above.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Returns the metadata for CharacterSettings under the given options. If the options hold
        /// a converter for this type, the converter's type info is used as is. Otherwise an object
        /// description is built from the parameterless constructor, a deferred property initializer
        /// and the direct writer below. Both paths end by recording this context as the resolver
        /// that produced the result.
        /// </summary>
        private JsonTypeInfo<global::Solnolio.Core.Settings.CharacterSettings> Create_CharacterSettings(JsonSerializerOptions options)
        {
            // When a converter for CharacterSettings is registered on the options, the description
            // below is skipped and the converter controls both reading and writing of the type.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Solnolio.Core.Settings.CharacterSettings>(options, out JsonTypeInfo<global::Solnolio.Core.Settings.CharacterSettings>? jsonTypeInfo))
            {
                // Only a parameterless constructor is supplied, so reading creates an empty
                // instance and then assigns each property found through its setter. The
                // initializer lambda ignores its argument and captures options, so the property
                // array is built against the same options as this type info. The constructor is
                // found by reflection, public or not, only when its attributes are requested.
                JsonObjectInfoValues<global::Solnolio.Core.Settings.CharacterSettings> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Solnolio.Core.Settings.CharacterSettings(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => CharacterSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.CharacterSettings).GetConstructor(
        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = CharacterSettingsSerializeHandler
                };

                // The type info is made from the description; the property array comes from the
                // initializer delegate inside it, not from code in this method.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // A null NumberHandling adds no type-level rule, so any numbers inside fall back
                // to the number handling set on the options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both paths, including the converter path, so every info returned here names
            // this context as its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds the single property entry for CharacterSettings, its Recent list of strings. The
        /// static getter and setter cast the boxed instance back to CharacterSettings, so they work
        /// only on objects of that type.
        /// </summary>
        private static JsonPropertyInfo[] CharacterSettingsPropInit(JsonSerializerOptions options)
        {
            // The array length must equal the number of slots filled below; a slot left unset
            // would stay null inside the metadata.
            var properties = new JsonPropertyInfo[1];

            JsonPropertyInfoValues<global::System.Collections.Generic.List<string>?> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.CharacterSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.CharacterSettings)obj).Recent,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.CharacterSettings)obj).Recent = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Recent",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.CharacterSettings).GetProperty("Recent", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null)
            };

            // CreatePropertyInfo merges these values with the options. PropertyName is "Recent"
            // and JsonPropertyName is null, so no explicit JSON name is given, and any naming
            // policy on the options decides the name used when reading through this metadata.
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
            // Flags Recent as not nullable in both directions. When the options respect nullable
            // annotations, a null list is refused on writing, and a JSON null for Recent is
            // refused on reading instead of being assigned.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;
            return properties;
        }

        /// <summary>
        /// Writes a CharacterSettings as an object with one member, the Recent list, which is
        /// passed on to the list-of-strings writer.
        /// </summary>
        private void CharacterSettingsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Solnolio.Core.Settings.CharacterSettings? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // PropName_recent is the same name field the DatabaseSettings writer uses, so both
            // sections write their recent list under one shared name.
            writer.WritePropertyName(PropName_recent);
            ListStringSerializeHandler(writer, value.Recent);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Same pattern as Create_CharacterSettings, for DatabaseSettings. Its metadata holds six
        /// entries: three flags, a folder string, a count and a list of recent databases.
        /// </summary>
        private JsonTypeInfo<global::Solnolio.Core.Settings.DatabaseSettings> Create_DatabaseSettings(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Solnolio.Core.Settings.DatabaseSettings>(options, out JsonTypeInfo<global::Solnolio.Core.Settings.DatabaseSettings>? jsonTypeInfo))
            {
                // Reading starts from new DatabaseSettings(), so any property missing from the
                // JSON keeps the value that constructor leaves in it.
                JsonObjectInfoValues<global::Solnolio.Core.Settings.DatabaseSettings> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Solnolio.Core.Settings.DatabaseSettings(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => DatabaseSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DatabaseSettings).GetConstructor(
        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = DatabaseSettingsSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Set after the branch so the converter path gets it too.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lists the six DatabaseSettings properties in the order the direct writer emits them.
        /// Indices 0 to 5 must stay dense, and the array size of 6 must change with any entry added
        /// or removed.
        /// </summary>
        private static JsonPropertyInfo[] DatabaseSettingsPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[6];

            // A bool cannot hold null, so this entry needs no nullability flags. A JSON null for
            // it fails to convert instead of being stored.
            JsonPropertyInfoValues<bool> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.DatabaseSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).ReopenLast,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).ReopenLast = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ReopenLast",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DatabaseSettings).GetProperty("ReopenLast", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            JsonPropertyInfoValues<bool> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.DatabaseSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).WelcomeDone,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).WelcomeDone = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "WelcomeDone",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DatabaseSettings).GetProperty("WelcomeDone", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            JsonPropertyInfoValues<bool> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.DatabaseSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).BackUpAutomatically,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).BackUpAutomatically = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "BackUpAutomatically",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DatabaseSettings).GetProperty("BackUpAutomatically", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            // SecondBackupFolder keeps the default nullability, unlike Recent below, so a null
            // folder is accepted in both directions and comes out as a JSON null.
            JsonPropertyInfoValues<string?> info3 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.DatabaseSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).SecondBackupFolder,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).SecondBackupFolder = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SecondBackupFolder",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DatabaseSettings).GetProperty("SecondBackupFolder", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            // BackupsToKeep is an int. With NumberHandling null here, a quoted value such as "5"
            // is read only if the options allow reading numbers from strings; a bare 5 always
            // works.
            JsonPropertyInfoValues<int> info4 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.DatabaseSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).BackupsToKeep,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).BackupsToKeep = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "BackupsToKeep",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DatabaseSettings).GetProperty("BackupsToKeep", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
            };

            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

            // Recent is a List<RecentDatabase>. Its getter and setter handle the list object as a
            // whole and replace it on assignment.
            JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Solnolio.Core.Settings.RecentDatabase>?> info5 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.DatabaseSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).Recent,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.DatabaseSettings)obj).Recent = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Recent",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DatabaseSettings).GetProperty("Recent", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, typeof(global::System.Collections.Generic.List<global::Solnolio.Core.Settings.RecentDatabase>), global::System.Array.Empty<global::System.Type>(), null)
            };

            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);
            // Recent is the only DatabaseSettings entry flagged not nullable, so a null list is
            // refused on writing and reading whenever the options respect nullable annotations.
            properties[5].IsGetNullable = false;
            properties[5].IsSetNullable = false;
            return properties;
        }

        /// <summary>
        /// Writes the six DatabaseSettings values in the same order as the metadata entries. For
        /// example, ReopenLast true, WelcomeDone false, BackUpAutomatically true,
        /// SecondBackupFolder null and BackupsToKeep 5 come out as true, false, true, null and 5
        /// under their names, followed by the Recent list.
        /// </summary>
        private void DatabaseSettingsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Solnolio.Core.Settings.DatabaseSettings? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteBoolean(PropName_reopenLast, value.ReopenLast);
            writer.WriteBoolean(PropName_welcomeDone, value.WelcomeDone);
            writer.WriteBoolean(PropName_backUpAutomatically, value.BackUpAutomatically);
            // A null folder is written as an explicit JSON null rather than being left out, so the
            // property is present even when no second folder is set.
            writer.WriteString(PropName_secondBackupFolder, value.SecondBackupFolder);
            // WriteNumber writes the int unquoted; a count of 0 appears as 0, not as an absent
            // property.
            writer.WriteNumber(PropName_backupsToKeep, value.BackupsToKeep);
            // Recent is the only nested value in this object, so its name is written here and the
            // list writer supplies the value.
            writer.WritePropertyName(PropName_recent);
            ListRecentDatabaseSerializeHandler(writer, value.Recent);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Same pattern for DateSettings, whose metadata describes a Normalize flag and two
        /// strings, Format and NumericOrder.
        /// </summary>
        private JsonTypeInfo<global::Solnolio.Core.Settings.DateSettings> Create_DateSettings(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Solnolio.Core.Settings.DateSettings>(options, out JsonTypeInfo<global::Solnolio.Core.Settings.DateSettings>? jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Solnolio.Core.Settings.DateSettings> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Solnolio.Core.Settings.DateSettings(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => DateSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DateSettings).GetConstructor(
        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = DateSettingsSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds three entries: one bool and two strings. Unlike SecondBackupFolder, both strings
        /// are flagged not nullable, so a null in either is refused when the options respect
        /// nullable annotations.
        /// </summary>
        private static JsonPropertyInfo[] DateSettingsPropInit(JsonSerializerOptions options)
        {
            // The size of 3 must match the slots filled below.
            var properties = new JsonPropertyInfo[3];

            // The flag is a value type and gets no nullability flags; a JSON null for it fails to
            // convert.
            JsonPropertyInfoValues<bool> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.DateSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.DateSettings)obj).Normalize,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.DateSettings)obj).Normalize = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Normalize",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DateSettings).GetProperty("Normalize", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            // Format is read and written through these delegates; the flags set after it make it
            // not nullable in both directions.
            JsonPropertyInfoValues<string?> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.DateSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.DateSettings)obj).Format,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.DateSettings)obj).Format = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Format",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DateSettings).GetProperty("Format", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
            // Applies to index 1 only, the Format entry created just above, so these lines must
            // stay next to its creation.
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            // NumericOrder is a string like Format and gets the same not-nullable flags right
            // after it is created.
            JsonPropertyInfoValues<string?> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Solnolio.Core.Settings.DateSettings),
                Converter = null,
                Getter = static obj => ((global::Solnolio.Core.Settings.DateSettings)obj).NumericOrder,
                Setter = static (obj, value) => ((global::Solnolio.Core.Settings.DateSettings)obj).NumericOrder = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "NumericOrder",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.DateSettings).GetProperty("NumericOrder", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };

            // Index 2 is the last slot, so every position in the array is filled before it is
            // returned.
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;
            return properties;
        }

        /// <summary>
        /// Writes Normalize as a boolean, then Format and NumericOrder as strings, in the same
        /// order as the metadata entries.
        /// </summary>
        private void DateSettingsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Solnolio.Core.Settings.DateSettings? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // A null Format or NumericOrder passed to WriteString comes out as a JSON null.
            writer.WriteStartObject();
            writer.WriteBoolean(PropName_normalize, value.Normalize);
            writer.WriteString(PropName_format, value.Format);
            writer.WriteString(PropName_numericOrder, value.NumericOrder);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Same pattern for FamilyPageSettings. The description links this type's property
        /// initializer and direct writer in the same way as the methods above.
        /// </summary>
        private JsonTypeInfo<global::Solnolio.Core.Settings.FamilyPageSettings> Create_FamilyPageSettings(JsonSerializerOptions options)
        {
            // A converter registered on the options for FamilyPageSettings takes precedence over
            // the description built below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Solnolio.Core.Settings.FamilyPageSettings>(options, out JsonTypeInfo<global::Solnolio.Core.Settings.FamilyPageSettings>? jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Solnolio.Core.Settings.FamilyPageSettings> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Solnolio.Core.Settings.FamilyPageSettings(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => FamilyPageSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Solnolio.Core.Settings.FamilyPageSettings).GetConstructor(
        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
         null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = FamilyPageSettingsSerializeHandler
                };

                // The resulting info uses FamilyPageSettingsPropInit, deferred through the
                // captured options, for its property list.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Recorded on both paths, as in the other Create_ methods.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
