/*
 * Shapes leaderboard data for display. LeaderboardWidgetInfo always exposes exactly three podium
 * entries plus seven further rows, padding with "---" placeholders when data is short. It shows
 * the current player separately only when their name is absent from those ten.
 * LeaderboardDisplayItem holds one row and derives its rank text and row striping from Rank.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Poker;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Belrirel.AvaloniaControls
{
    public partial class LeaderboardWidgetInfo : ObservableObject
    {
        [ObservableProperty]
        private LeaderboardDisplayItem? currentPlayer;

        [ObservableProperty]
        private LeaderboardDisplayItem firstPlace;

        [ObservableProperty]
        private LeaderboardDisplayItem secondPlace;

        [ObservableProperty]
        private LeaderboardDisplayItem thirdPlace;

        [ObservableProperty]
        private List<LeaderboardDisplayItem> remainingPlayers;

        public LeaderboardWidgetInfo()
        {
            CurrentPlayer = null;
            RemainingPlayers =
            [
                new LeaderboardDisplayItem(4, "---", 0, null),
                new LeaderboardDisplayItem(5, "---", 0, null),
                new LeaderboardDisplayItem(6, "---", 0, null),
                new LeaderboardDisplayItem(7, "---", 0, null),
                new LeaderboardDisplayItem(8, "---", 0, null),
                new LeaderboardDisplayItem(9, "---", 0, null),
                new LeaderboardDisplayItem(10, "---", 0, null),
            ];

            FirstPlace = new LeaderboardDisplayItem(1, "---", 0, null);
            SecondPlace = new LeaderboardDisplayItem(2, "---", 0, null);
            ThirdPlace = new LeaderboardDisplayItem(3, "---", 0, null);
        }

        public LeaderboardWidgetInfo(List<LeaderboardDisplayItem> leaderboardPlayers, LeaderboardDisplayItem currentPlayer)
        {
            // Copied so padding and sorting leave the caller's list untouched.
            List<LeaderboardDisplayItem> players = new List<LeaderboardDisplayItem>(leaderboardPlayers);

            // Padding ranks come from the count, not from existing ranks: four entries ranked 1 to
            // 4 gain placeholders ranked 5 to 10, while an empty list yields ten placeholders.
            for (var i = players.Count; i < 10; i++)
            {
                players.Add(new LeaderboardDisplayItem(i + 1, "---", 0, null));
            }

            players = new List<LeaderboardDisplayItem>(players.OrderBy(p => p.Rank));

            FirstPlace = players[0];
            SecondPlace = players[1];
            ThirdPlace = players[2];

            // Any entries beyond the tenth after sorting are dropped.
            RemainingPlayers = new List<LeaderboardDisplayItem>(players.Skip(3).Take(7));

            // Matching is by DisplayName; a null currentPlayer leaves CurrentPlayer null.
            CurrentPlayer = players.Take(10).Any(p => p.DisplayName == currentPlayer?.DisplayName) ? null : currentPlayer;
        }
    }

    public class LeaderboardDisplayItem
    {
        public int Rank { get; set; }

        public string RankDisplay
        {
            get
            {
                // Ranks above 100 collapse to one label: 101 shows "100+", while 100 shows "100".
                if (Rank > 100)
                {
                    return "100+";
                }
                else
                {
                    return Rank.ToString();
                }
            }
        }

        /// <summary>
        /// Parity is measured from rank 4, the first row after the podium: rank 4 gives 0 and is
        /// even, and rank 5 is odd.
        /// </summary>
        public bool IsEvenRow => (Rank - 4) % 2 == 0;

        public string DisplayName { get; set; }

        public float Score { get; set; }

        public Avalonia.Media.Imaging.Bitmap? Avatar { get; set; }

        public LeaderboardDisplayItem(int rank, string username, float score, Avalonia.Media.Imaging.Bitmap? avatar)
        {
            DisplayName = username;
            Rank = rank;
            Score = score;
            Avatar = avatar;
        }
    }
}
