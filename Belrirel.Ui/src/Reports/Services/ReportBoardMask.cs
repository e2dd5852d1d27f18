using System.Text;

namespace Belrirel.Ui.Features.Reports.Services;

/// <summary>
/// Encodes a board selection as a lowercase hex bit mask: one bit per board index, the lowest index
/// in the lowest bit of the first byte
/// </summary>
public static class ReportBoardMask
{
    /// <summary>
    /// The upper bound on a board index when the caller gives no board count
    /// </summary>
    public const int MaxBoards = 1755;

    /// <summary>
    /// The selection as a hex mask, or null when there is nothing to name
    /// </summary>
    /// <remarks>
    /// The indices must follow the same board order the server uses, or a mask names different
    /// runouts than the caller meant.
    ///
    /// When <paramref name="boardCount"/> is given and the selection covers every board, no mask is
    /// returned, so a selection of everything is the same request as no filter at all
    /// </remarks>
    public static string? Encode(IReadOnlyList<int>? boards, int boardCount = 0)
    {
        // Null or empty means no filter, so no boards parameter is sent.
        if (boards is not { Count: > 0 })
        {
            return null;
        }

        // Every index is checked before any bit is set, so a bad one throws without partial
        // output. With boardCount 10, index 10 throws.
        var limit = boardCount > 0 ? boardCount : MaxBoards;
        var highest = -1;
        foreach (var board in boards)
        {
            ArgumentOutOfRangeException.ThrowIfNegative(board);
            ArgumentOutOfRangeException.ThrowIfGreaterThanOrEqual(board, limit);

            if (board > highest)
            {
                highest = board;
            }
        }

        // Sized to the highest index, so there are no trailing zero bytes. Boards {0, 9} give
        // bytes 0x01 and 0x02, encoded as "0102".
        var bits = new byte[highest / 8 + 1];
        var set = 0;

        foreach (var board in boards)
        {
            var bit = (byte)(1 << (board % 8));

            // A duplicate index is counted once, so set holds the number of distinct boards.
            if ((bits[board / 8] & bit) == 0)
            {
                bits[board / 8] |= bit;
                set++;
            }
        }

        if (boardCount > 0 && set == boardCount)
        {
            return null;
        }

        var hex = new StringBuilder(bits.Length * 2);

        foreach (byte b in bits)
        {
            hex.Append(b.ToString("x2"));
        }

        return hex.ToString();
    }
}
