/*
 * Supplies System.Text.Json with ready-made contract metadata, under Web defaults, for several
 * DTOs and the scalar and list types they contain: an inbox submission response, a turn-report
 * response with its nested cards, nodes, actions and summaries, a login request and a browser
 * OAuth callback payload. Each public property fetches a type's metadata through Options the first
 * time it is read and caches it in a private field. Each Create_ method builds that metadata. It
 * prefers a converter found at runtime and otherwise uses a built-in converter or an object
 * description. The extern accessors call property setters by name. The inbox response is read
 * through its Guid constructor and written by a direct handler whose output must match its
 * property metadata.
 */
namespace Belrirel.Ui
{
    /// <summary>
    /// Provides source generated serialization metadata for the DTOs used by Belrirel.Ui.
    /// </summary>
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(global::System.Text.Json.JsonSerializerDefaults.Web)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Belrirel.Ui.Features.UserLogin.Services.SolvovanLoginRequest))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData))]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "11.0.15.7004")]
    internal partial class PriteVexJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Cache slots for per-type metadata. A slot stays null until its property getter fills it
        /// with ??=, so the lookup through Options normally happens once per context.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> _Boolean;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> _Single;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> _NullableSingle;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse> _SubmitTeltetecInboxItemResponse;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction> _TurnReportAction;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportActionType> _TurnReportActionType;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard> _TurnReportCard;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportClassSplit> _TurnReportClassSplit;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportDataStatus> _TurnReportDataStatus;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportEquitySummary> _TurnReportEquitySummary;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportEvSummary> _TurnReportEvSummary;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode> _TurnReportNode;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEquity> _TurnReportPlayerEquity;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv> _TurnReportPlayerEv;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse> _TurnReportResponse;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat> _TurnReportSeat;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData> _BrowserOAuthCallbackData;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.UserLogin.Services.SolvovanLoginRequest> _SolvovanLoginRequest;
        /// <summary>
        /// Metadata is held per closed type, so each list shape gets its own slot.
        /// IReadOnlyList&lt;float&gt; and IReadOnlyList&lt;IReadOnlyList&lt;float&gt;&gt; are
        /// separate contracts even though they share the element type float.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<float>> _IReadOnlyListSingle;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction>> _IReadOnlyListTurnReportAction;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard>> _IReadOnlyListTurnReportCard;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportClassSplit>> _IReadOnlyListTurnReportClassSplit;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode>> _IReadOnlyListTurnReportNode;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEquity>> _IReadOnlyListTurnReportPlayerEquity;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv>> _IReadOnlyListTurnReportPlayerEv;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<global::System.Collections.Generic.IReadOnlyList<float>>> _IReadOnlyListIReadOnlyListSingle;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<int>> _IReadOnlyListInt32;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<string>> _IReadOnlyListString;
        /// <summary>
        /// Slots for scalar member types. _Guid covers the type of the inbox response's Id, and
        /// _String covers both plain strings and the elements of IReadOnlyList&lt;string&gt;.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid> _Guid;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> _Int32;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<long> _Int64;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string> _String;
        /// <summary>
        /// Instance members, both public and non-public. The attribute-provider lookups below pass
        /// these flags, so they find the constructor and the properties whatever their
        /// accessibility, while static members are excluded.
        /// </summary>
        private const global::System.Reflection.BindingFlags InstanceMemberBindingFlags = global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic;
        /// <summary>
        /// UnsafeAccessor binds this extern to the instance method set_Id on the type of its first
        /// parameter. The property's setter then runs directly, with no reflection, even when that
        /// setter is init-only or non-public. If no matching method exists, the call fails at
        /// runtime with MissingMethodException.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Id")]
        extern static void __set_SubmitTeltetecInboxItemResponse_Id(global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse obj, global::System.Guid value);
        /// <summary>
        /// One accessor per settable TurnReportAction property. string? on Segment and Label
        /// mirrors those properties' nullable annotations, while the other action members take
        /// non-nullable types.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Segment")]
        extern static void __set_TurnReportAction_Segment(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction obj, string? value);
        /// <summary>
        /// The enum value is passed through unchanged. Whether TurnReportActionType appears in JSON
        /// as a number or a name depends on the converter the options supply, not on this accessor.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_ActionType")]
        extern static void __set_TurnReportAction_ActionType(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction obj, global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportActionType value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Label")]
        extern static void __set_TurnReportAction_Label(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction obj, string? value);
        /// <summary>
        /// AmountBb and PercentOfPot take float, while AmountChips and BetOrdinal take int. A JSON
        /// value such as 2.5 can fill the float setters, but reading it into an int member throws a
        /// JsonException.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_AmountBb")]
        extern static void __set_TurnReportAction_AmountBb(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction obj, float value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_AmountChips")]
        extern static void __set_TurnReportAction_AmountChips(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction obj, int value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_PercentOfPot")]
        extern static void __set_TurnReportAction_PercentOfPot(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction obj, float value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_IsAllIn")]
        extern static void __set_TurnReportAction_IsAllIn(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction obj, bool value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_BetOrdinal")]
        extern static void __set_TurnReportAction_BetOrdinal(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction obj, int value);
        /// <summary>
        /// Card takes a non-nullable string and NodeId takes string?, matching the declared
        /// nullability of the two card properties.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Card")]
        extern static void __set_TurnReportCard_Card(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard obj, string value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_NodeId")]
        extern static void __set_TurnReportCard_NodeId(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard obj, string? value);
        /// <summary>
        /// DataStatus is a non-nullable enum, while EvSummary and EquitySummary below take nullable
        /// references, so a card can be populated with either summary, both, or neither.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_DataStatus")]
        extern static void __set_TurnReportCard_DataStatus(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard obj, global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportDataStatus value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_EvSummary")]
        extern static void __set_TurnReportCard_EvSummary(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard obj, global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportEvSummary? value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_EquitySummary")]
        extern static void __set_TurnReportCard_EquitySummary(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard obj, global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportEquitySummary? value);
        /// <summary>
        /// Made and Draw take int lists, Combos takes a float list and Frequencies takes a list of
        /// float lists. Each setter receives a list that the list metadata has already built.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Made")]
        extern static void __set_TurnReportClassSplit_Made(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportClassSplit obj, global::System.Collections.Generic.IReadOnlyList<int> value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Draw")]
        extern static void __set_TurnReportClassSplit_Draw(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportClassSplit obj, global::System.Collections.Generic.IReadOnlyList<int> value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Combos")]
        extern static void __set_TurnReportClassSplit_Combos(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportClassSplit obj, global::System.Collections.Generic.IReadOnlyList<float> value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Frequencies")]
        extern static void __set_TurnReportClassSplit_Frequencies(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportClassSplit obj, global::System.Collections.Generic.IReadOnlyList<global::System.Collections.Generic.IReadOnlyList<float>> value);
        /// <summary>
        /// Two accessors share the target Name set_Players. The first parameter's type
        /// (TurnReportEquitySummary here, TurnReportEvSummary next) decides which type's setter is
        /// bound. The C# method names therefore have to differ, while the Name string may repeat.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Players")]
        extern static void __set_TurnReportEquitySummary_Players(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportEquitySummary obj, global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEquity> value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Players")]
        extern static void __set_TurnReportEvSummary_Players(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportEvSummary obj, global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv> value);
        /// <summary>
        /// ExploitableForBb takes float?, so a JSON null leaves it null, and a number such as 0.25
        /// becomes 0.25f.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_ExploitableForBb")]
        extern static void __set_TurnReportEvSummary_ExploitableForBb(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportEvSummary obj, float? value);
        /// <summary>
        /// Line is a non-nullable string on TurnReportNode but string? on TurnReportResponse below.
        /// The same member name therefore carries different nullability depending on the type.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Line")]
        extern static void __set_TurnReportNode_Line(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode obj, string value);
        /// <summary>
        /// ActingPosition takes a nullable TurnReportSeat, so a node can be left without a seat.
        /// The per-player equity and EV accessors further down each take a non-nullable seat.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_ActingPosition")]
        extern static void __set_TurnReportNode_ActingPosition(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode obj, global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat? value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Actions")]
        extern static void __set_TurnReportNode_Actions(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode obj, global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction>? value);
        /// <summary>
        /// This Frequencies is nullable, unlike the one on TurnReportClassSplit. Both use the same
        /// nested float-list type, so they share that list contract.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Frequencies")]
        extern static void __set_TurnReportNode_Frequencies(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode obj, global::System.Collections.Generic.IReadOnlyList<global::System.Collections.Generic.IReadOnlyList<float>>? value);
        /// <summary>
        /// Classes takes a non-nullable list, while Actions and Frequencies on the same node take
        /// nullable ones.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Classes")]
        extern static void __set_TurnReportNode_Classes(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode obj, global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportClassSplit> value);
        /// <summary>
        /// As with Players, the shared Name set_Position is bound to TurnReportPlayerEquity here
        /// and to TurnReportPlayerEv in the next accessor, chosen by the type of the first
        /// parameter.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Position")]
        extern static void __set_TurnReportPlayerEquity_Position(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEquity obj, global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Equity")]
        extern static void __set_TurnReportPlayerEquity_Equity(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEquity obj, float value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Position")]
        extern static void __set_TurnReportPlayerEv_Position(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv obj, global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_EvBb")]
        extern static void __set_TurnReportPlayerEv_EvBb(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv obj, float value);
        /// <summary>
        /// Every TurnReportResponse accessor shown here, from NodeId through Nodes, takes a
        /// nullable value.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_NodeId")]
        extern static void __set_TurnReportResponse_NodeId(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse obj, string? value);
        /// <summary>
        /// Board is a nullable list whose elements are each a JSON string.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Board")]
        extern static void __set_TurnReportResponse_Board(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse obj, global::System.Collections.Generic.IReadOnlyList<string>? value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Line")]
        extern static void __set_TurnReportResponse_Line(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse obj, string? value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Cards")]
        extern static void __set_TurnReportResponse_Cards(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse obj, global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard>? value);
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Nodes")]
        extern static void __set_TurnReportResponse_Nodes(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse obj, global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode>? value);
        /// <summary>
        /// Username takes a non-nullable string and is paired with the Password accessor below.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Username")]
        extern static void __set_SolvovanLoginRequest_Username(global::Belrirel.Ui.Features.UserLogin.Services.SolvovanLoginRequest obj, string value);
        /// <summary>
        /// The password is part of the serialized request body. Anything that logs the serialized
        /// form of SolvovanLoginRequest would include it.
        /// </summary>
        [global::System.Runtime.CompilerServices.UnsafeAccessorAttribute(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Password")]
        extern static void __set_SolvovanLoginRequest_Password(global::Belrirel.Ui.Features.UserLogin.Services.SolvovanLoginRequest obj, string value);

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Boolean
        {
            // Looks the metadata up through Options.GetTypeInfo and keeps it in _Boolean via ??=.
            // The cast holds because the options return JsonTypeInfo<T> for the requested type T.
            // Concurrent first reads may each do the lookup, and the field keeps the last
            // assignment.
            get => _Boolean ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool>)Options.GetTypeInfo(typeof(bool));
        }

        /// <summary>
        /// Builds the bool contract for the options passed in rather than for Options, so the
        /// result belongs to whichever options instance asked for it.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Create_Boolean(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A converter that the helper finds for bool at runtime takes precedence. Only when it
            // reports none does the built-in converter below apply.
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> jsonTypeInfo))
            {
                // bool has no members to describe, so a value contract is enough: the converter
                // alone reads and writes JSON true and false.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<bool>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.BooleanConverter);
            }
            // Set on both branches, so the metadata records this context as the resolver that
            // produced it, whichever converter won.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> Single
        {
            // Same lookup-and-cache pattern as Boolean, applied to float.
            get => _Single ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float>)Options.GetTypeInfo(typeof(float));
        }

        /// <summary>
        /// Mirrors Create_Boolean with float in place of bool. Under Web defaults the options also
        /// allow numbers to be read from strings, so both 1.5 and "1.5" read as 1.5f.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> Create_Single(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<float>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> jsonTypeInfo))
            {
                // SingleConverter parses the JSON number itself. A token with no numeric form,
                // such as true, fails to read as float with a JsonException.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<float>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.SingleConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> NullableSingle
        {
            // Cached separately from Single because float? is a distinct closed type with its own
            // contract, even though it wraps the same float handling.
            get => _NullableSingle ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?>)Options.GetTypeInfo(typeof(float?));
        }

        /// <summary>
        /// Builds the float? contract. No ready-made nullable converter is named here, so one is
        /// composed from the float converter.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> Create_NullableSingle(global::System.Text.Json.JsonSerializerOptions options)
        {
            // As with bool and float, a converter found at runtime for float? wins outright, and
            // the composition below is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<float?>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> jsonTypeInfo))
            {
                // GetNullableConverter<float> yields a float? converter that delegates non-null
                // values to the float converter resolved from these options. A custom float
                // converter therefore also governs float?: JSON null maps to null, and 2.5 maps to
                // 2.5f.
                global::System.Text.Json.Serialization.JsonConverter converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<float>(options);
                // The composed converter is wrapped as a value contract, the same way the plain
                // float converter is.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<float?>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse> SubmitTeltetecInboxItemResponse
        {
            // Same ??= caching through Options, here for the object contract of the inbox
            // response, which carries its constructor and property metadata.
            get => _SubmitTeltetecInboxItemResponse ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse>)Options.GetTypeInfo(typeof(global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse));
        }

        /// <summary>
        /// Describes the inbox response as an object. Reading goes through a constructor-based
        /// creator, properties are described on demand, and writing uses a direct serialize
        /// handler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse> Create_SubmitTeltetecInboxItemResponse(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The out variable is declared nullable here, but the if block assigns it whenever the
            // helper reports no runtime converter, so it is non-null after both branches.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse>? jsonTypeInfo))
            {
                // PropertyMetadataInitializer is a callback, so the Id property metadata is built
                // when the library asks for it rather than here. The attribute-provider factory
                // looks up the Guid constructor using the non-public-inclusive flags. The empty
                // PolymorphismOptions means no type discriminator is read or written.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse>
                {
                    // No ObjectCreator is set, so deserialization always goes through the
                    // one-argument constructor. The value at args[0] is cast to Guid, so its index
                    // must stay in step with Position 0 in
                    // SubmitTeltetecInboxItemResponseCtorParamInit.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse((global::System.Guid)args[0]),
                    PropertyMetadataInitializer = _ => SubmitTeltetecInboxItemResponsePropInit(options),
                    ConstructorParameterMetadataInitializer = SubmitTeltetecInboxItemResponseCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse).GetConstructor(InstanceMemberBindingFlags, binder: null, [typeof(global::System.Guid)], modifiers: null),
                    SerializeHandler = SubmitTeltetecInboxItemResponseSerializeHandler,
                    PolymorphismOptions = new global::System.Text.Json.Serialization.Metadata.JsonPolymorphismOptions(),
                    TypeClassifierFactory = null,
                };
                // CreateObjectInfo turns the description into a JsonTypeInfo for these options.
                // The creator delegate, the parameter list and the property list must agree,
                // because the JSON value bound to Id feeds constructor argument 0.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse>(options, objectInfo);
                // Null gives the type no number handling of its own, so whatever the options
                // specify applies to its members.
                jsonTypeInfo.NumberHandling = null;
            }
            // Marks this context as the origin on both branches, matching the scalar builders.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Describes each serializable property of the inbox response. Adding a property to the DTO
        /// means growing this array, adding an info entry, and extending the serialize handler to
        /// write it.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SubmitTeltetecInboxItemResponsePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array length must equal the number of info entries assigned below. Writing to an
            // index past its end throws IndexOutOfRangeException.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[1];

            // Id is a public, non-virtual Guid property. The getter reads it directly, and the
            // setter goes through the set_Id accessor, so it works whatever that setter's
            // accessibility.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid>
            {
                // With Converter null, the Guid converter comes from the options. With
                // JsonPropertyName null, the Web naming policy turns PropertyName Id into the JSON
                // name id. With IgnoreCondition null, the options decide when Id is skipped.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse)obj).Id,
                Setter = static (obj, value) => __set_SubmitTeltetecInboxItemResponse_Id((global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse).GetProperty("Id", InstanceMemberBindingFlags, binder: null, returnType: typeof(global::System.Guid), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // CreatePropertyInfo binds the description to these options, which is why the builder
            // passes its options instance all the way down to this point.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Guid>(options, info0);

            return properties;
        }

        /// <summary>
        /// Writes the response straight to the writer without consulting the property metadata. The
        /// value is typed nullable, and a null reference is handled before any object is opened.
        /// </summary>
        private void SubmitTeltetecInboxItemResponseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse? value)
        {
            if (value is null)
            {
                // A null response becomes the JSON literal null rather than an empty object {}.
                writer.WriteNullValue();
                return;
            }

            // Every write from here to WriteEndObject must stay balanced; otherwise a validating
            // writer throws InvalidOperationException for invalid JSON structure.
            writer.WriteStartObject();
            // This fast path writes the property directly, skipping the per-property metadata in
            // SubmitTeltetecInboxItemResponsePropInit. It runs only when the active options are
            // compatible with the ones the context was built for, so the two paths must describe
            // the same shape. Under Web defaults the output is {"id":"<guid>"}, with the Guid as a
            // JSON string.
            writer.WriteString(PropName_id, value.Id);
            // Closes the object opened above. Separators and indentation are left to the writer's
            // own settings.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes the single constructor parameter. Name, ParameterType and Position must match
        /// both the constructor's signature and the args index that
        /// ObjectWithParameterizedConstructorCreator reads.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] SubmitTeltetecInboxItemResponseCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                // The name Id ties this parameter to the Id property, so the JSON value for id is
                // routed into args[0]. Under Web defaults names are matched case-insensitively, so
                // "Id" and "id" both bind. IsNullable is false because a Guid cannot hold null.
                Name = "Id",
                ParameterType = typeof(global::System.Guid),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false,
            }
        };

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction> TurnReportAction
        {
            // Same ??= caching through Options, for the turn-report action contract. The cast
            // assumes GetTypeInfo returns JsonTypeInfo<TurnReportAction> for that type.
            get => _TurnReportAction ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction>)Options.GetTypeInfo(typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction));
        }
    }
}
