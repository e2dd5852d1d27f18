/*
 * Turns a sim description into a SimFile that points at a local file. Cloud sims are rejected.
 * Preflop sims are used as given, with every position for the table size. Postflop sims point at a
 * folder: its .cfr files are indexed by the board found in each file name, and one file is chosen
 * either at random or by the closest match to a requested board. GetAvailableBoards reads the same
 * index to list the boards without choosing one.
 */
using System.Text.RegularExpressions;
using Belrirel.Core.Models;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Utilities;

public class SimManager
{
    private readonly ILogger _logger;

    public SimManager(ILogger<SimManager> logger)
    {
        _logger = logger;
    }

    public SimFile GetSimFile(ISimInfo simInfo, string? board = null)
    {
        _logger.LogDebug("Getting file for {SimInfoId}, {Board?}", simInfo.Id, board);

        // A cloud sim throws NotSupportedException here, so only local sims reach GetSimFileLocal.
        if (simInfo.StorageLocation == StorageLocation.Cloud)
        {
            throw new NotSupportedException("Cloud sims are not supported in local-only mode");
        }

        var simFile = GetSimFileLocal(simInfo, board);
        _logger.LogInformation("Got local sim file for {SimInfoId}, {Board?}", simInfo.Id, board);
        return simFile;
    }

    private SimFile GetSimFileLocal(ISimInfo simInfo, string? board)
    {
        // Any sim info that is not a PostflopSimInfo goes down the preflop path.
        if (simInfo is PostflopSimInfo postflopSimInfo)
        {
            return GetSimFileLocalPostflop(postflopSimInfo, board);
        }

        return GetSimFileLocalPreflop(simInfo);
    }

    private static SimFile GetSimFileLocalPreflop(ISimInfo simInfo)
    {
        var solverId = simInfo.Id.ToString();
        // Preflop files get all positions for the table size, with normal straddle; postflop files
        // get only the two positions stored in the info.
        var positions = PokerHelper.GetAbsolutePositions(simInfo.TableSize, StraddleType.Normal);
        return new SimFile(simInfo.Path, solverId, simInfo.SimFileType, true,
            simInfo.TableSize, positions, simInfo.BigBlindInChips);
    }

    private SimFile GetSimFileLocalPostflop(PostflopSimInfo postflopSimInfo, string? board = null)
    {
        var pathsByBoard = GetPathsByBoard(postflopSimInfo.Path);
        var boards = pathsByBoard.Select(pb => pb.Key).ToList();
        // This throws if the folder has no .cfr files or none of their names contains a board.
        if (boards.Count == 0)
        {
            _logger.LogError("No boards found in {Path}", postflopSimInfo.Path);
            throw new Exception("No boards found");
        }

        string filePath;
        try
        {
            // A null or blank board picks a random stored board. Otherwise GetSimilarBoardFromList
            // maps the request to a stored key. Any failure, including a key missing from the
            // dictionary, is logged and rethrown.
            if (String.IsNullOrWhiteSpace(board))
            {
                filePath = pathsByBoard[PokerHelper.ChooseRandomBoard(boards)];
            }
            else
            {
                var chosenBoard = PokerHelper.GetSimilarBoardFromList(board, boards);
                filePath = pathsByBoard[chosenBoard];
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error getting file for {SimInfoId}, {Board}", postflopSimInfo.Id, board);
            throw;
        }

        var solverId = postflopSimInfo.Id.ToString();
        var positions = new List<AbsolutePosition>
        {
            postflopSimInfo.Position1,
            postflopSimInfo.Position2
        };
        return new SimFile(filePath, solverId, postflopSimInfo.SimFileType, false,
            postflopSimInfo.TableSize, positions, postflopSimInfo.BigBlindInChips);
    }

    public static Dictionary<string, double> GetAvailableBoards(PostflopSimInfo postflopSimInfo)
    {
        var boardSplitByStreet = new Dictionary<string, double>();
        var boards = GetPathsByBoard(postflopSimInfo.Path).Keys.ToList();

        foreach (var b in boards)
        {
            // Every board gets the same weight of 1, and the result is then ordered by board
            // string.
            boardSplitByStreet.Add(b, 1);
        }

        return boardSplitByStreet
            .OrderBy(f => String.Join("", f.Key))
            .ToDictionary();
    }

    private static Dictionary<string, string> GetPathsByBoard(string folderPath)
    {
        var paths = new Dictionary<string, string>();
        // Only .cfr files directly in the folder are scanned; subfolders are ignored.
        var filePaths = Directory.EnumerateFiles(folderPath, "*.cfr", SearchOption.TopDirectoryOnly).ToList();

        foreach (var f in filePaths)
        {
            // The first run of three rank-suit pairs anywhere in the full path, folders included,
            // becomes the key, ignoring case. For example, a name containing "AsKd7c" gives the
            // key "AsKd7c" with its casing kept.
            var match = Regex.Match(f, @"([akqjt987654321][sdhc][akqjt987654321][sdhc][akqjt987654321][sdhc])",
                RegexOptions.IgnoreCase);
            if (match.Success)
            {
                var board = match.Groups[1].Value;
                // If two files match the same board, the later one overwrites the earlier, so each
                // board keeps one path.
                paths[board] = f;
            }
        }

        return paths;
    }
}
