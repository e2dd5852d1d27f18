using Poker;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// A turn node split into its public-id components. The flop is the first six-character card
/// segment, and the turn opens at the first later segment that equals the board's turn card.
/// Everything before that index is the deal prefix and everything after it is the rest-of-turn
/// line. <see cref="NodeIdFor"/> puts another turn card between the two.
/// </summary>
public sealed record TurnLine(string DealNodeId, string Card, string Line, string NodeId)
{
  /// <summary>Splits a turn node id into its deal prefix, turn card and rest-of-turn line; null for a malformed id.</summary>
  public static TurnLine FromNodeId(string publicNodeId)
  {
    if (string.IsNullOrWhiteSpace(publicNodeId))
      return null;
    string[] board;
    try
    {
      board = Poker.Solvers.UniversalSolver.NodeId.GetBoardCards(publicNodeId);
    }
    catch (Exception exc) when (exc is ArgumentException or FormatException)
    {
      return null;
    }
    // Only a four-card board (three flop cards plus the turn) splits into a turn line; flop and
    // river ids return null.
    if (board.Length != 4)
      return null;
    var segments = publicNodeId.Split(':');
    // This finds the first six-character card segment, which is the flop; the turn-card search
    // starts past it.
    var turnCardIndex = Array.FindIndex(segments, segment => segment.Length == 6 && PokerHelper.CARD_REGEX.IsMatch(segment));
    if (turnCardIndex < 0)
      return null;
    // board[3] is the turn card, and its segment is where the deal prefix ends and the line
    // begins.
    var riverCardIndex = Array.FindIndex(segments, turnCardIndex + 1, segment => segment == board[3]);
    if (riverCardIndex < 0)
      return null;
    // Example: segments s0:s1:s2:T:s4 with the turn card T at index 3 give deal "s0:s1:s2" and
    // line "s4".
    var dealNodeId = string.Join(':', segments[..riverCardIndex]);
    // When the turn card is the last segment the line is empty, and LineNodeId then emits no
    // trailing colon.
    var line = string.Join(':', segments[(riverCardIndex + 1)..]);
    return new TurnLine(dealNodeId, board[3], line, publicNodeId);
  }

  /// <summary>The public id of this line under the turn card <paramref name="card"/>.</summary>
  public string NodeIdFor(string card)
    => LineNodeId(DealNodeId, card, Line);

  /// <summary>Re-attaches a deal prefix, a turn card and a rest-of-turn line (empty at the turn root).</summary>
  public static string LineNodeId(string dealNodeId, string card, string line)
    => string.IsNullOrEmpty(line) ? $"{dealNodeId}:{card}" : $"{dealNodeId}:{card}:{line}";
}
