/*
 * Supplies System.Text.Json metadata for a turn-report response, its per-player entries and seat
 * enum, and a browser OAuth callback payload, so these types can be read and written from fixed
 * member descriptions instead of by discovering members through reflection. Each public
 * JsonTypeInfo property fetches its type's metadata once from the context's options and keeps it
 * in a private field. The Create_ methods build that metadata for a given options instance,
 * falling back to a converter the options already supply for the type. Property initializers pair
 * each JSON member with a typed getter and a setter that calls the property's set accessor by
 * name. Serialize handlers write camel-case names straight to a Utf8JsonWriter in a fixed order.
 */
#pragma warning disable CS0162 // Unreachable code (due to compile-time constant propagation of switch labels)
namespace Belrirel.Ui {

    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Belrirel.Ui.Features.UserLogin.Services.SolvovanLoginRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData))]
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptions(global::System.Text.Json.JsonSerializerDefaults.Web)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "11.0.15.7004")]
    internal partial class PriteVexJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Backing caches for the lazily resolved TurnReportResponse, TurnReportSeat and
        /// BrowserOAuthCallbackData properties below; each stays null until its property is first
        /// read, and later reads return the stored instance.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse> _TurnReportResponse;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat> _TurnReportSeat;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData> _BrowserOAuthCallbackData;

        /// <summary>
        /// Binds at runtime to the set_Position accessor of TurnReportPlayerEv by name, so the
        /// Setter delegate in TurnReportPlayerEvPropInit can assign Position whatever the
        /// accessibility of that setter, with no reflection call per assignment.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessor(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Position")]
        static extern void __set_TurnReportPlayerEv_Position(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv obj, global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat value);

        /// <summary>
        /// Same binding for EvBb; the float value passes through unchanged, so what deserialization
        /// read is exactly what the property receives.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessor(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_EvBb")]
        static extern void __set_TurnReportPlayerEv_EvBb(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv obj, float value);

        /// <summary>
        /// Accessor used by the NodeId setter in TurnReportResponsePropInit; the Board, Line, Cards
        /// and Nodes accessors below follow the same pattern, one per settable member of
        /// TurnReportResponse.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessor(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_NodeId")]
        static extern void __set_TurnReportResponse_NodeId(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse obj, string value);

        /// <summary>
        /// Board is taken as the read-only list interface, so whatever list object the reader
        /// builds is stored as is.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessor(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Board")]
        static extern void __set_TurnReportResponse_Board(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse obj, global::System.Collections.Generic.IReadOnlyList<string> value);

        [global::System.Runtime.CompilerServices.UnsafeAccessor(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Line")]
        static extern void __set_TurnReportResponse_Line(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse obj, string value);

        /// <summary>
        /// Cards and Nodes are likewise stored as read-only list interfaces of their element types.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessor(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Cards")]
        static extern void __set_TurnReportResponse_Cards(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse obj, global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard> value);

        [global::System.Runtime.CompilerServices.UnsafeAccessor(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Nodes")]
        static extern void __set_TurnReportResponse_Nodes(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse obj, global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode> value);

        /// <summary>
        /// Names are encoded once into JsonEncodedText so each write can emit them without escaping
        /// them again. They are camel-case to match the Web defaults on the context, which also
        /// derive the metadata names from the C# property names; if one of these strings changed,
        /// the direct writers and the descriptor path would produce different member names.
        /// </summary>
        private static readonly global::System.Text.Json.JsonEncodedText PropName_nodeId = global::System.Text.Json.JsonEncodedText.Encode("nodeId");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_line = global::System.Text.Json.JsonEncodedText.Encode("line");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_position = global::System.Text.Json.JsonEncodedText.Encode("position");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_evBb = global::System.Text.Json.JsonEncodedText.Encode("evBb");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_board = global::System.Text.Json.JsonEncodedText.Encode("board");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_cards = global::System.Text.Json.JsonEncodedText.Encode("cards");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_nodes = global::System.Text.Json.JsonEncodedText.Encode("nodes");

        /// <summary>
        /// Metadata for the card element type used inside TurnReportResponse.Cards; this property
        /// has no cache field or lazy getter here and is read as a plain get-only property.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard> TurnReportCard { get; }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode> TurnReportNode { get; }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv> TurnReportPlayerEv { get; }

        /// <summary>
        /// Builds the two member descriptors for TurnReportPlayerEv, Position then EvBb, against
        /// the options passed in. Each getter casts the object argument and reads the property;
        /// each setter casts it and calls the matching accessor declared above. CreatePropertyInfo
        /// binds each descriptor to those options.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] TurnReportPlayerEvPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Converter null leaves the converter choice to the options, which for TurnReportSeat
            // means its enum metadata. JsonPropertyName null means the JSON name comes from
            // PropertyName through the options' naming policy, so under Web defaults Position is
            // read and written as position.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat>
            {
                // AttributeProviderFactory is a lambda, so the reflection lookup runs only when
                // attribute data is requested; it matches by name, public or non-public instance
                // binding, the property type and an empty index list, so only the plain property
                // matches and an indexer cannot.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv)obj).Position,
                Setter = static (obj, value) => __set_TurnReportPlayerEv_Position((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Position",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv).GetProperty("Position", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat), global::System.Array.Empty<global::System.Type>(), null),
            };

            // EvBb is a float. With NumberHandling null it follows the options' number handling;
            // under Web defaults that also lets a quoted number such as "2.5" be read into it.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv)obj).EvBb,
                Setter = static (obj, value) => __set_TurnReportPlayerEv_EvBb((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EvBb",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv).GetProperty("EvBb", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };

            // The order of this array is the order the members appear in the type's metadata.
            return new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[]
            {
                global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat>(options, info0),
                global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<float>(options, info1),
            };
        }

        /// <summary>
        /// Writes a TurnReportPlayerEv directly as an object with position first and evBb second,
        /// without going through the descriptors built above; for example an entry with EvBb 1.5
        /// ends with "evBb":1.5 after the position value.
        /// </summary>
        private void TurnReportPlayerEvSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv value)
        {
            // A null entry is written as the JSON literal null rather than as an object, and
            // nothing else is written for it.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            // Start and end calls must stay paired; any early return between them would leave the
            // writer inside an unfinished object.
            writer.WriteStartObject();
            // Position needs a separate WritePropertyName because its value comes from a nested
            // serializer call that writes only a value.
            writer.WritePropertyName(PropName_position);
            // The enum is written through the TurnReportSeat metadata, so it uses the same
            // converter the options resolve for that enum; the first call here also fills the
            // TurnReportSeat cache.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.Position, TurnReportSeat);
            // WriteNumber writes the name and the float as a bare JSON number in one call.
            writer.WriteNumber(PropName_evBb, value.EvBb);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The first read asks the options for TurnReportResponse metadata and casts it to the
        /// typed form; later reads return the cached field without asking again.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse> TurnReportResponse
        {
            get => _TurnReportResponse ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse>)base.Options.GetTypeInfo(typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse));
        }

        /// <summary>
        /// Builds TurnReportResponse metadata for the given options. When those options supply a
        /// custom converter for the type, TryGetTypeInfoForRuntimeCustomConverter returns metadata
        /// around it and the object description below is skipped, so that converter wins over the
        /// members listed here.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse> Create_TurnReportResponse(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse> jsonTypeInfo))
            {
                // Describes a class created through its parameterless constructor with members
                // assigned afterward; ConstructorParameterMetadataInitializer is null because no
                // constructor arguments are bound from JSON. The member initializer captures
                // options, so members are built against the same options as the type.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse>
                {
                    // Static lambda with no captures; reading JSON always starts from a fresh
                    // instance, never a reused one.
                    ObjectCreator = static () => new global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => TurnReportResponsePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = TurnReportResponseSerializeHandler,
                    PolymorphismOptions = new global::System.Text.Json.Serialization.Metadata.JsonPolymorphismOptions(),
                    TypeClassifierFactory = null,
                };

                // CreateObjectInfo combines the description and the options into the typed
                // metadata used for both reading and writing.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse>(options, objectInfo);
                // Null means no type-level override, so numbers inside this type follow the
                // options' setting.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both branches, so the metadata records this context as its source even when
            // it wraps a custom converter from the options.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds the five member descriptors in the order NodeId, Board, Line, Cards, Nodes. Each
        /// descriptor is typed by the property's declared type, so the list members are read
        /// through converters for the read-only list interfaces, and each setter hands the result
        /// to its accessor above.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] TurnReportResponsePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse)obj).NodeId,
                Setter = static (obj, value) => __set_TurnReportResponse_NodeId((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "NodeId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse).GetProperty("NodeId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Board's elements are strings, so reading it needs no further element metadata.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.IReadOnlyList<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse)obj).Board,
                Setter = static (obj, value) => __set_TurnReportResponse_Board((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Board",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse).GetProperty("Board", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.IReadOnlyList<string>), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Line is a second string member; its descriptor mirrors NodeId apart from name,
            // getter and setter.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse)obj).Line,
                Setter = static (obj, value) => __set_TurnReportResponse_Line((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Line",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse).GetProperty("Line", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Cards elements use whatever metadata the options resolve for TurnReportCard.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse)obj).Cards,
                Setter = static (obj, value) => __set_TurnReportResponse_Cards((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Cards",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse).GetProperty("Cards", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard>), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Nodes elements use whatever metadata the options resolve for TurnReportNode.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse)obj).Nodes,
                Setter = static (obj, value) => __set_TurnReportResponse_Nodes((global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Nodes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse).GetProperty("Nodes", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode>), global::System.Array.Empty<global::System.Type>(), null),
            };

            // IsGetNullable and IsSetNullable false mark NodeId as non-nullable. When the options
            // respect nullable annotations, a null from the getter on write or a JSON null for the
            // setter on read raises an error instead of passing null through; otherwise the flags
            // have no effect.
            var propertyInfo0 = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            propertyInfo0.IsGetNullable = false;
            propertyInfo0.IsSetNullable = false;

            // Same non-null marking for Board.
            var propertyInfo1 = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.IReadOnlyList<string>>(options, info1);
            propertyInfo1.IsGetNullable = false;
            propertyInfo1.IsSetNullable = false;

            // Same non-null marking for Line.
            var propertyInfo2 = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);
            propertyInfo2.IsGetNullable = false;
            propertyInfo2.IsSetNullable = false;

            // Same non-null marking for Cards.
            var propertyInfo3 = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard>>(options, info3);
            propertyInfo3.IsGetNullable = false;
            propertyInfo3.IsSetNullable = false;

            // Nodes is created inline without setting those flags, so it keeps the library's
            // default nullability for its type.
            return new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[]
            {
                propertyInfo0,
                propertyInfo1,
                propertyInfo2,
                propertyInfo3,
                global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode>>(options, info4),
            };
        }

        /// <summary>
        /// Writes a TurnReportResponse directly in the fixed order nodeId, board, line, cards,
        /// nodes. For example a response with NodeId "root" and Line "k" begins
        /// {"nodeId":"root","board": and writes "line":"k" after the board value.
        /// </summary>
        private void TurnReportResponseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse value)
        {
            // A null response is written as the JSON literal null and no members follow.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // WriteString with a null string writes a JSON null for that member rather than
            // skipping it, so nodeId is always present in the output.
            writer.WriteString(PropName_nodeId, value.NodeId);
            // The name is written first so that what the list handler writes becomes the value of
            // board.
            writer.WritePropertyName(PropName_board);
            IReadOnlyListStringSerializeHandler(writer, value.Board);
            // Line follows board, so reordering these calls changes the member order in the
            // output.
            writer.WriteString(PropName_line, value.Line);
            // Cards and nodes follow the same name-then-value pattern as board, each through its
            // own list handler.
            writer.WritePropertyName(PropName_cards);
            IReadOnlyListTurnReportCardSerializeHandler(writer, value.Cards);
            writer.WritePropertyName(PropName_nodes);
            IReadOnlyListTurnReportNodeSerializeHandler(writer, value.Nodes);
            // Closes the object opened above; it must come after the last member is written.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Lazily fetched and cached like TurnReportResponse; TurnReportPlayerEvSerializeHandler
        /// reads it for every Position it writes.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat> TurnReportSeat
        {
            get => _TurnReportSeat ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat>)base.Options.GetTypeInfo(typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat));
        }

        /// <summary>
        /// Builds TurnReportSeat as value metadata with no members, using the enum converter
        /// GetEnumConverter returns for these options, unless the options bring their own converter
        /// for the enum.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat> Create_TurnReportSeat(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat>(options));
            }

            // Recorded on both branches, as in the object builders.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lazily fetched and cached from the options like the other properties, for the
        /// BrowserOAuthCallbackData type nested in LoginService.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData> BrowserOAuthCallbackData
        {
            get => _BrowserOAuthCallbackData ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData>)base.Options.GetTypeInfo(typeof(global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData));
        }

        /// <summary>
        /// Same shape as Create_TurnReportResponse: creation through the parameterless constructor,
        /// a member list built on demand by BrowserOAuthCallbackDataPropInit, and
        /// BrowserOAuthCallbackDataSerializeHandler as the direct writer, all unless the options
        /// supply a custom converter.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData> Create_BrowserOAuthCallbackData(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData> jsonTypeInfo))
            {
                // The initializer captures options, so this type's members are bound to the same
                // options instance as the type itself.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData>
                {
                    // The constructor lookup in ConstructorAttributeProviderFactory also asks for
                    // the parameterless instance constructor, matching the creator used here.
                    ObjectCreator = static () => new global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => BrowserOAuthCallbackDataPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = BrowserOAuthCallbackDataSerializeHandler,
                    PolymorphismOptions = new global::System.Text.Json.Serialization.Metadata.JsonPolymorphismOptions(),
                    TypeClassifierFactory = null,
                };

                // Typed metadata built from the description and the options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData>(options, objectInfo);
                // No type-level number handling, so this type follows the options' setting.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set whether the metadata came from a runtime custom converter or from the
            // description above.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore CS0162 // Unreachable code (due to compile-time constant propagation of switch labels)
