/*
 * Builds the view model for a leaderboard widget. A list of ranked entries is padded with
 * placeholder entries, sorted by rank, and split into a podium of three plus up to seven further
 * rows. A separate current-player entry is shown only when that player is not already listed.
 * Observable properties let bound views refresh whenever a slot is reassigned.
 */
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls;

public partial class LeaderboardWidgetInfo : ObservableObject
{
    [ObservableProperty] private LeaderboardDisplayItem? _currentPlayer;
    [ObservableProperty] private LeaderboardDisplayItem _firstPlace;
    [ObservableProperty] private LeaderboardDisplayItem _secondPlace;
    [ObservableProperty] private LeaderboardDisplayItem _thirdPlace;
    [ObservableProperty] private List<LeaderboardDisplayItem> _remainingPlayers;

    // Default constructor with placeholder data
    public LeaderboardWidgetInfo()
    {
        this.CurrentPlayer = null;
        this.RemainingPlayers = [
            new LeaderboardDisplayItem(4, "---", 0, 0, 0, null),
            new LeaderboardDisplayItem(5, "---", 0, 0, 0, null),
            new LeaderboardDisplayItem(6, "---", 0, 0, 0, null),
            new LeaderboardDisplayItem(7, "---", 0, 0, 0, null),
            new LeaderboardDisplayItem(8, "---", 0, 0, 0, null),
            new LeaderboardDisplayItem(9, "---", 0, 0, 0, null),
            new LeaderboardDisplayItem(10, "---", 0, 0, 0, null),
        ];
        this.FirstPlace = new LeaderboardDisplayItem(1, "---", 0, 0, 0, null);
        this.SecondPlace = new LeaderboardDisplayItem(2, "---", 0, 0, 0, null);
        this.ThirdPlace = new LeaderboardDisplayItem(3, "---", 0, 0, 0, null);
    }

    public LeaderboardWidgetInfo(List<LeaderboardDisplayItem> leaderboardPlayers, LeaderboardDisplayItem currentPlayer)
    {
        // Add missing players
        var players = new List<LeaderboardDisplayItem>(leaderboardPlayers);
        // Placeholder ranks continue from the list's count, so given three players, entries ranked
        // 4 to 10 are added; with ten or more, nothing is added.
        for (var i = players.Count; i < 10; i++)
            players.Add(new LeaderboardDisplayItem(i + 1, "---", 0, 0, 0, null));
        // Sorting after padding puts the podium in rank order; with more than ten entries,
        // Skip(3).Take(7) keeps only the ten lowest ranks overall.
        players = players.OrderBy(p => p.Rank).ToList();

        this.FirstPlace = players[0];
        this.SecondPlace = players[1];
        this.ThirdPlace = players[2];
        this.RemainingPlayers = new List<LeaderboardDisplayItem>(players.Skip(3).Take(7));
        // Entries are matched by DisplayName, not rank, so a current player already among the ten
        // gets no separate row; a null currentPlayer yields null either way.
        this.CurrentPlayer = (players.Any(p => p.DisplayName == currentPlayer?.DisplayName)) ? null : currentPlayer;
    }
}

public class LeaderboardDisplayItem
{
    /*
     * Rank must always start from 1
     * For card rows in the leaderboard, add +4
     */
    public int Rank { get; set; }

    public string RankDisplay
    {
        get
        {
            // Ranks above 100 collapse to one label, e.g. 150 shows "100+" while 100 shows "100".
            return Rank > 100 ? "100+" : Rank.ToString();
        }
    }

    /// <summary>
    /// Parity counts from rank 4, the first card row: ranks 4, 6 and 8 are even rows, and 5 and 7
    /// are odd.
    /// </summary>
    public bool IsEvenRow => (Rank-4) % 2 == 0;

    public string DisplayName { get; set; }
    public float Score { get; set; }
    public int Hands { get; set; }
    public int MaxStreak { get; set; }
    public Bitmap Avatar { get; set; }

    /// <summary>
    /// The username argument is stored as DisplayName, which is the field used to match the current
    /// player.
    /// </summary>
    public LeaderboardDisplayItem(int rank, string username, float score, int hands, int maxStreak, Bitmap avatar)
    {
        this.DisplayName = username;
        this.Rank = rank;
        this.Score = score;
        this.Hands = hands;
        this.MaxStreak = maxStreak;
        this.Avatar = avatar;
    }
}
