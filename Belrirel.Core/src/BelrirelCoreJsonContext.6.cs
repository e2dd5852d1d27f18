/*
 * Builds the System.Text.Json property metadata for PostflopSimInfo, so the context can read and
 * write that model through fixed, strongly typed accessors instead of finding its members by
 * reflection. PostflopSimInfoPropInit takes the serializer options and returns one
 * JsonPropertyInfo per property, 18 in all. Each entry is made in two steps: a
 * JsonPropertyInfoValues<T> record names the property, its declaring type and its getter and
 * setter, then JsonMetadataServices.CreatePropertyInfo binds that record to the options. Three
 * entries are then marked non-nullable, and one entry has no setter, so it is written but never
 * read back.
 */
#nullable enable
using System;
using Belrirel.Core.Drills;

namespace Belrirel.Core
{
    public partial class BelrirelCoreJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Must get the same options instance that owns the resulting type metadata, because
        /// CreatePropertyInfo ties each property to those options. Naming policy, ignore rules,
        /// number handling and converter lookup all come from there, since every entry below leaves
        /// those settings null. The method keeps no state of its own, so each call builds a new
        /// array.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] PostflopSimInfoPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The length must equal the number of slots filled below, indices 0 through 17, one
            // per property. When no property overrides the order, the serializer writes properties
            // in this index order, so Id comes first and CommonPostflopLine last in the JSON
            // object.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[18];

            // Guid is a non-nullable value type, so a JSON null for Id fails on read, and a
            // missing "Id" key leaves whatever value the object was constructed with. The default
            // Guid converter writes and reads the hyphenated string form.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid>
            {
                // The four flags mark a public, non-virtual CLR property and not a field. The
                // getter and setter are static lambdas that capture nothing and cast the untyped
                // instance to PostflopSimInfo, so they only work on objects of that type. A null
                // converter, ignore condition and number handling defer to the options. A null
                // JsonPropertyName means the JSON key comes from PropertyName through the options'
                // naming policy: with a camel-case policy, "Id" becomes "id". The attribute
                // factory finds the property by name and exact type only when attributes are
                // requested.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).Id,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).Id = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Guid), global::System.Array.Empty<global::System.Type>(), null),
            };
            // CreatePropertyInfo<Guid> turns the description into a live JsonPropertyInfo bound to
            // the options. The type argument must match the one used on the JsonPropertyInfoValues
            // record, or the typed getter and setter would not line up with the converter chosen
            // for the property.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Guid>(options, info0);

            // Because PokerSimId is a nullable Guid, a JSON null on read sets it to no value, and
            // writing an unset value emits null, unless the options' default ignore condition
            // drops null values on write.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<global::System.Guid>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).PokerSimId,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).PokerSimId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PokerSimId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("PokerSimId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Nullable<global::System.Guid>), global::System.Array.Empty<global::System.Type>(), null),
            };
            // The Nullable<Guid> type argument makes the serializer use a converter that wraps the
            // Guid converter and adds handling for null.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<global::System.Guid>>(options, info1);

            // StorageLocation is a project type from Belrirel.Core.Shared. With Converter set to
            // null, its converter comes from the options or from the type's own metadata. If it is
            // an enum, it is written as its numeric value unless the options register a string
            // enum converter.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Core.Shared.StorageLocation>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).StorageLocation,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).StorageLocation = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "StorageLocation",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("StorageLocation", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Core.Shared.StorageLocation), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 2 keeps the declaration position for StorageLocation, between PokerSimId and
            // Path in the output order.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Core.Shared.StorageLocation>(options, info2);

            // Path is a string, so it is copied straight between the JSON string token and the
            // property, with no conversion.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).Path,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).Path = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Path",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("Path", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // The two flag settings that follow override the default nullability that
            // CreatePropertyInfo gives this string property.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info3);
            // Setting IsGetNullable to false marks Path as non-nullable when the value is read
            // from the object. When the options enforce nullable annotations, serializing an
            // instance whose Path is null throws and does not write "Path": null.
            properties[3].IsGetNullable = false;
            // Setting IsSetNullable to false applies the same rule on read: when nullable
            // annotations are enforced, a JSON null for "Path" is rejected and is not stored. A
            // missing "Path" key is a different case, because the setter is then never called.
            properties[3].IsSetNullable = false;

            // SaveType comes from Poker.Solvers.UniversalSolver. The JSON form of the property and
            // the property type share the same name, so only the naming policy decides how the key
            // appears.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Poker.Solvers.UniversalSolver.SaveType>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).SaveType,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).SaveType = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SaveType",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("SaveType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Poker.Solvers.UniversalSolver.SaveType), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Like every other entry, slot 4 has no custom converter, so the options decide how
            // SaveType values look in JSON.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Poker.Solvers.UniversalSolver.SaveType>(options, info4);

            // FileType stores a SimFileType. The property name differs from the type name, and the
            // JSON key is always derived from the property name, "FileType".
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Poker.Solvers.UniversalSolver.SimFileType>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).FileType,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).FileType = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FileType",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("FileType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Poker.Solvers.UniversalSolver.SimFileType), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 5 completes the group of three storage-related values (StorageLocation,
            // SaveType and FileType) that sit between Path and the table settings in the output.
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Poker.Solvers.UniversalSolver.SimFileType>(options, info5);

            // TableSize is an int read from a JSON number. Because NumberHandling is null, a
            // quoted value such as "6" is rejected unless the options allow reading numbers from
            // strings, and a number such as 6.5 fails instead of being truncated.
            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).TableSize,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).TableSize = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TableSize",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("TableSize", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };
            // CreatePropertyInfo<int> gives the property the built-in Int32 converter, so values
            // outside the int range fail on read.
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info6);

            // StartingStacksInBb holds a List<float>. On read, the serializer builds a new list
            // from the JSON array and hands it to the setter, so a document with [100, 100] ends
            // with a two-element list and any list that was already there is replaced.
            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<float>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).StartingStacksInBb,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).StartingStacksInBb = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "StartingStacksInBb",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("StartingStacksInBb", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<float>), global::System.Array.Empty<global::System.Type>(), null),
            };
            // The List<float> type argument makes the serializer handle the collection with its
            // list converter, which reads each element through the float converter.
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<float>>(options, info7);
            // As with Path, the getter side is marked non-nullable, so when nullable annotations
            // are enforced an instance whose list is null cannot be serialized.
            properties[7].IsGetNullable = false;
            // The setter side is marked non-nullable too, so "StartingStacksInBb": null in the
            // input fails under enforced annotations. An empty array is still accepted and gives
            // an empty list.
            properties[7].IsSetNullable = false;

            // Ante and the four settings after it are single-precision floats. Because
            // NumberHandling is null, NaN or infinity in any of them makes serialization throw
            // unless the options allow named floating-point literals.
            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).Ante,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).Ante = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Ante",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("Ante", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };
            // A JSON number with more precision than a float can hold is rounded to the nearest
            // float on read. For example, 0.1 is stored as the float nearest to it.
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<float>(options, info8);

            // SmallBlind uses the same float handling as Ante. Nothing in this metadata relates it
            // to BigBlind or checks the order of the two values.
            var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).SmallBlind,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).SmallBlind = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SmallBlind",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("SmallBlind", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 9 places SmallBlind directly before BigBlind in the output.
            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<float>(options, info9);

            // BigBlind is written as a plain JSON number. It is not scaled or converted relative
            // to the stack sizes that StartingStacksInBb holds.
            var info10 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).BigBlind,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).BigBlind = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "BigBlind",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("BigBlind", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };
            // CreatePropertyInfo<float> binds BigBlind to the float converter that the options
            // supply.
            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<float>(options, info10);

            // RakePercent is stored exactly as it appears in the JSON. The metadata does not check
            // its range, so it accepts whatever number the input gives.
            var info11 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).RakePercent,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).RakePercent = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RakePercent",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("RakePercent", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 11 and slot 12 keep the two rake settings next to each other in the output
            // order.
            properties[11] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<float>(options, info11);

            // RakeCap is another float with no range check here. A value of 0 in the JSON is read
            // and stored as 0 like any other number.
            var info12 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).RakeCap,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).RakeCap = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RakeCap",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("RakeCap", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };
            // CreatePropertyInfo<float> for RakeCap completes the five float entries, slots 8
            // through 12.
            properties[12] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<float>(options, info12);

            // Position1 and Position2 share the type AbsolutePosition. Because Converter is null,
            // both get the same converter from the options, so they always use the same JSON form.
            var info13 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Poker.Enums.AbsolutePosition>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).Position1,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).Position1 = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Position1",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("Position1", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Poker.Enums.AbsolutePosition), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 13 places Position1 before Position2, and the two are read and written
            // independently. This metadata does not check whether they are equal.
            properties[13] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Poker.Enums.AbsolutePosition>(options, info13);

            // Position2 has its own getter and setter lambdas, so reading or writing it does not
            // touch Position1.
            var info14 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Poker.Enums.AbsolutePosition>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).Position2,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).Position2 = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Position2",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("Position2", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Poker.Enums.AbsolutePosition), global::System.Array.Empty<global::System.Type>(), null),
            };
            // The type argument here must stay AbsolutePosition, the same as on the info14 record,
            // to keep the typed accessors consistent.
            properties[14] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Poker.Enums.AbsolutePosition>(options, info14);

            // StraddleType is stored in a property with the same name. As with the other
            // non-primitive types, how its values appear in JSON depends only on the options.
            var info15 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Poker.Enums.StraddleType>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).StraddleType,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).StraddleType = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "StraddleType",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("StraddleType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Poker.Enums.StraddleType), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 15 binds StraddleType to the options, just before the two string line entries.
            properties[15] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Poker.Enums.StraddleType>(options, info15);

            // PreflopLine is a string property with both a getter and a setter, so unlike
            // CommonPostflopLine after it, it takes part in both writing and reading.
            var info16 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).PreflopLine,
                Setter = static (obj, value) => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).PreflopLine = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PreflopLine",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("PreflopLine", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // After this call, the same pair of non-nullable flags used for Path is applied to
            // PreflopLine.
            properties[16] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info16);
            // When nullable annotations are enforced, serializing an instance whose PreflopLine is
            // null throws.
            properties[16].IsGetNullable = false;
            // When nullable annotations are enforced, a JSON null for "PreflopLine" is rejected on
            // read.
            properties[16].IsSetNullable = false;

            var info17 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                // CommonPostflopLine has a getter but its Setter is null, so it is written on
                // serialization unless the options ignore read-only properties, and any value for
                // it in incoming JSON is skipped on read. Unlike the other three reference-typed
                // entries, it keeps its default nullability flags.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Sims.Models.PostflopSimInfo)obj).CommonPostflopLine,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CommonPostflopLine",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo).GetProperty("CommonPostflopLine", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 17 is the last one filled. After this, every index from 0 to 17 holds a bound
            // property, and none is left null.
            properties[17] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info17);

            return properties;
        }
    }
}
