// Stand-in for the product's API server, which can't be had here: what it keeps per user, in one JSON file in the store folder
using System.Text.Json;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Server;

/// <summary>
/// All that the program has sent, saved to state.json after each change. Every change of a drill
/// configuration or hand takes the next number of <see cref="State.Sequence"/>; the change feeds
/// hand out rows by that number, and the number of the last row handed out is the feed's cursor.
/// </summary>
public sealed class Store
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { WriteIndented = true };
    private readonly string _path;
    private readonly State _state;

    public Store(string directory)
    {
        Folder = directory;
        Directory.CreateDirectory(directory);
        _path = Path.Combine(directory, "state.json");
        _state = File.Exists(_path) ? JsonSerializer.Deserialize<State>(File.ReadAllText(_path), Json)! : new State();
    }

    /// <summary>The store folder; the sim files written on request go under its sims/.</summary>
    public string Folder { get; }

    /// <summary>Reads under the store's lock.</summary>
    public T Read<T>(Func<State, T> read)
    {
        lock (_state) return read(_state);
    }

    public void Write(Action<State> change) => Write(s => { change(s); return 0; });

    /// <summary>Changes under the store's lock, then writes the file.</summary>
    public T Write<T>(Func<State, T> change)
    {
        lock (_state)
        {
            var result = change(_state);
            var temp = _path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(_state, Json));
            File.Move(temp, _path, overwrite: true);
            return result;
        }
    }
}

public sealed class State
{
    public long Sequence { get; set; }
    public Dictionary<string, UserState> Users { get; set; } = [];
    /// <summary>Refresh token → user id; a token is used once.</summary>
    public Dictionary<string, string> RefreshTokens { get; set; } = [];
    public List<string> DeletedAccounts { get; set; } = [];
    public List<InboxItem> Inbox { get; set; } = [];
    public List<PaymentSession> PaymentSessions { get; set; } = [];

    public UserState User(string id) => Users.TryGetValue(id, out var user) ? user : Users[id] = new UserState();
}

public sealed class UserState
{
    public string? Username { get; set; }
    public string? Avatar { get; set; }
    public List<Change<DrillConfigurationDto>> Configurations { get; set; } = [];
    public List<Change<DrillHandHistory>> Hands { get; set; } = [];
    public List<TeltetecUserAnswer> QuizAnswers { get; set; } = [];
    public List<QuizResult> QuizResults { get; set; } = [];
    public OnboardingState Onboarding { get; set; } = new();
    /// <summary>UTC day ("yyyy-MM-dd") → feature → the distinct things used that day.</summary>
    public Dictionary<string, Dictionary<string, HashSet<string>>> Usage { get; set; } = [];
    public List<Notification> Notifications { get; set; } = [];
    public List<LeaderboardHandReport> HandReports { get; set; } = [];

    public int CountToday(string feature)
        => Usage.TryGetValue(DateTime.UtcNow.ToString("yyyy-MM-dd"), out var f) && f.TryGetValue(feature, out var used) ? used.Count : 0;

    public HashSet<string> UsedToday(string feature)
    {
        var day = DateTime.UtcNow.ToString("yyyy-MM-dd");
        var features = Usage.TryGetValue(day, out var f) ? f : Usage[day] = [];
        return features.TryGetValue(feature, out var used) ? used : features[feature] = [];
    }
}

public sealed class Change<T>
{
    public long Sequence { get; set; }
    public T Item { get; set; } = default!;
}

public sealed class QuizResult
{
    public TeltetecUserResult Result { get; set; } = new();
    public DateOnly CompletedDate { get; set; }
}

public sealed class OnboardingState
{
    public QuestionnaireStatus Status { get; set; }
    public Guid? CurrentQuestionId { get; set; }
    public List<QuestionnaireAnswer> Answers { get; set; } = [];
    public DateTimeOffset? StartedOn { get; set; }
    public DateTimeOffset? CompletedOn { get; set; }
}

public sealed record InboxItem(Guid Id, string UserId, DateTime ReceivedOn, string HandJson);

public sealed record LeaderboardHandReport(Guid SimLibraryId, float HandScore, DateTime ReportedOn);

/// <summary>A checkout or billing-portal session; none is ever completed here.</summary>
public sealed record PaymentSession(Guid Id, string Kind, string UserId, string? TierId, DateTime CreatedOn);
