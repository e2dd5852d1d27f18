#pragma warning disable CS1591
#pragma warning disable IDE1006

namespace Belrirel.Ui.Features.Routes;

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Belrirel.Core.Drills;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.Drills.CustomDrills;
using Belrirel.Ui.Features.Drills.LeaderboardDrills;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Routing.Serialization;
using Belrirel.Ui.Shared.Routing.Serialization.Metadata;
using Poker.Enums;

/// <summary>
/// Provides generated <see cref="RouteTypeInfo"/> instances for route state types.
/// </summary>
public static class RouteStateSerializers
{
	public static RouteTypeInfo RouteState { get; } = new()
	{
		RouteType = typeof(global::Belrirel.Ui.Shared.Routing.RouteState),
		ObjectCreator = static () => new global::Belrirel.Ui.Shared.Routing.RouteState(),
	};

	public static RouteTypeInfo QueryRouteState { get; } = new()
	{
		RouteType = typeof(global::Belrirel.Ui.Shared.Routing.QueryRouteState),
		ObjectCreator = static () => new global::Belrirel.Ui.Shared.Routing.QueryRouteState(),
	};

	[GeneratedCode("Belrirel.Ui.Generators.RouteSerializableGenerator", "1.0.0.0")]
	public static RouteTypeInfo TeltetecGameRouteState = new()
	{
		RouteType = typeof(global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState),
		ObjectCreatorWithInitializers = static args => new global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState { Id = (global::System.Guid)args[0] },
		Properties =
		[
			new RoutePropertyInfo<global::System.Guid>
			{
				IsPublic = true,
				IsRequiredInit = true,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState)o).Id,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState),
				PropertyType = typeof(global::System.Guid),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "Id",
				PropertySchemaName = "id",
			},
			new RoutePropertyInfo<int>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState)o).Hand,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState)o).Hand = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState),
				PropertyType = typeof(int),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "Hand",
				PropertySchemaName = "hand",
			},
			new RoutePropertyInfo<global::Belrirel.Ui.Features.Teltetec.TeltetecPlayMode>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState)o).PlayMode,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState)o).PlayMode = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState),
				PropertyType = typeof(global::Belrirel.Ui.Features.Teltetec.TeltetecPlayMode),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "PlayMode",
				PropertySchemaName = "playmode",
			},
		],
		PropertyInitializers =
		[
			new RoutePropertyInfo<global::System.Guid>
			{
				IsPublic = true,
				IsRequiredInit = true,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState)o).Id,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState),
				PropertyType = typeof(global::System.Guid),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "Id",
				PropertySchemaName = "id",
			},
		],
	};

	[GeneratedCode("Belrirel.Ui.Generators.RouteSerializableGenerator", "1.0.0.0")]
	public static RouteTypeInfo TeltetecHomeRouteState = new()
	{
		RouteType = typeof(global::Belrirel.Ui.Features.Routes.States.TeltetecHomeRouteState),
		ObjectCreator = static () => new global::Belrirel.Ui.Features.Routes.States.TeltetecHomeRouteState(),
		Properties =
		[
			new RoutePropertyInfo<global::System.Nullable<global::System.Guid>>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.TeltetecHomeRouteState)o).Id,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.TeltetecHomeRouteState)o).Id = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.TeltetecHomeRouteState),
				PropertyType = typeof(global::System.Nullable<global::System.Guid>),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "Id",
				PropertySchemaName = "id",
			},
			new RoutePropertyInfo<global::Belrirel.Ui.Features.Teltetec.TeltetecHomePageSteps>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.TeltetecHomeRouteState)o).CurrentStep,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.TeltetecHomeRouteState)o).CurrentStep = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.TeltetecHomeRouteState),
				PropertyType = typeof(global::Belrirel.Ui.Features.Teltetec.TeltetecHomePageSteps),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "CurrentStep",
				PropertySchemaName = "currentstep",
			},
		],
		PropertyInitializers = [],
	};

	[GeneratedCode("Belrirel.Ui.Generators.RouteSerializableGenerator", "1.0.0.0")]
	public static RouteTypeInfo CustomDrillsRouteState = new()
	{
		RouteType = typeof(global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsRouteState),
		ObjectCreator = static () => new global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsRouteState(),
		Properties =
		[
			new RoutePropertyInfo<global::Belrirel.Ui.Data.Models.Drills.DrillConfiguration>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsRouteState)o).Configuration,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsRouteState),
				PropertyType = typeof(global::Belrirel.Ui.Data.Models.Drills.DrillConfiguration),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.WhenSerializing,
				IsNullable = false,
				PropertyMemberName = "Configuration",
				PropertySchemaName = "configuration",
			},
			new RoutePropertyInfo<global::System.Nullable<global::Belrirel.Core.Drills.PreflopOrPostflop>>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsRouteState)o).StartingStreet,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsRouteState)o).StartingStreet = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsRouteState),
				PropertyType = typeof(global::System.Nullable<global::Belrirel.Core.Drills.PreflopOrPostflop>),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Always,
				IsNullable = false,
				PropertyMemberName = "StartingStreet",
				PropertySchemaName = "startingstreet",
			},
		],
		PropertyInitializers = [],
	};

	[GeneratedCode("Belrirel.Ui.Generators.RouteSerializableGenerator", "1.0.0.0")]
	public static RouteTypeInfo DrillTableRouteState = new()
	{
		RouteType = typeof(global::Belrirel.Ui.Features.Drills.DrillTableRouteState),
		ObjectCreatorWithInitializers = static args => new global::Belrirel.Ui.Features.Drills.DrillTableRouteState { DrillType = (global::Belrirel.Core.Drills.Models.DrillType)args[0], Configuration = (global::Belrirel.Ui.Data.Models.Drills.DrillConfiguration)args[1] },
		Properties =
		[
			new RoutePropertyInfo<global::Belrirel.Core.Drills.Models.DrillType>
			{
				IsPublic = true,
				IsRequiredInit = true,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).DrillType,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).DrillType = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.DrillTableRouteState),
				PropertyType = typeof(global::Belrirel.Core.Drills.Models.DrillType),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "DrillType",
				PropertySchemaName = "drilltype",
			},
			new RoutePropertyInfo<global::Belrirel.Ui.Data.Models.Drills.DrillConfiguration>
			{
				IsPublic = true,
				IsRequiredInit = true,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).Configuration,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).Configuration = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.DrillTableRouteState),
				PropertyType = typeof(global::Belrirel.Ui.Data.Models.Drills.DrillConfiguration),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "Configuration",
				PropertySchemaName = "configuration",
			},
			new RoutePropertyInfo<global::System.Collections.Generic.List<global::Belrirel.Ui.Data.Models.Drills.DrillConfiguration>>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).RotationConfigurations,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).RotationConfigurations = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.DrillTableRouteState),
				PropertyType = typeof(global::System.Collections.Generic.List<global::Belrirel.Ui.Data.Models.Drills.DrillConfiguration>),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.WhenSerializing,
				IsNullable = false,
				PropertyMemberName = "RotationConfigurations",
				PropertySchemaName = "rotationconfigurations",
			},
			new RoutePropertyInfo<global::Belrirel.Core.Drills.OpponentDrillBehavior>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).OpponentDrillBehavior,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).OpponentDrillBehavior = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.DrillTableRouteState),
				PropertyType = typeof(global::Belrirel.Core.Drills.OpponentDrillBehavior),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "OpponentDrillBehavior",
				PropertySchemaName = "opponentdrillbehavior",
			},
			new RoutePropertyInfo<global::Belrirel.Ui.Data.Models.Drills.DrillSessionConfiguration>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).SessionConfiguration,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).SessionConfiguration = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.DrillTableRouteState),
				PropertyType = typeof(global::Belrirel.Ui.Data.Models.Drills.DrillSessionConfiguration),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "SessionConfiguration",
				PropertySchemaName = "sessionconfiguration",
			},
			new RoutePropertyInfo<global::Belrirel.Core.Drills.DrillReplaySnapshot>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).ReplaySnapshot,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).ReplaySnapshot = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.DrillTableRouteState),
				PropertyType = typeof(global::Belrirel.Core.Drills.DrillReplaySnapshot),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.WhenSerializing,
				IsNullable = false,
				PropertyMemberName = "ReplaySnapshot",
				PropertySchemaName = "replaysnapshot",
			},
		],
		PropertyInitializers =
		[
			new RoutePropertyInfo<global::Belrirel.Core.Drills.Models.DrillType>
			{
				IsPublic = true,
				IsRequiredInit = true,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).DrillType,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).DrillType = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.DrillTableRouteState),
				PropertyType = typeof(global::Belrirel.Core.Drills.Models.DrillType),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "DrillType",
				PropertySchemaName = "drilltype",
			},
			new RoutePropertyInfo<global::Belrirel.Ui.Data.Models.Drills.DrillConfiguration>
			{
				IsPublic = true,
				IsRequiredInit = true,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).Configuration,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Drills.DrillTableRouteState)o).Configuration = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.DrillTableRouteState),
				PropertyType = typeof(global::Belrirel.Ui.Data.Models.Drills.DrillConfiguration),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "Configuration",
				PropertySchemaName = "configuration",
			},
		],
	};

	[GeneratedCode("Belrirel.Ui.Generators.RouteSerializableGenerator", "1.0.0.0")]
	public static RouteTypeInfo LeaderboardDrillsRouteState = new()
	{
		RouteType = typeof(global::Belrirel.Ui.Features.Drills.LeaderboardDrills.LeaderboardDrillsRouteState),
		ObjectCreator = static () => new global::Belrirel.Ui.Features.Drills.LeaderboardDrills.LeaderboardDrillsRouteState(),
		Properties =
		[
			new RoutePropertyInfo<global::System.Nullable<global::System.Guid>>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Drills.LeaderboardDrills.LeaderboardDrillsRouteState)o).SimLibraryId,
				TargetType = typeof(global::Belrirel.Ui.Features.Drills.LeaderboardDrills.LeaderboardDrillsRouteState),
				PropertyType = typeof(global::System.Nullable<global::System.Guid>),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "SimLibraryId",
				PropertySchemaName = "simlibraryid",
			},
		],
		PropertyInitializers = [],
	};

	[GeneratedCode("Belrirel.Ui.Generators.RouteSerializableGenerator", "1.0.0.0")]
	public static RouteTypeInfo DrillDayDetailRouteState = new()
	{
		RouteType = typeof(global::Belrirel.Ui.Features.Routes.States.DrillDayDetailRouteState),
		ObjectCreator = static () => new global::Belrirel.Ui.Features.Routes.States.DrillDayDetailRouteState(),
		Properties =
		[
			new RoutePropertyInfo<int>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.DrillDayDetailRouteState)o).DateDayNumber,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.DrillDayDetailRouteState)o).DateDayNumber = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.DrillDayDetailRouteState),
				PropertyType = typeof(int),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "DateDayNumber",
				PropertySchemaName = "datedaynumber",
			},
		],
		PropertyInitializers = [],
	};

	[GeneratedCode("Belrirel.Ui.Generators.RouteSerializableGenerator", "1.0.0.0")]
	public static RouteTypeInfo AggregatedReportRouteState = new()
	{
		RouteType = typeof(global::Belrirel.Ui.Features.Routes.States.AggregatedReportRouteState),
		ObjectCreator = static () => new global::Belrirel.Ui.Features.Routes.States.AggregatedReportRouteState(),
		Properties =
		[
			new RoutePropertyInfo<global::System.Nullable<global::System.Guid>>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.AggregatedReportRouteState)o).PokerSimId,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.AggregatedReportRouteState)o).PokerSimId = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.AggregatedReportRouteState),
				PropertyType = typeof(global::System.Nullable<global::System.Guid>),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "PokerSimId",
				PropertySchemaName = "pokersimid",
			},
			new RoutePropertyInfo<string>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.AggregatedReportRouteState)o).NodeId,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.AggregatedReportRouteState)o).NodeId = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.AggregatedReportRouteState),
				PropertyType = typeof(string),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "NodeId",
				PropertySchemaName = "nodeid",
			},
		],
		PropertyInitializers = [],
	};

	[GeneratedCode("Belrirel.Ui.Generators.RouteSerializableGenerator", "1.0.0.0")]
	public static RouteTypeInfo SimBrowserRouteState = new()
	{
		RouteType = typeof(global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState),
		ObjectCreator = static () => new global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState(),
		Properties =
		[
			new RoutePropertyInfo<global::System.Nullable<global::System.Guid>>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState)o).PokerSimId,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState)o).PokerSimId = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState),
				PropertyType = typeof(global::System.Nullable<global::System.Guid>),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "PokerSimId",
				PropertySchemaName = "pokersimid",
			},
			new RoutePropertyInfo<string>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState)o).NodeId,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState)o).NodeId = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState),
				PropertyType = typeof(string),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "NodeId",
				PropertySchemaName = "nodeid",
			},
			new RoutePropertyInfo<global::Belrirel.Ui.Features.Routes.States.SpotReviewContext>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState)o).SpotReview,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState)o).SpotReview = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState),
				PropertyType = typeof(global::Belrirel.Ui.Features.Routes.States.SpotReviewContext),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Never,
				IsNullable = false,
				PropertyMemberName = "SpotReview",
				PropertySchemaName = "spotreview",
			},
			new RoutePropertyInfo<global::System.Nullable<global::System.Guid>>
			{
				IsPublic = true,
				IsRequiredInit = false,
				CanSerialize = true,
				CanDeserialize = true,
				Converter = null,
				Getter = static o => ((global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState)o).CustomSolveId,
				Setter = static (o, x) => ((global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState)o).CustomSolveId = x!,
				TargetType = typeof(global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState),
				PropertyType = typeof(global::System.Nullable<global::System.Guid>),
				Ignore = global::Belrirel.Ui.Shared.Routing.Serialization.RouteIgnore.Always,
				IsNullable = false,
				PropertyMemberName = "CustomSolveId",
				PropertySchemaName = "customsolveid",
			},
		],
		PropertyInitializers = [],
	};
}
