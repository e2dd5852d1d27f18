/*
 * Supplies System.Text.Json metadata for TeltetecQuiz and exposes the type info for
 * TeltetecStreakInfo, all inside the partial BelrirelApiJsonContext, with documentation-comment
 * warnings turned off. For TeltetecQuiz there are two paths that describe the same members. One
 * builds a property array of typed getter and setter delegates that the serializer uses for
 * reading. The other is a writer that streams the object straight to a Utf8JsonWriter, hands
 * nested values to sibling handlers and uses the context's DateOnly type info. Adding, removing or
 * renaming a TeltetecQuiz member means changing both paths, or writing and reading stop describing
 * the same shape.
 */
#pragma warning disable CS0419,CS1574,CS1587,CS1591,CS1712
namespace Belrirel.Api.Contracts
{
    public partial class BelrirelApiJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
#nullable disable annotations // nullability of type arguments doesn't match 'JsonConverter<T>' constraint.
        /// <summary>
        /// Builds read/write metadata for the nine public TeltetecQuiz members in declaration order.
        /// The handler below only writes, so reading JSON into a TeltetecQuiz always uses these
        /// entries.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] TeltetecQuizPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array length has to equal the number of info entries that follow. Slots 0 to 8
            // are each filled exactly once, in member order, so adding a member means growing this
            // array and giving it the next index.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[9];
            
            // Converter, IgnoreCondition and NumberHandling are left null or default, so the
            // serializer takes the Guid converter and the ignore and number rules from the options
            // passed in. JsonPropertyName is null, so the JSON name comes from PropertyName after
            // the options' naming policy. For output to read back, that name needs to agree with
            // the PropName_id name the writer below uses.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid>
            {
                // These flags tell the serializer the member is a public, non-virtual property
                // rather than a field. That decides how the member is treated when property infos
                // are built.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Id,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Id = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz).GetProperty("Id", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::System.Guid), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // CreatePropertyInfo binds the values to these options. Guid is a value type, so
            // nothing is set afterwards about nullability, unlike the reference-typed members
            // further down.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            // DateOnly has no number handling or custom converter here, so its conversion depends
            // entirely on the DateOnly converter the options resolve.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.DateOnly>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).PublishDate,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).PublishDate = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PublishDate",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz).GetProperty("PublishDate", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::System.DateOnly), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
            // The AttributeProviderFactory lambdas only run when attributes are asked for. They
            // look the property up by name with DeclaredOnly, Instance and Public, and by exact
            // property type with no index parameters. Renaming Title, changing its type or moving
            // it to a base class makes the lookup return null.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Title,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Title = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Title",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz).GetProperty("Title", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);
            // Setting both flags to false marks Title as non-nullable for getting and setting.
            // When the options respect nullable annotations, serializing through this metadata
            // with a null Title, or reading a JSON null into it, throws. When they do not, these
            // flags change nothing.
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Intro,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Intro = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Intro",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz).GetProperty("Intro", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);
            // Intro follows the same non-nullable rule as Title, so a JSON null for it is rejected
            // on read when nullable annotations are respected.
            properties[3].IsGetNullable = false;
            properties[3].IsSetNullable = false;
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).AuthorId,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).AuthorId = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AuthorId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz).GetProperty("AuthorId", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::System.Guid), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // AuthorId is a Guid like Id, so it needs no nullability flags.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecAuthor>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Author,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Author = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Author",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz).GetProperty("Author", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecAuthor), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info5);
            // Author is marked non-nullable, so with annotations respected, an explicit JSON null
            // for the author object is refused when reading.
            properties[5].IsGetNullable = false;
            properties[5].IsSetNullable = false;
            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecHand>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Hands,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Hands = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Hands",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz).GetProperty("Hands", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::System.Collections.Generic.List<global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecHand>), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info6);
            // Hands is marked non-nullable. A null list is refused under annotation checks, but an
            // empty array is accepted and yields an empty list.
            properties[6].IsGetNullable = false;
            properties[6].IsSetNullable = false;
            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::System.String>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Tags,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).Tags = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Tags",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz).GetProperty("Tags", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::System.Collections.Generic.List<global::System.String>), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info7);
            // Tags gets the same non-nullable marking as Hands, which covers the list itself and
            // not its string elements.
            properties[7].IsGetNullable = false;
            properties[7].IsSetNullable = false;
            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecUserAnswer>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).UserAnswers,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz)obj).UserAnswers = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "UserAnswers",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz).GetProperty("UserAnswers", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::System.Collections.Generic.List<global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecUserAnswer>), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // UserAnswers is the only reference-typed member whose nullability flags are left at
            // their defaults. Under annotation checks a null UserAnswers is accepted while a null
            // Hands or Tags is not.
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info8);
            // The array keeps member order, which is also the order in which metadata-driven
            // writing would emit properties.
            return properties;
        }

        /// <summary>
        /// Writes a TeltetecQuiz directly to the writer without going through the property array,
        /// using the fixed member order below.
        /// </summary>
        private void TeltetecQuizSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz value)
        {
            // A null quiz becomes the JSON literal null rather than an empty object. The members
            // below are read only after this check.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }
            
            // Every one of the nine members is written unconditionally, in the same order as the
            // property array. The per-property flags above are not consulted here, so on this path
            // a null Title or Intro is written as JSON null instead of causing an error.
            writer.WriteStartObject();
            // The Guid overload writes the value as a JSON string in its standard hyphenated form,
            // under a name that is already encoded.
            writer.WriteString(PropName_id, value.Id);
            // DateOnly has no direct writer overload, so the name is written first and the value
            // is produced separately by the serializer. Moving the Serialize call ahead of this
            // line would put a value where the writer expects a name.
            writer.WritePropertyName(PropName_publishDate);
            // Passing the context's DateOnly type info makes the value use the converter resolved
            // for these options, the same one the read path uses. For example, a PublishDate of
            // March 5 is written in whatever string form that converter produces.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.PublishDate, this.DateOnly);
            writer.WriteString(PropName_title, value.Title);
            writer.WriteString(PropName_intro, value.Intro);
            // AuthorId uses the same Guid overload as Id, so both identifiers appear in the same
            // textual form.
            writer.WriteString(PropName_authorId, value.AuthorId);
            writer.WritePropertyName(PropName_author);
            // The nested author goes through its own write handler on the same writer, so its
            // whole object is written at this point within the quiz object.
            this.TeltetecAuthorSerializeHandler(writer, value.Author);
            writer.WritePropertyName(PropName_hands);
            // Each list member is written by a handler for its exact list type, and that handler
            // decides what a null list or an empty list turns into.
            this.ListTeltetecHandSerializeHandler(writer, value.Hands);
            writer.WritePropertyName(PropName_tags);
            // The tag strings are written by the handler for a list of strings, right after the
            // hands array.
            this.ListStringSerializeHandler(writer, value.Tags);
            writer.WritePropertyName(PropName_userAnswers);
            // UserAnswers comes last, so it is the final property inside the quiz object.
            this.ListTeltetecUserAnswerSerializeHandler(writer, value.UserAnswers);
            // Each WritePropertyName above has to be followed by exactly one value before the
            // object is closed. With the writer's default validation, a missing value or an
            // unbalanced end throws InvalidOperationException.
            writer.WriteEndObject();
        }
#nullable restore
        /// <summary>The JsonTypeInfo for <see cref="global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecStreakInfo"/>.</summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecStreakInfo> TeltetecStreakInfo
        {
            // The type info is resolved from Options on first access and kept in the backing
            // field. Concurrent first calls may each resolve it, and the last assignment stays.
            // The cast throws if the options resolve TeltetecStreakInfo to a different JsonTypeInfo
            // type.
            get => _TeltetecStreakInfo ?? (_TeltetecStreakInfo = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecStreakInfo>)Options.GetTypeInfo(typeof(global::Belrirel.Api.Contracts.Teltetec.Models.TeltetecStreakInfo)));
        }
    }
}
