// Stand-in for the product's API server, which can't be had here: drill configurations and hands with their change feeds, stats and leaderboards
using System.Text.Json;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Core.Scoring;
using Belrirel.Core.Sims.Models;

namespace Belrirel.Api.Server;

using Results = Microsoft.AspNetCore.Http.Results;

public sealed partial class Api
{
    private const string LeaderboardDrillsDaily = "drills.leaderboard.daily";

    /// <summary>
    /// The rows changed after the cursor (a sequence number; none reads from the start), oldest
    /// first; the next cursor is the last row's number.
    /// </summary>
    private static ChangesPage<T> PageOf<T>(IEnumerable<Change<T>> rows, string? cursor, int? pageSize)
    {
        var after = long.TryParse(cursor, out var c) ? c : 0;
        var pending = rows.Where(r => r.Sequence > after).OrderBy(r => r.Sequence).ToList();
        var page = pending.Take(Math.Clamp(pageSize ?? 100, 1, 500)).ToList();
        var now = DateTime.UtcNow;
        return new ChangesPage<T>
        {
            Items = page.Select(r => r.Item).ToList(),
            HasMore = pending.Count > page.Count,
            NextCursor = (page.Count > 0 ? page[^1].Sequence : after).ToString(),
            ServerTime = now,
            SyncedThrough = pending.Count > page.Count ? null : now,
        };
    }

    private static void Changed<T>(State state, List<Change<T>> rows, Change<T> row)
    {
        row.Sequence = ++state.Sequence;
        if (!rows.Contains(row))
            rows.Add(row);
    }

    private static Change<DrillConfigurationDto>? LiveConfiguration(UserState user, Guid id)
        => user.Configurations.FirstOrDefault(c => c.Item.Id == id && !c.Item.IsDeleted);

    public void MapDrills(RouteGroupBuilder api)
    {
        api.MapGet("v2/drills/configurations/changes", (HttpContext context, string? cursor, int? pageSize) =>
            store.Read(s => PageOf(s.Users.TryGetValue(UserOf(context), out var u) ? u.Configurations : [], cursor, pageSize)));

        api.MapGet("v2/drills/configurations/{id:guid}", (HttpContext context, Guid id) =>
            store.Read(s => LiveConfiguration(s.User(UserOf(context)), id)) is { } row
                ? Results.Json(new GetDrillConfigurationResponse(row.Item))
                : Results.NotFound());

        api.MapPost("v2/drills/configurations", (HttpContext context, CreateDrillConfigurationRequest request) => store.Write(s =>
        {
            var user = s.User(UserOf(context));
            // A repeated create (same client id) answers with the configuration it made the first time.
            if (request.ClientConfigId is { } clientId && user.Configurations.FirstOrDefault(c => c.Item.ClientConfigId == clientId) is { } made)
                return new CreateDrillConfigurationResponse(made.Item.Id, made.Item.CreatedOn, made.Item.UpdatedOn);
            var now = DateTime.UtcNow;
            var configuration = new DrillConfigurationDto
            {
                Id = Guid.NewGuid(), CreatedOn = now, UpdatedOn = now, ClientConfigId = request.ClientConfigId, Name = request.Name,
                SimLibraryId = request.SimLibraryId, PokerSimIds = request.PokerSimIds, ForcedNodeId = request.ForcedNodeId,
                HeroPosition = request.HeroPosition, VillainPosition = request.VillainPosition, EndPoint = request.EndPoint,
                IsPostflop = request.IsPostflop, PreflopHands = request.PreflopHands, FlopFilter = request.FlopFilter,
            };
            Changed(s, user.Configurations, new Change<DrillConfigurationDto> { Item = configuration });
            return new CreateDrillConfigurationResponse(configuration.Id, now, now);
        }));

        api.MapPut("v2/drills/configurations/{id:guid}", (HttpContext context, Guid id, UpdateDrillConfigurationRequest request) => store.Write(s =>
        {
            var user = s.User(UserOf(context));
            if (LiveConfiguration(user, id) is not { } row)
                return Results.NotFound();
            var c = row.Item;
            (c.SimLibraryId, c.HeroPosition, c.VillainPosition, c.EndPoint, c.Name, c.PokerSimIds, c.IsPostflop, c.ForcedNodeId, c.PreflopHands, c.FlopFilter)
                = (request.SimLibraryId, request.HeroPosition, request.VillainPosition, request.EndPoint, request.Name, request.PokerSimIds,
                   request.IsPostflop, request.ForcedNodeId, request.PreflopHands, request.FlopFilter);
            c.UpdatedOn = DateTime.UtcNow;
            Changed(s, user.Configurations, row);
            return Results.Json(new UpdateDrillConfigurationResponse(c.CreatedOn, c.UpdatedOn));
        }));

        api.MapDelete("v2/drills/configurations/{id:guid}", (HttpContext context, Guid id) => store.Write(s =>
        {
            var user = s.User(UserOf(context));
            if (LiveConfiguration(user, id) is not { } row)
                return Results.NotFound();
            row.Item.IsDeleted = true;
            row.Item.UpdatedOn = DateTime.UtcNow;
            Changed(s, user.Configurations, row);
            return Results.NoContent();
        }));

        api.MapPost("v2/drills/hands", (HttpContext context, SubmitDrillHandsRequest request) =>
        {
            // Each leaderboard drill (session) counts once a day against the plan's limit.
            foreach (var session in request.Hands.Where(h => h.DrillType == DrillType.Leaderboard).Select(h => h.SessionId).Distinct())
                if (Use(context, LeaderboardDrillsDaily, session.ToString()!) is { } refusal)
                    return refusal;
            return Results.Json(store.Write(s => Submit(s, s.User(UserOf(context)), request)));
        });

        api.MapGet("v2/drills/hands/changes", (HttpContext context, string? cursor, int? pageSize) =>
            store.Read(s => PageOf(s.Users.TryGetValue(UserOf(context), out var u) ? u.Hands : [], cursor, pageSize)));

        api.MapGet("v2/drills/hands/stats", (HttpContext context) => store.Read(s =>
        {
            var userId = UserOf(context);
            var hands = (s.Users.TryGetValue(userId, out var u) ? u.Hands : []).Select(h => h.Item).Where(h => !h.IsDeleted).ToList();
            return new GetDrillStatsResponse(new DrillUserStats
            {
                Id = Guid.TryParse(userId, out var id) ? id : Guid.Empty,
                TotalHands = hands.Count,
                TotalCorrectHands = hands.Count(h => !h.IsIncorrect),
                AvgAccuracy = hands.Count > 0 ? hands.Average(h => h.AvgAccuracy) : 0,
                AvgEvDiff = hands.Count > 0 ? hands.Average(h => h.AvgEvDiff) : 0,
                LastUpdated = hands.Count > 0 ? hands.Max(h => h.UpdatedOn ?? h.PlayedAt) : DateTime.MinValue,
            });
        }));

        api.MapGet("v2/drills/hands/{id:guid}", (HttpContext context, Guid id) =>
            store.Read(s => s.User(UserOf(context)).Hands.FirstOrDefault(h => h.Item.Id == id && !h.Item.IsDeleted)) is { } row
                // The detail is the row without its sync fields: copied through their shared JSON names.
                ? Results.Json(new GetDrillHandResponse { Found = true, Hand = JsonSerializer.Deserialize(
                    JsonSerializer.SerializeToUtf8Bytes(row.Item, BelrirelApiJsonContext.Default.DrillHandHistory), BelrirelApiJsonContext.Default.DrillHandHistoryDetail) })
                : Results.NotFound());

        api.MapDelete("v2/drills/hands/{id:guid}", (HttpContext context, Guid id) => store.Write(s =>
        {
            var user = s.User(UserOf(context));
            if (user.Hands.FirstOrDefault(h => h.Item.Id == id && !h.Item.IsDeleted) is not { } row)
                return Results.NotFound();
            row.Item.IsDeleted = true;
            row.Item.UpdatedOn = DateTime.UtcNow;
            Changed(s, user.Hands, row);
            return Results.NoContent();
        }));

        MapLeaderboards(api);
    }

    private static SubmitDrillHandsResponse Submit(State state, UserState user, SubmitDrillHandsRequest request)
    {
        List<SubmittedDrillHand> submitted = [];
        foreach (var h in request.Hands)
        {
            // A hand sent again (same client id) is not stored twice.
            if (h.ClientHandId is { } clientId && user.Hands.FirstOrDefault(x => x.Item.ClientHandId == clientId) is { } stored)
            {
                submitted.Add(new SubmittedDrillHand(clientId, stored.Item.Id,
                    stored.Item.IsDeleted ? DrillHandSubmitOutcome.AlreadyDeleted : DrillHandSubmitOutcome.AlreadyStored));
                continue;
            }

            var id = Guid.NewGuid();
            var now = DateTime.UtcNow;
            var hand = new DrillHandHistory
            {
                Id = id, ServerHandId = id, ClientHandId = h.ClientHandId, SessionId = h.SessionId, SimLibraryId = h.SimLibraryId,
                PokerSimId = h.PokerSimId, DrillType = h.DrillType, StartingNodeId = h.StartingNodeId, EndingNodeId = h.EndingNodeId,
                HeroPosition = h.HeroPosition, HeroCards = h.HeroCards, Board = h.Board, VillainCards = h.VillainCards,
                AvgAccuracy = h.AvgAccuracy, AvgEvDiff = h.AvgEvDiff, HandScore = h.HandScore, IsIncorrect = h.IsIncorrect,
                Street = h.Street, PlayedAt = h.PlayedAt, CreatedOn = now, UpdatedOn = now, IsSynced = true,
                Decisions = h.Decisions.Select(d => new DrillHandDecision
                {
                    Id = Guid.NewGuid(), DrillHandHistoryId = id, NodeId = d.NodeId, EvDiffBb = d.EvDiffBb, Accuracy = d.Accuracy,
                    ActionRating = d.ActionRating, HeroAction = d.HeroAction, SolverAction = d.SolverAction, IsIncorrect = d.IsIncorrect,
                    IsFirstAttempt = d.IsFirstAttempt, PotSizeBb = d.PotSizeBb, SolverFrequency = d.SolverFrequency,
                    DecisionOrder = d.DecisionOrder, Rng = d.Rng, BoardSnapshot = d.BoardSnapshot,
                }).ToList(),
            };
            Changed(state, user.Hands, new Change<DrillHandHistory> { Item = hand });
            submitted.Add(new SubmittedDrillHand(h.ClientHandId ?? id, id, DrillHandSubmitOutcome.Stored));
        }

        var storedNow = submitted.Where(x => x.Outcome == DrillHandSubmitOutcome.Stored).ToList();
        return new SubmitDrillHandsResponse(storedNow.Count, storedNow.Select(x => x.ServerHandId).ToList(), submitted);
    }

    /// <summary>Everyone's leaderboard hands in a library: score = the sum of hand scores, one drill per session.</summary>
    private List<(string UserId, LeaderboardPlayer Player)> Standings(Guid simLibraryId) => store.Read(s => s.Users
        .Select(u => (UserId: u.Key, Hands: u.Value.Hands.Select(h => h.Item)
            .Where(h => h.DrillType == DrillType.Leaderboard && h.SimLibraryId == simLibraryId && !h.IsDeleted).ToList(), User: u.Value))
        .Where(u => u.Hands.Count > 0 && auth.ById(u.UserId) is not null)
        .Select(u => (u.UserId, Player: new LeaderboardPlayer
        {
            Username = u.User.Username ?? auth.ById(u.UserId)!.Username ?? auth.ById(u.UserId)!.Email,
            AvatarUrl = u.User.Avatar ?? auth.ById(u.UserId)!.Avatar,
            Score = (int)Math.Round(u.Hands.Sum(h => h.HandScore ?? 0)),
            TotalDrillCount = u.Hands.Select(h => h.SessionId).Distinct().Count(),
        }))
        .OrderByDescending(u => u.Player.Score)
        .Select((u, i) => { u.Player.Rank = i + 1; return u; })
        .ToList());

    private void MapLeaderboards(RouteGroupBuilder api)
    {
        api.MapGet("v2/drills/leaderboards", () =>
            new DrillLeaderboardsResponse(data.Load<List<SimLibrary>>("sims/libraries.json")
                .Where(l => data.Load<List<Guid>>("leaderboards.json").Contains(l.Id)).ToList(), 1));

        api.MapGet("v2/drills/leaderboards/{simLibraryId:guid}/players/{count:int?}", (Guid simLibraryId, int? count) =>
            new DrillLeaderboardPlayersResponse(Standings(simLibraryId).Select(u => u.Player).Take(count ?? int.MaxValue).ToList()));

        api.MapGet("v2/drills/leaderboards/{simLibraryId:guid}/me", (HttpContext context, Guid simLibraryId) =>
            Standings(simLibraryId).FirstOrDefault(u => u.UserId == UserOf(context)) is { Player: { } me } ? Results.Json(me) : Results.NotFound());

        api.MapGet("v2/drills/leaderboards/eligibility", (HttpContext context) =>
        {
            var limit = CapabilitiesOf(UserOf(context)).FirstOrDefault(c => c.Capability == LeaderboardDrillsDaily);
            return new CanPlayLeaderboardResponse { CanPlay = limit is null || limit.Limit is null || limit.Remaining > 0, RemainingPlays = limit?.Remaining ?? 0 };
        });

        api.MapGet("v2/drills/leaderboards/best-performance", () => new GetUsersBestLeaderboardPerformanceResponse { GameFormatGroups = [] });

        api.MapPost("v2/drills/leaderboards/hands", (HttpContext context, DrillLeaderboardReportHandRequest request) =>
        {
            var score = (float)DrillScoring.GetScoreFromScoreInfo(request.ScoreInfo);
            store.Write(s => s.User(UserOf(context)).HandReports.Add(new LeaderboardHandReport(request.SimLibraryId, score, DateTime.UtcNow)));
            return new DrillLeaderboardReportHandResponse { Success = true, HandScore = score };
        });

        api.MapGet("v2/drills/preflop-trainer/game-format-bundles", () => data.Load<List<PreflopTrainerGameFormatGroup>>("preflop-trainer.json"));
    }
}
