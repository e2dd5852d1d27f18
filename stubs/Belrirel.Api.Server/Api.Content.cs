// Stand-in for the product's API server, which can't be had here: sim libraries and sim files, daily quizzes (cardles) with answers, results and the hand inbox, and the onboarding questionnaire
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Belrirel.Api.Contracts.Onboarding;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Api.Contracts.Sims;
using Belrirel.Api.Contracts.Teltetec;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Core.Sims.Models;

namespace Belrirel.Api.Server;

using Results = Microsoft.AspNetCore.Http.Results;

public sealed partial class Api
{
    private static readonly Dictionary<int, string> PostflopCapabilityByFeature = new()
    {
        [1] = "sims.postflop.sim-browser.daily", // BelrirelFeature.SimBrowser
        [2] = "sims.postflop.custom-drills.daily", // BelrirelFeature.CustomDrills
    };

    /// <summary>The "path" of the sim info with this id in data/sims/libraries.json.</summary>
    private string? SimPathOf(Guid simInfoId)
    {
        var id = simInfoId.ToString();
        return Find(JsonNode.Parse(File.ReadAllText(data.PathOf("sims/libraries.json"))));

        string? Find(JsonNode? node) => node switch
        {
            JsonObject o when string.Equals((string?)o["id"], id, StringComparison.OrdinalIgnoreCase) && o["path"] is JsonValue path => (string?)path,
            JsonObject o => o.Select(p => Find(p.Value)).FirstOrDefault(p => p is not null),
            JsonArray a => a.Select(Find).FirstOrDefault(p => p is not null),
            _ => null,
        };
    }

    private string Signature(string path, string expiry)
        => Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(data.Load<ServerData>("server.json").JwtSecret),
            Encoding.UTF8.GetBytes(path + "|" + expiry))).ToLowerInvariant();

    /// <summary>An hour-long signed link (SAS-like, with the se expiry the program checks) to a file of data/sims.</summary>
    private string LinkTo(HttpRequest request, string simPath)
    {
        var expiry = DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-ddTHH:mm:ssZ");
        return $"{BaseOf(request)}/blobs/{simPath}?se={Uri.EscapeDataString(expiry)}&sig={Signature(simPath, expiry)}";
    }

    /// <summary>The daily quizzes up to tomorrow: the files of data/cardles are published in turn, one a day from the
    /// first file's date, each day under its own id (the first day keeps the file's).</summary>
    private List<TeltetecQuiz> Quizzes()
    {
        var files = Directory.GetFiles(data.PathOf("cardles"), "*.json").Order().ToList();
        var first = JsonSerializer.Deserialize<TeltetecQuiz>(File.ReadAllText(files[0]), Data.Json)!.PublishDate;
        var days = DateOnly.FromDateTime(DateTime.UtcNow.AddDays(1)).DayNumber - first.DayNumber + 1;
        return Enumerable.Range(0, Math.Max(days, files.Count)).Select(day =>
        {
            var quiz = JsonSerializer.Deserialize<TeltetecQuiz>(File.ReadAllText(files[day % files.Count]), Data.Json)!;
            var id = quiz.Id.ToByteArray();
            BitConverter.GetBytes(BitConverter.ToInt32(id) ^ day).CopyTo(id, 0);
            quiz.Id = new Guid(id);
            quiz.PublishDate = first.AddDays(day);
            return quiz;
        }).ToList();
    }

    /// <summary>Today in the user's time zone: the offset is the program's, the time the server's own.</summary>
    private static DateOnly LocalDay(DateTimeOffset? localTime) => DateOnly.FromDateTime(DateTimeOffset.UtcNow.ToOffset((localTime ?? DateTimeOffset.UtcNow).Offset).DateTime);

    /// <summary>Whether the user's plan holds the quiz archive: teltetec.archive unmetered, as <see cref="CapabilitiesOf"/> reads it.</summary>
    private bool HasArchive(string userId) => PlanOf(userId).Capabilities.Any(c => c.Capability == "teltetec.archive" && c.Limit is null);

    public void MapContent(RouteGroupBuilder api)
    {
        api.MapGet("v2/sims/libraries", () => new SimLibrariesResponse(data.Load<List<SimLibrary>>("sims/libraries.json")));

        api.MapGet("v2/sims/preflop/{id:guid}", (HttpRequest request, Guid id) =>
            SimPathOf(id) is { } path && File.Exists(data.PathOf(Path.Combine("sims", path)))
                ? Results.Json(LinkTo(request, path))
                : Results.NotFound());

        // A postflop sim is a folder of one file per flop (e.g. Kh7d2c.luc); "sample" is its first flop.
        // Any other flop is written on its first request (SimFiles), into the store's sims/ folder.
        api.MapGet("v2/sims/postflop/{id:guid}/{flop}", (HttpContext context, Guid id, string flop, int? feature) =>
        {
            if (SimPathOf(id) is not { } folder || !Directory.Exists(data.PathOf(Path.Combine("sims", folder))))
                return Results.NotFound();
            var files = Directory.GetFiles(data.PathOf(Path.Combine("sims", folder)), "*.luc").Select(Path.GetFileNameWithoutExtension).Order().ToList();
            var name = flop == "sample" ? files.FirstOrDefault()
                : files.FirstOrDefault(f => string.Equals(f, flop, StringComparison.OrdinalIgnoreCase)) ?? (SimFiles.IsFlop(flop) ? flop : null);
            if (name is null)
                return Results.NotFound();
            if (flop != "sample" && feature is { } f && PostflopCapabilityByFeature.TryGetValue(f, out var capability)
                && Use(context, capability, $"{id}/{name}") is { } refusal)
                return refusal;
            if (SimFileOf($"{folder}/{name}.luc") is null)
                SimFiles.WriteFlop(Path.Combine(store.Folder, "sims", folder), name);
            return Results.Json(LinkTo(context.Request, $"{folder}/{name}.luc"));
        });

        MapQuizzes(api);
        MapOnboarding(api);
    }

    /// <summary>The signed sim links; served with byte ranges, as the program reads a sim piece by piece.</summary>
    public void MapBlobs(WebApplication app)
        => app.MapGet("/blobs/{**path}", (string path, string? se, string? sig) =>
            se is null || sig is null || !DateTime.TryParse(se, null, System.Globalization.DateTimeStyles.RoundtripKind, out var expiry)
            || expiry <= DateTime.UtcNow || !CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(sig), Encoding.ASCII.GetBytes(Signature(path, se)))
                ? Results.StatusCode(403)
                : SimFileOf(path) is { } file
                    ? Results.File(file, "application/octet-stream", enableRangeProcessing: true)
                    : Results.NotFound());

    /// <summary>A sim file of data/sims, else one written on request under the store's sims/; null when neither is there.</summary>
    private string? SimFileOf(string simPath)
        => new[] { data.PathOf(Path.Combine("sims", simPath)), Path.Combine(store.Folder, "sims", simPath) }.FirstOrDefault(File.Exists);

    private void MapQuizzes(RouteGroupBuilder api)
    {
        api.MapGet("v2/cardles", (HttpContext context, DateOnly? after, DateOnly? before, int? limit, DateTimeOffset? localTime) =>
        {
            var today = LocalDay(localTime);
            var user = store.Read(s => s.Users.TryGetValue(UserOf(context), out var u) ? u : new UserState());
            var items = Quizzes()
                .Where(q => q.PublishDate <= today && (after is null || q.PublishDate > after) && (before is null || q.PublishDate < before))
                .OrderByDescending(q => q.PublishDate)
                .Take(limit ?? int.MaxValue)
                .Select(q =>
                {
                    var result = store.Read(_ => user.QuizResults.FirstOrDefault(r => r.Result.TeltetecId == q.Id));
                    return new TeltetecUserCompletionInfo
                    {
                        TeltetecId = q.Id,
                        Date = q.PublishDate,
                        Score = result?.Result.Score,
                        CompletedDate = result?.CompletedDate,
                        IsCompleted = result is not null,
                        CountsTowardsStreak = result?.CompletedDate == q.PublishDate,
                        HasProgress = result is null && store.Read(_ => user.QuizAnswers.Any(a => a.TeltetecId == q.Id)),
                    };
                }).ToList();
            var offset = (localTime ?? DateTimeOffset.UtcNow).Offset;
            return new GetCardlesResponse(items, DateTimeOffset.UtcNow, new TeltetecStreakInfo
            {
                NextTeltetecUnlockTime = new DateTimeOffset(today.AddDays(1).ToDateTime(TimeOnly.MinValue), offset),
                ServerUtcNow = DateTimeOffset.UtcNow,
            });
        });

        api.MapGet("v2/cardles/{id:guid}", (HttpContext context, Guid id, DateTimeOffset? localTime, bool? includeProgress) =>
        {
            if (Quizzes().FirstOrDefault(q => q.Id == id && q.PublishDate <= LocalDay(localTime)) is not { } quiz)
                return Results.NotFound();
            // Past days are the archive: without the plan's teltetec.archive they come without hands.
            if (quiz.PublishDate < LocalDay(localTime) && !HasArchive(UserOf(context)))
                quiz.Hands = [];
            if (includeProgress == true)
                quiz.UserAnswers = store.Read(s => s.User(UserOf(context)).QuizAnswers.Where(a => a.TeltetecId == id).ToList());
            return Results.Json(quiz);
        });

        api.MapPost("v2/cardles/answers", (HttpContext context, SubmitTeltetecAnswerRequest request) =>
        {
            if (Quizzes().All(q => q.Id != request.TeltetecId))
                return Results.NotFound();
            store.Write(s =>
            {
                var answers = s.User(UserOf(context)).QuizAnswers;
                answers.RemoveAll(a => a.TeltetecHandId == request.TeltetecHandId && a.DecisionNodeId == request.DecisionNodeId);
                answers.Add(new TeltetecUserAnswer
                {
                    Id = Guid.NewGuid(), TeltetecId = request.TeltetecId, TeltetecHandId = request.TeltetecHandId,
                    DecisionNodeId = request.DecisionNodeId, ChosenAction = request.ChosenAction, Score = request.Score, Rating = request.Rating,
                });
            });
            return Results.NoContent();
        });

        api.MapPost("v2/cardles/results", (HttpContext context, SubmitTeltetecResultRequest request, DateTimeOffset? localTime) =>
        {
            if (Quizzes().All(q => q.Id != request.TeltetecId))
                return Results.NotFound();
            store.Write(s =>
            {
                var results = s.User(UserOf(context)).QuizResults;
                results.RemoveAll(r => r.Result.TeltetecId == request.TeltetecId);
                results.Add(new QuizResult
                {
                    Result = new TeltetecUserResult
                    {
                        Id = request.Id, TeltetecId = request.TeltetecId, Score = request.Score, SubscriptionId = request.SubscriptionId,
                        CreatedOn = request.CreatedOn, UpdatedOn = DateTime.UtcNow,
                    },
                    CompletedDate = LocalDay(localTime ?? request.LocalTime),
                });
            });
            return Results.NoContent();
        });

        // Hands sent in for future quizzes; only accounts with the teltetec-admin role may send.
        api.MapPost("v2/cms/cardles/inbox", async (HttpContext context) =>
        {
            var userId = UserOf(context);
            if (auth.ById(userId)!.AppMetadata.Roles?.Contains("teltetec-admin") != true)
                return Results.StatusCode(403);
            var json = await new StreamReader(context.Request.Body).ReadToEndAsync();
            try
            {
                if (JsonNode.Parse(json) is not JsonObject)
                    return Problem(400, "The hand must be a JSON object");
            }
            catch (JsonException)
            {
                return Problem(400, "The hand is not JSON");
            }

            var item = new InboxItem(Guid.NewGuid(), userId, DateTime.UtcNow, json);
            store.Write(s => s.Inbox.Add(item));
            return Results.Json(new { id = item.Id });
        });
    }

    private void MapOnboarding(RouteGroupBuilder api)
    {
        const string endpoint = "v2/onboarding/questionnaire";

        OnboardingQuestionnaireSnapshot Snapshot(OnboardingState state)
            => new(data.Load<OnboardingQuestionnaire>("questionnaire.json"), state.Status, state.CurrentQuestionId, state.Answers, state.StartedOn, state.CompletedOn);

        // Changes this user's questionnaire state when the request names the served questionnaire.
        IResult Change(HttpContext context, Guid questionnaireId, int version, Action<OnboardingQuestionnaire, OnboardingState> change)
        {
            var questionnaire = data.Load<OnboardingQuestionnaire>("questionnaire.json");
            if (questionnaire.Id != questionnaireId || questionnaire.Version != version)
                return Problem(409, "This questionnaire is not the current one");
            return Results.Json(store.Write(s =>
            {
                var state = s.User(UserOf(context)).Onboarding;
                change(questionnaire, state);
                return Snapshot(state);
            }));
        }

        api.MapGet(endpoint, (HttpContext context) => store.Read(s => Snapshot(s.Users.TryGetValue(UserOf(context), out var u) ? u.Onboarding : new OnboardingState())));

        api.MapPost(endpoint + "/start", (HttpContext context, StartOnboardingQuestionnaireRequest request) =>
            Change(context, request.QuestionnaireId, request.Version, (questionnaire, state) =>
            {
                if (state.Status != QuestionnaireStatus.NotStarted)
                    return;
                state.Status = QuestionnaireStatus.InProgress;
                state.StartedOn = DateTimeOffset.UtcNow;
                state.CurrentQuestionId = questionnaire.Questions.FirstOrDefault()?.Id;
            }));

        api.MapPost(endpoint + "/answers", (HttpContext context, SaveOnboardingQuestionnaireAnswerRequest request) =>
            Change(context, request.QuestionnaireId, request.Version, (questionnaire, state) =>
            {
                state.Answers.RemoveAll(a => a.QuestionId == request.QuestionId);
                state.Answers.Add(new QuestionnaireAnswer(request.QuestionId, request.SelectedOptionIds ?? []));
                var index = questionnaire.Questions.FindIndex(q => q.Id == request.QuestionId);
                state.CurrentQuestionId = index >= 0 && index + 1 < questionnaire.Questions.Count ? questionnaire.Questions[index + 1].Id : null;
                if (state.Status == QuestionnaireStatus.NotStarted)
                    (state.Status, state.StartedOn) = (QuestionnaireStatus.InProgress, DateTimeOffset.UtcNow);
            }));

        api.MapPost(endpoint + "/submit", (HttpContext context, SubmitOnboardingQuestionnaireRequest request) =>
            Change(context, request.QuestionnaireId, request.Version, (_, state) =>
            {
                state.Answers = request.Answers ?? [];
                state.Status = QuestionnaireStatus.Completed;
                state.StartedOn ??= DateTimeOffset.UtcNow;
                state.CompletedOn = DateTimeOffset.UtcNow;
                state.CurrentQuestionId = null;
            }));
    }
}
