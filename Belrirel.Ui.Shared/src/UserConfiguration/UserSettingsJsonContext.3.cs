/*
 * Describes to System.Text.Json how to read and write each persisted member of UserSettings, using
 * fixed getter and setter delegates instead of finding members at run time. UserSettingsPropInit
 * takes the serializer options and returns one JsonPropertyInfo for each of the 23 members.
 * Whatever an entry leaves null or default (converter, JSON name, ignore rule, number handling) is
 * settled by those options. The nine scalar members (indexes 0 to 8) accept null wherever their
 * type allows it. The fourteen nested settings sections (9 to 22) are marked non-nullable in both
 * directions. The method keeps no state, so each call builds a new array against the options it is
 * given.
 */
namespace Belrirel.Ui.Shared.UserConfiguration {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Text.Json.Nodes;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;


    internal partial class UserSettingsJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Allocates the array, fills each slot with CreatePropertyInfo&lt;T&gt; and a
        /// JsonPropertyInfoValues&lt;T&gt; that names the member and supplies its accessors, marks
        /// the section-typed slots non-nullable, and returns the array. When reading, JSON keys are
        /// matched by name, so a settings file lists its keys in any order. When writing, members
        /// come out in array order, because no entry sets its own Order. Two members with the same
        /// effective JSON name would collide in the type's metadata, so each PropertyName here is
        /// distinct.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] UserSettingsPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The length of 23 matches the indexes filled below, 0 through 22. Adding a member to
            // UserSettings means growing this length and adding a slot with the next index.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[23];

            // Version is an int, read and written as a plain JSON number. A value outside the int
            // range, such as 3000000000, fails to read instead of wrapping around. If the key is
            // absent, Version keeps whatever value the UserSettings instance had after
            // construction; the same holds for every member below.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                // These three flags describe the member as a public, non-virtual property. Every
                // entry in this method repeats them unchanged.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Version,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Version = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Version",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Version", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            });

            // LocalRevisionNumber is a 64-bit integer. Values up to 9223372036854775807 round-trip
            // as bare JSON numbers; a larger number, or a quoted one under default number
            // handling, fails to read.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<long>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).LocalRevisionNumber,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).LocalRevisionNumber = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "LocalRevisionNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("LocalRevisionNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long), global::System.Array.Empty<global::System.Type>(), null),
            });

            // RngMode is an enum from the Belrirel.Core.Shared namespace. With no converter set
            // here, the enum converter comes from the options. Without a string-enum converter
            // registered, it is written and read as its underlying number, so reordering the
            // enum's members changes what stored numbers mean.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Core.Shared.RngMode>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Core.Shared.RngMode>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).RngMode,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).RngMode = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "RngMode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("RngMode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Core.Shared.RngMode), global::System.Array.Empty<global::System.Type>(), null),
            });

            // BetSizeDisplayMode follows the same enum rules as RngMode. Whether the file holds
            // numbers or names depends only on the converters registered in the options, not on
            // anything in this entry.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Options.BetSizeDisplayMode>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Options.BetSizeDisplayMode>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).BetSizeDisplayMode,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).BetSizeDisplayMode = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "BetSizeDisplayMode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("BetSizeDisplayMode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Options.BetSizeDisplayMode), global::System.Array.Empty<global::System.Type>(), null),
            });

            // The JSON key is "CardStyle", while the value's type is CardRendererKind. Renaming
            // the property changes the stored key and leaves older files with an unmatched key.
            // Renaming the enum type leaves the key unchanged.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Options.CardRendererKind>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Options.CardRendererKind>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).CardStyle,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).CardStyle = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "CardStyle",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("CardStyle", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Options.CardRendererKind), global::System.Array.Empty<global::System.Type>(), null),
            });

            // A nullable Guid. When null, it is written as JSON null unless the options' ignore
            // condition drops null values. When present, it is read from a JSON string. A JSON
            // null read back sets the property to null rather than failing.
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Guid?>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).PreviousSimLibraryId,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).PreviousSimLibraryId = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PreviousSimLibraryId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("PreviousSimLibraryId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Guid?), global::System.Array.Empty<global::System.Type>(), null),
            });

            // Same nullable Guid handling as PreviousSimLibraryId. Neither Guid entry is flagged
            // non-nullable, so null stays legal in both directions even when the options enforce
            // nullable annotations.
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Guid?>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).PreviousPokerSimId,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).PreviousPokerSimId = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PreviousPokerSimId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("PreviousPokerSimId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Guid?), global::System.Array.Empty<global::System.Type>(), null),
            });

            // A bool accepts only the JSON literals true and false; a quoted "true" or a number
            // fails to read. If the key is absent, the property keeps the value it had after
            // construction.
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).IsFirstLaunch,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).IsFirstLaunch = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "IsFirstLaunch",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("IsFirstLaunch", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            });

            // A string member with no non-nullable flags, so a null value is written as JSON null
            // and JSON null reads back as null. Any JSON string is accepted, including an empty
            // one.
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).LastEmailUsedForLogin,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).LastEmailUsedForLogin = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "LastEmailUsedForLogin",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("LastEmailUsedForLogin", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            });

            // LocalSolver is the first nested section, stored as a JSON object under its key. Its
            // own members are described by the metadata for LocalSolverSettings, resolved through
            // the options. Because no object-creation handling is set here, the options decide
            // between two outcomes. By default a new section object is built and assigned through
            // the setter, replacing the existing one. Under Populate, the existing instance is
            // filled in place instead.
            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.LocalSolverSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.LocalSolverSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).LocalSolver,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).LocalSolver = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "LocalSolver",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("LocalSolver", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.LocalSolverSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // When the options respect nullable annotations, writing a UserSettings whose
            // LocalSolver is null throws instead of emitting JSON null. Without that option, this
            // flag does not block null.
            properties[9].IsGetNullable = false;
            // The read-side counterpart. Under the same option, a file containing "LocalSolver":
            // null is rejected instead of leaving the property null, so code reading the section
            // after load does not meet a null from the file.
            properties[9].IsSetNullable = false;

            // Colors is a ColorSettings section under the key "Colors". It follows the same
            // pattern as LocalSolver: the options decide whether a new object replaces the old
            // one, and the flags below forbid null in both directions.
            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Colors,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Colors = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Colors",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Colors", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Same paired non-nullable flags as LocalSolver. They only take effect when the
            // options enforce nullable annotations.
            properties[10].IsGetNullable = false;
            properties[10].IsSetNullable = false;

            // The Browser section maps the JSON object under "Browser" to BrowserSettings. Its
            // nested keys are matched by the metadata for BrowserSettings, not by this entry.
            properties[11] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.BrowserSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.BrowserSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Browser,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Browser = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Browser",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Browser", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.BrowserSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Marked non-nullable for both writing and reading, like every section from index 9
            // onward.
            properties[11].IsGetNullable = false;
            properties[11].IsSetNullable = false;

            // The Drills section holds a DrillSettings object. A file that lacks the "Drills" key
            // leaves the section as the instance the UserSettings object was constructed with.
            properties[12] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.DrillSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.DrillSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Drills,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Drills = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Drills",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Drills", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.DrillSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Same non-nullable pair as the other sections.
            properties[12].IsGetNullable = false;
            properties[12].IsSetNullable = false;

            // Teltetec is keyed by its property name as it stands; its section follows the same
            // replace-on-read and non-nullable rules as LocalSolver.
            properties[13] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings>
            {
                // These flags match every other entry. Only the type, accessors and name strings
                // differ for this section.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Teltetec,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Teltetec = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Teltetec",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Teltetec", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            properties[13].IsGetNullable = false;
            properties[13].IsSetNullable = false;

            // The Animation section is stored under "Animation" as an AnimationSettings object,
            // handled like the other sections.
            properties[14] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.AnimationSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.AnimationSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Animation,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Animation = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Animation",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Animation", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.AnimationSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Under enforced nullable annotations, a null Animation section fails both when
            // writing and when reading.
            properties[14].IsGetNullable = false;
            properties[14].IsSetNullable = false;

            // The Sound section is a SoundSettings object under "Sound", handled like the other
            // sections.
            properties[15] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.SoundSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.SoundSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Sound,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Sound = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Sound",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Sound", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.SoundSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Same non-nullable pair. Whether it is enforced depends on the options, not on this
            // entry.
            properties[15].IsGetNullable = false;
            properties[15].IsSetNullable = false;

            // The PlayerInsights section is a PlayerInsightsSettings object; the key is
            // "PlayerInsights", the CLR property name.
            properties[16] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.PlayerInsightsSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.PlayerInsightsSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).PlayerInsights,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).PlayerInsights = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PlayerInsights",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("PlayerInsights", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.PlayerInsightsSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Non-nullable in both directions, like the other sections.
            properties[16].IsGetNullable = false;
            properties[16].IsSetNullable = false;

            // The JSON key is "Reports", while the value's type is ReportSettings, so changing the
            // type name does not affect stored files.
            properties[17] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ReportSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ReportSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Reports,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Reports = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Reports",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Reports", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ReportSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Same non-nullable pair as the sections above.
            properties[17].IsGetNullable = false;
            properties[17].IsSetNullable = false;

            // The Server section is a ServerSettings object under "Server". Like every member
            // here, it is written and read with no extra handling, just as the options give it.
            properties[18] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ServerSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ServerSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Server,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Server = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Server",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Server", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ServerSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Non-nullable under enforced annotations, like every section.
            properties[18].IsGetNullable = false;
            properties[18].IsSetNullable = false;

            // The Experimental section is an ExperimentalSettings object under "Experimental",
            // with the same section handling.
            properties[19] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ExperimentalSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ExperimentalSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Experimental,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Experimental = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Experimental",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Experimental", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ExperimentalSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Same non-nullable pair as the other sections.
            properties[19].IsGetNullable = false;
            properties[19].IsSetNullable = false;

            // The JSON key is "FeatureFlags", while the value's type is FeatureFlagOverrides. The
            // key follows the property name, not the type name.
            properties[20] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.FeatureFlagOverrides>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.FeatureFlagOverrides>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).FeatureFlags,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).FeatureFlags = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "FeatureFlags",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("FeatureFlags", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.FeatureFlagOverrides), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Non-nullable in both directions, like the other sections.
            properties[20].IsGetNullable = false;
            properties[20].IsSetNullable = false;

            // The Onboarding section is an OnboardingSettings object under "Onboarding", handled
            // like the sections above.
            properties[21] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.OnboardingSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.OnboardingSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Onboarding,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Onboarding = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Onboarding",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Onboarding", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.OnboardingSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Same non-nullable pair as the other sections.
            properties[21].IsGetNullable = false;
            properties[21].IsSetNullable = false;

            // Paywall fills index 22, the last of the 23 slots, and is therefore the last member
            // written. A new member added after it needs index 23 and a larger array.
            properties[22] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.PaywallSettings>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.PaywallSettings>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.Configs.UserSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Paywall,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.Configs.UserSettings)obj).Paywall = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Paywall",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.Configs.UserSettings).GetProperty("Paywall", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.PaywallSettings), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Closes out the sections: all fourteen, indexes 9 to 22, carry both non-nullable
            // flags.
            properties[22].IsGetNullable = false;
            properties[22].IsSetNullable = false;

            // Returned in index order, which is the order members appear in written JSON.
            return properties;
        }
    }
}
