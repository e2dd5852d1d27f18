/*
 * UpiSolver runs an external solver executable as a child process and talks to it over redirected
 * standard input and output, one command at a time. The constructor starts the process and checks
 * its first output line. From that line it also decides whether replies end with an "__end__"
 * marker line (IsVersion2) or are read by line count. Every command takes the single-slot
 * semaphore, runs the "is_ready" handshake to drain leftover output, writes the command, then
 * reads lines until a terminator. SolveScriptAsync drops the end marker while it streams a script
 * and reports exploitability, then restores it before releasing the semaphore. The Show and Calc
 * methods turn the text replies into Node objects and float arrays.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Poker.Enums;
using Poker.Solvers.Upi.Enums;
using Poker.Solvers.Upi.Models;

namespace Poker.Solvers.Upi.Solvers;

/// <summary>
/// Owns a single solver process for its whole lifetime; Dispose kills it, and replies are read by
/// position, so only one conversation may run at a time.
/// </summary>
public class UpiSolver : IUpiSolver
{
    /// <summary>
    /// Line separators for the synchronous parsers; "\r\n" comes first so a Windows line break is
    /// matched as one separator rather than two.
    /// </summary>
    private static readonly string[] _splitChars =
    [
        "\r\n",
        "\r",
        "\n"

    ];
    private readonly Process _solverProcess;
    /// <summary>
    /// Capacity one: each public command holds it from the is_ready handshake to its last reply
    /// line, because lines are read in order and overlapping conversations would consume each
    /// other's replies.
    /// </summary>
    private readonly SemaphoreSlim _solverSemaphore;
    private readonly ILogger _logger;
    private bool _needsActivation;

    /// <summary>
    /// Getter-only and initialised to true, so ShowStrategyAsync and both ShowChildren methods
    /// always return their rows in reverse of the solver's order.
    /// </summary>
    public bool ReverseActionOrder { get; } = true;

    /// <summary>
    /// Write-only; StartSolverProcess sets it when the banner line asks for an activation key.
    /// </summary>
    public bool NeedsActivation
    {
        set => _needsActivation = value;
    }

    /// <summary>
    /// True when the banner contains "2." or "3.", so a version 3 banner also selects the
    /// "__end__"-terminated reply mode.
    /// </summary>
    public bool IsVersion2 { get; private set; }

    /// <summary>
    /// Blocks until the solver's first output line is read; throws ArgumentException for a missing
    /// file or an unexpected banner, and rethrows the Win32Exception if the process cannot start.
    /// </summary>
    public UpiSolver(string fullPathToSolverExe, ILogger? logger = null)
    {
        _solverSemaphore = new SemaphoreSlim(1, 1);
        _logger = logger ?? NullLogger<UpiSolver>.Instance;
        _solverProcess = StartSolverProcess(fullPathToSolverExe);
    }

    private Process StartSolverProcess(string fullPathToSolverExe)
    {
        if (!File.Exists(fullPathToSolverExe))
        {
            throw new ArgumentException("Not a valid solver file path", nameof(fullPathToSolverExe));
        }

        Process solverProcess;
        try
        {
            // Setting the working directory to the executable's folder makes relative paths the
            // solver resolves start from its own folder.
            var directory = Path.GetDirectoryName(fullPathToSolverExe);
            solverProcess = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    WorkingDirectory = directory,
                    FileName = fullPathToSolverExe,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    ErrorDialog = false,
                    RedirectStandardError = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true
                }
            };

            _ = solverProcess.Start();
        }
        catch (System.ComponentModel.Win32Exception ex)
        {
            _logger.LogError(ex, "Unable to start the solver process for {Path}", fullPathToSolverExe);
            throw;
        }

        // The first output line serves as the banner; a null here means the process produced no
        // output before its stream ended.
        var output = solverProcess.StandardOutput.ReadLine();
        if (output == null || !output.Contains("PIOSOLVER", StringComparison.OrdinalIgnoreCase))
        {
            _logger.LogError("Output from solver process was invalid {Output}", output);
            throw new ArgumentException("Not a valid solver file path", nameof(fullPathToSolverExe));
        }

        if (output.Contains("ENTER YOUR ACTIVATION KEY", StringComparison.OrdinalIgnoreCase))
        {
            NeedsActivation = true;
        }

        // A banner with neither "2." nor "3." keeps the default mode, where single-line replies
        // are read one line at a time and no end marker is configured.
        if (!output.Contains("2.") && !output.Contains("3."))
        {
            return solverProcess;
        }

        IsVersion2 = true;
        // From here on, each reply is read until an "__end__" line; the following ReadLine
        // discards the acknowledgement of this command so it is not taken as the reply to a later
        // one.
        solverProcess.StandardInput.WriteLine("set_end_string __end__");
        _ = solverProcess.StandardOutput.ReadLine();

        return solverProcess;
    }

    /// <summary>
    /// Writes "is_ready" and reads until the acknowledgement, discarding any stale output left from
    /// an earlier command so that the next reply starts clean.
    /// </summary>
    private void WaitUntilSolverReady()
    {
        var sawIsReady = false;
        _solverProcess.StandardInput.WriteLine("is_ready");

        string line;
        do
        {
            line = _solverProcess.StandardOutput.ReadLine();
            if (line == null)
            {
                throw new IOException("Solver output stream ended");
            }

            if (line == "is_ready ok!")
            {
                sawIsReady = true;
            }
        }
        // In the default mode the loop ends on the "is_ready ok!" line itself; in version 2 mode
        // it ends only on an "__end__" line seen after that acknowledgement. A null line throws
        // instead of looping forever.
        while (!(!IsVersion2 &
                 sawIsReady) &&
               (!(IsVersion2 &
                  sawIsReady) ||
                line !=
                "__end__"));
    }

    /// <summary>
    /// Same handshake as WaitUntilSolverReady; the token cancels only the reads, not the write of
    /// "is_ready".
    /// </summary>
    private async Task WaitUntilSolverReadyAsync(CancellationToken token = default)
    {
        var sawIsReady = false;
        await _solverProcess.StandardInput.WriteLineAsync("is_ready").ConfigureAwait(false);

        string line;
        do
        {
            line = await _solverProcess.StandardOutput.ReadLineAsync(token)
                                       .ConfigureAwait(false);
            if (line == null)
            {
                throw new IOException("Solver output stream ended");
            }

            if (line == "is_ready ok!")
            {
                sawIsReady = true;
            }
        }
        while (!(!IsVersion2 &
                 sawIsReady) &&
               (!(IsVersion2 &
                  sawIsReady) ||
                line !=
                "__end__"));
    }

    /// <summary>
    /// Returns the reply lines, each trimmed and followed by a newline, without the terminator
    /// line. An "ERROR:" line is logged and returned as the last line rather than thrown.
    /// </summary>
    public string SendCommand(string command, bool isMultilineResponse = false)
    {
        _logger.LogInformation("Sending {Command} to solver", command);
        // This synchronous path takes the same semaphore as the asynchronous commands, so a call
        // made while an asynchronous command is running waits for it instead of interleaving.
        _solverSemaphore.Wait();
        try
        {
            // The handshake runs before the command is written so that leftover output cannot be
            // mistaken for this command's reply.
            WaitUntilSolverReady();

            try
            {
                _solverProcess.StandardInput.WriteLine(command);
            }
            catch (ObjectDisposedException ex)
            {
                _logger.LogError(ex, "Sending solver {Command} failed", command);
                throw;
            }
            catch (IOException ex)
            {
                _logger.LogError(ex, "Sending solver {Command} failed", command);
                throw;
            }

            var processOutput = new StringBuilder();
            while (true)
            {
                var outputLine = _solverProcess.StandardOutput.ReadLine()?.Trim();
                // A null from ReadLine means the output stream has ended, so no reply can follow.
                if (outputLine == null)
                {
                    throw new IOException("Solver output stream ended");
                }

                if (outputLine.StartsWith("ERROR:", StringComparison.OrdinalIgnoreCase))
                {
                    _logger.LogError("Solver responded with {Error}", outputLine);
                    processOutput.AppendLine(outputLine);
                    break;
                }

                // Terminator lines end the read and are not added to the result.
                if (outputLine.Equals("END", StringComparison.OrdinalIgnoreCase) ||
                    outputLine.StartsWith("SOLVER: STOPPED", StringComparison.OrdinalIgnoreCase) ||
                    outputLine.StartsWith("__end__", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }

                processOutput.AppendLine(outputLine);
                // In the default mode a single-line command stops after its first line. In version
                // 2 mode the flag is ignored and reading always continues to "__end__".
                if (!isMultilineResponse &&
                    !IsVersion2)
                {
                    break;
                }
            }

            // The result keeps its trailing newline, which is why ShowNode and ShowChildren split
            // with RemoveEmptyEntries.
            return processOutput.ToString();
        }
        finally
        {
            _ = _solverSemaphore.Release();
        }
    }

    /// <summary>
    /// Asynchronous form of SendCommand. It differs in that any line containing "ERROR:" anywhere
    /// throws ApplicationException, and the result is trimmed, leaving no trailing newline.
    /// </summary>
    public async Task<string> SendCommandAsync(
        string command,
        bool isMultilineResponse = false,
        CancellationToken token = default)
    {
        _logger.LogInformation("Sending command to solver {Command}", command);
        await _solverSemaphore.WaitAsync(token)
                              .ConfigureAwait(false);
        try
        {
            await WaitUntilSolverReadyAsync(token)
                .ConfigureAwait(false);

            try
            {
                await _solverProcess.StandardInput.WriteLineAsync(command)
                                    .ConfigureAwait(false);
            }
            catch (ObjectDisposedException ex)
            {
                _logger.LogError(ex, "Object disposed exception {Command}", command);
                throw;
            }
            catch (IOException ex)
            {
                _logger.LogError(ex, "IO writing to the solver {Command}", command);
                throw;
            }

            var processOutput = new StringBuilder();
            while (true)
            {
                string? line;
                try
                {
                    line = await _solverProcess.StandardOutput.ReadLineAsync(token)
                                               .ConfigureAwait(false);
                    if (line == null)
                    {
                        throw new IOException("Solver output stream ended");
                    }

                    line = line.Trim();
                }
                catch (IOException ex)
                {
                    _logger.LogError(ex, "IO when sending solver {Command}", command);
                    throw;
                }

                // Once this throws, the rest of the reply is left unread; the next command's
                // is_ready handshake discards it.
                if (line.Contains("ERROR:", StringComparison.OrdinalIgnoreCase))
                {
                    _logger.LogError("Solver responded with {Error}", line);
                    throw new ApplicationException("Solver error: " + line);
                }

                if (line.ToUpperInvariant() == "END" ||
                    line.ToUpperInvariant()
                        .Contains("SOLVER: STOPPED") ||
                    line.Contains("__end__"))
                {
                    break;
                }

                _ = processOutput.AppendLine(line);
                if (!isMultilineResponse &&
                    !IsVersion2)
                {
                    break;
                }
            }

            return processOutput.ToString()
                                .Trim();
        }
        finally
        {
            _ = _solverSemaphore.Release();
        }
    }

    /// <summary>
    /// stopSolvetoken asks the solver to stop gracefully by sending "stop" and still drains its
    /// reply. cancelToken aborts the semaphore wait and the reads outright. Progress receives each
    /// reported exploitability value, not a fraction of completion.
    /// </summary>
    public async Task SolveScriptAsync(
        string command,
        IProgress<float> progress,
        CancellationToken stopSolvetoken = default,
        CancellationToken cancelToken = default)
    {
        if (progress == null)
        {
            throw new ArgumentNullException(nameof(progress));
        }

        if (command == null)
        {
            throw new ArgumentNullException(nameof(command));
        }

        _logger.LogInformation("Sending solve command");
        await _solverSemaphore.WaitAsync(cancelToken)
                              .ConfigureAwait(false);

        try
        {
            await WaitUntilSolverReadyAsync(cancelToken)
                .ConfigureAwait(false);

            // Asks the solver to print progress lines during the solve; the single acknowledgement
            // line is discarded.
            await _solverProcess.StandardInput.WriteLineAsync("set_info_freq 20")
                                .ConfigureAwait(false);
            _ = await _solverProcess.StandardOutput.ReadLineAsync(cancelToken)
                                    .ConfigureAwait(false);

            if (IsVersion2)
            {
                // The script needs a set_board line. Without one the matched text is empty and
                // string.Replace throws ArgumentException. In version 2 mode spaces are removed,
                // so "set_board Ah Kd 2c" is sent as "set_board AhKd2c".
                var boardMatch = Regex.Match(command, "set_board (.+)", RegexOptions.Multiline);
                var boardCards = boardMatch.Groups[1]
                                           .Value.Replace(" ", "");
                command = command.Replace(boardMatch.Groups[0]
                                                    .Value,
                    "set_board " + boardCards);

                // The end marker is switched off for the script, so each script line below gets
                // exactly one reply line. The outer finally restores it.
                await _solverProcess.StandardInput.WriteLineAsync("reset_end_string")
                                    .ConfigureAwait(false);
                _ = await _solverProcess.StandardOutput.ReadLineAsync(cancelToken)
                                        .ConfigureAwait(false);
            }
            else
            {
                // In the default mode the board is re-emitted as the cards returned by
                // PokerHelper.GetCardsFromString, joined by single spaces.
                var boardMatch = Regex.Match(command, "set_board (.+)", RegexOptions.Multiline);
                var boardCards = PokerHelper.GetCardsFromString(boardMatch.Groups[1]
                                                                          .Value);
                var boardString = string.Join(" ", boardCards);

                command = command.Replace(boardMatch.Groups[0]
                                                    .Value,
                    "set_board " + boardString);
            }

            // Blank lines are dropped. Sending stops at the first line containing
            // "wait_for_solver", which is not sent, nor is anything after it. One reply line is
            // consumed per line sent.
            var lines = command.Split("\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                if (line.Contains("wait_for_solver"))
                {
                    break;
                }

                await _solverProcess.StandardInput.WriteLineAsync(line)
                                    .ConfigureAwait(false);
                _ = await _solverProcess.StandardOutput.ReadLineAsync(cancelToken)
                                        .ConfigureAwait(false);
            }

            var cancelHandled = false;
            string lastLine;

            // Streams solver output until it reports a stop or an error. A null line means the
            // stream ended and also leads to the InvalidOperationException below.
            while (true)
            {
                try
                {
                    lastLine = await _solverProcess.StandardOutput.ReadLineAsync(cancelToken)
                                                   .ConfigureAwait(false);
                    if (lastLine == null)
                    {
                        break;
                    }

                    // Uppercasing makes the marker checks below case-insensitive; only the first
                    // 20 characters are logged to keep progress logs short.
                    lastLine = lastLine.ToUpperInvariant();
                    var lineToLog = lastLine.Length > 20
                        ? lastLine[..20] + "..."
                        : lastLine;
                    _logger.LogInformation("Solver {Response}", lineToLog);
                }
                catch (NullReferenceException ex)
                {
                    if (stopSolvetoken.IsCancellationRequested)
                    {
                        return;
                    }

                    _logger.LogInformation(ex, "null ref when sending recalc {Command}", command);
                    throw;
                }

                // "stop" is written at most once, on the first line read after stopSolvetoken is
                // signalled; the loop keeps reading until the solver confirms.
                if (stopSolvetoken.IsCancellationRequested &&
                    !cancelHandled)
                {
                    cancelHandled = true;
                    await _solverProcess.StandardInput.WriteLineAsync("stop")
                                        .ConfigureAwait(false);
                }

                if (lastLine.Contains("EXPLOITABLE FOR"))
                {
                    // For example, "EXPLOITABLE FOR: 0.5" reports 0.5. The parse uses the invariant
                    // culture, matching the solver's dot-decimal output.
                    var exploitabilityString = lastLine.Replace("EXPLOITABLE FOR:", "");
                    if (!float.TryParse(exploitabilityString, System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out var exploitability))
                    {
                        _logger.LogError("{Response} was not a number", exploitabilityString);
                        throw new ApplicationException("Exploitablity reported was not a number");
                    }

                    progress.Report(exploitability);
                }

                // A "SOLVER: STOPPED" without a stop request means the solve finished on its own.
                // After a requested stop, one further line belongs to the reply and is read out so
                // the next command's output starts clean.
                if (lastLine.Contains("SOLVER: STOPPED"))
                {
                    if (!stopSolvetoken.IsCancellationRequested)
                    {
                        return;
                    }

                    // the canceled response is multiline, therefore we need to read the 3rd dummy line out
                    _ = await _solverProcess.StandardOutput.ReadLineAsync(cancelToken)
                                            .ConfigureAwait(false);
                    return;
                }

                // Any line containing "ERROR" ends streaming and falls through to the exception
                // below.
                if (lastLine.Contains("ERROR"))
                {
                    break;
                }
            }

            _logger.LogError(
                "Solver responeded with {Error} to {Command}",
                lastLine,
                command);

            throw new InvalidOperationException("Solver responded with " + lastLine + " to " + command);
        }
        finally
        {
            // The semaphore is released only after the end string is restored, so no other
            // command can start before "set_end_string" is sent.
            try
            {
                // flush out the solver after the solve is done
                if (IsVersion2)
                {
                    // The "__end__" marker is restored and its acknowledgement discarded, so later
                    // commands again read version 2 replies up to "__end__". If this read is
                    // cancelled, the inner finally still frees the semaphore.
                    await _solverProcess.StandardInput.WriteLineAsync("set_end_string __end__")
                                        .ConfigureAwait(false);
                    _ = await _solverProcess.StandardOutput.ReadLineAsync(cancelToken)
                                            .ConfigureAwait(false);
                }
            }
            finally
            {
                _ = _solverSemaphore.Release();
            }
        }
    }

    /// <summary>
    /// Quotes the path so that paths with spaces reach the solver as one argument. It returns true
    /// when the reply contains "OK" in any case; in version 2 mode an error reply throws instead of
    /// returning false.
    /// </summary>
    public async Task<bool> LoadTreeAsync(string treeFilePath, CancellationToken token = default) => (await SendCommandAsync(
            $"load_tree \"{treeFilePath}\"",
            false,
            token)
        .ConfigureAwait(false))
        .Contains("OK", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Returns one float row per reply line, split on spaces, with rows in reverse order. For
    /// example, solver rows A then B are returned as [B, A].
    /// </summary>
    public async Task<float[][]> ShowStrategyAsync(string nodeId, CancellationToken token = default)
    {
        var result = await SendCommandAsync($"show_strategy {nodeId}", true, token)
            .ConfigureAwait(false);
        // "nan" and "inf" become "NaN" and "Infinity", the symbols invariant-culture float.Parse
        // accepts, so "-inf" parses as negative infinity.
        var lines = result.Replace("nan", "NaN")
                          .Replace("inf", "Infinity")
                          .Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                          .ToList();
        var strategies = new float[lines.Count][];

        for (var i = 0; i < lines.Count; i++)
        {
            strategies[i] = lines[i].Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                                    .Select(f => float.Parse(f,
                                        System.Globalization.CultureInfo.InvariantCulture))
                                    .ToArray();
        }

        return ReverseActionOrder
            ? strategies.Reverse()
                        .ToArray()
            : strategies;
    }

    /// <summary>
    /// Expects at least six reply lines: id, NodeType name, board, the three pot numbers, a line
    /// starting with the child count, and flags. Fewer lines throw IndexOutOfRangeException.
    /// </summary>
    public async Task<Node> ShowNodeAsync(string nodeId, CancellationToken token = default)
    {
        var result = await SendCommandAsync($"show_node {nodeId}", true, token)
            .ConfigureAwait(false);
        // Regex.Split keeps empty pieces, which is tolerable here only because SendCommandAsync
        // trims the reply, so no trailing empty line shifts the indexes.
        var pieces = Regex.Split(result, "\r\n|\r|\n");

        // The type line must be a NodeType name as it stands; a mismatch throws a plain Exception.
        if (!Enum.TryParse<NodeType>(pieces[1], out var nodeType))
        {
            throw new("Not a valid NodeType");
        }

        var node = pieces[0];
        var board = PokerHelper.GetCardsFromString(pieces[2]);

        // For a pot line "10 20 30", OOP invested is 10, IP invested is 20 and the starting pot is
        // 30.
        var pot = pieces[3]
                  .Trim()
                  .Split();
        var oopOut = int.Parse(pot[0], System.Globalization.CultureInfo.InvariantCulture);
        var ipOut = int.Parse(pot[1], System.Globalization.CultureInfo.InvariantCulture);
        var start = int.Parse(pot[2], System.Globalization.CultureInfo.InvariantCulture);
        // Only the first token of this line is used as the child count.
        var kids = int.Parse(pieces[4]
                             .Split()[0], System.Globalization.CultureInfo.InvariantCulture);
        var flags = pieces[5];

        return new()
        {
            Id = node,
            Type = nodeType,
            Board = board,
            OopChipsInvested = oopOut,
            IpChipsInvested = ipOut,
            StartingPot = start,
            ChildCount = kids,
            Flags = flags
        };
    }

    /// <summary>
    /// Synchronous twin of ShowNodeAsync with the same line layout. RemoveEmptyEntries discards the
    /// trailing empty piece that SendCommand's final newline would leave.
    /// </summary>
    public Node ShowNode(string nodeId)
    {
        var result = SendCommand($"show_node {nodeId}", true);
        var pieces = result.Split(_splitChars, StringSplitOptions.RemoveEmptyEntries);

        if (!Enum.TryParse<NodeType>(pieces[1], out var nodeType))
        {
            throw new("Not a valid NodeType");
        }

        var node = pieces[0];
        var board = PokerHelper.GetCardsFromString(pieces[2]);

        var pot = pieces[3]
                  .Trim()
                  .Split();
        var oopOut = int.Parse(pot[0], System.Globalization.CultureInfo.InvariantCulture);
        var ipOut = int.Parse(pot[1], System.Globalization.CultureInfo.InvariantCulture);
        var start = int.Parse(pot[2], System.Globalization.CultureInfo.InvariantCulture);
        var kids = int.Parse(pieces[4]
                             .Split()[0], System.Globalization.CultureInfo.InvariantCulture);
        var flags = pieces[5];

        return new()
        {
            Id = node,
            Type = nodeType,
            Board = board,
            OopChipsInvested = oopOut,
            IpChipsInvested = ipOut,
            StartingPot = start,
            ChildCount = kids,
            Flags = flags
        };
    }

    /// <summary>
    /// Splits the reply on each "child " header and parses every chunk like a node. Within a chunk,
    /// piece 0 is the rest of the header and is ignored, and the layout is shifted by one from
    /// ShowNode. Children are returned in reverse order.
    /// </summary>
    public Node[] ShowChildren(string nodeId)
    {
        var result = SendCommand($"show_children {nodeId}", true);
        var childResults = result.Split("child ", StringSplitOptions.RemoveEmptyEntries);
        var children = new Node[childResults.Length];

        for (var i = 0; i < childResults.Length; i++)
        {
            var pieces = childResults[i]
                .Split(_splitChars, StringSplitOptions.RemoveEmptyEntries);

            if (!Enum.TryParse<NodeType>(pieces[2].Trim(), out var nodeType))
            {
                _logger.LogError("Coudln't gather node type from {Response}", result);
                throw new("Not a valid NodeType");
            }

            var nodeId1 = pieces[1].Trim();
            // Unlike ShowChildrenAsync, the board here is kept as raw whitespace-separated tokens
            // rather than passed through PokerHelper.GetCardsFromString.
            var board = pieces[3].Trim()
                                 .Split()
                                 .ToList();

            var pot = pieces[4].Trim()
                               .Split();
            var oopOut = int.Parse(pot[0], System.Globalization.CultureInfo.InvariantCulture);
            var ipOut = int.Parse(pot[1], System.Globalization.CultureInfo.InvariantCulture);
            var start = int.Parse(pot[2], System.Globalization.CultureInfo.InvariantCulture);
            var kids = int.Parse(pieces[5]
                                 .Split()[0], System.Globalization.CultureInfo.InvariantCulture);
            var flags = pieces[6];

            children[i] = new()
            {
                Id = nodeId1,
                Type = nodeType,
                Board = board,
                OopChipsInvested = oopOut,
                IpChipsInvested = ipOut,
                StartingPot = start,
                ChildCount = kids,
                Flags = flags
            };
        }

        return ReverseActionOrder
            ? children.Reverse()
                      .ToArray()
            : children;
    }

    public async Task<Node[]> ShowChildrenAsync(string nodeId, CancellationToken token = default)
    {
        var result = await SendCommandAsync($"show_children {nodeId}", true, token)
            .ConfigureAwait(false);
        // Same chunk layout as ShowChildren; only the board parsing and the error message differ.
        var childResults = result.Split(new[] { "child " }, StringSplitOptions.RemoveEmptyEntries);
        var children = new Node[childResults.Length];

        for (var i = 0; i < childResults.Length; i++)
        {
            var pieces = childResults[i]
                .Split(_splitChars, StringSplitOptions.RemoveEmptyEntries);

            if (!Enum.TryParse<NodeType>(pieces[2].Trim(), out var nodeType))
            {
                _logger.LogError("Couldn't gather node type from {Response}", result);
                throw new("Couldn't gather the node type");
            }

            var nodeId1 = pieces[1].Trim();
            var board = PokerHelper.GetCardsFromString(pieces[3].Trim());

            var pot = pieces[4].Trim()
                               .Split();
            var oopOut = int.Parse(pot[0], System.Globalization.CultureInfo.InvariantCulture);
            var ipOut = int.Parse(pot[1], System.Globalization.CultureInfo.InvariantCulture);
            var start = int.Parse(pot[2], System.Globalization.CultureInfo.InvariantCulture);
            var kids = int.Parse(pieces[5].Trim()
                                          .Split()[0], System.Globalization.CultureInfo.InvariantCulture);
            var flags = pieces[6];

            children[i] = new()
            {
                Id = nodeId1,
                Type = nodeType,
                Board = board,
                OopChipsInvested = oopOut,
                IpChipsInvested = ipOut,
                StartingPot = start,
                ChildCount = kids,
                Flags = flags
            };
        }

        return ReverseActionOrder
            ? children.Reverse()
                      .ToArray()
            : children;
    }

    /// <summary>
    /// A single-line request: in the default mode only the first reply line is parsed, one float
    /// per whitespace-separated token, after the same nan/inf rewrite.
    /// </summary>
    public async Task<float[]> ShowRangeAsync(RelativePosition pos, string nodeId, CancellationToken token = default)
    {
        var command = $"show_range {pos} {nodeId}";
        var result = await SendCommandAsync(command, false, token)
            .ConfigureAwait(false);

        return result.Replace("nan", "NaN")
                     .Replace("inf", "Infinity")
                     .Split()
                     .Select(f => float.Parse(f, System.Globalization.CultureInfo.InvariantCulture))
                     .ToArray();
    }

    /// <summary>
    /// The whole reply must be one integer in invariant format, or int.Parse throws
    /// FormatException.
    /// </summary>
    public async Task<int> ShowEffectiveStackAsync(CancellationToken token = default)
    {
        var response = await SendCommandAsync("show_effective_stack", false, token)
            .ConfigureAwait(false);
        var stack = int.Parse(response, System.Globalization.CultureInfo.InvariantCulture);

        return stack;
    }

    /// <summary>
    /// Parses only the first reply line into an array of fixed length 1326. Each parsed value is
    /// shifted by chipsOut; for example, token "4.5" with chipsOut 10 gives 14.5. Tokens that fail
    /// to parse, and slots past the last token, stay 0.
    /// </summary>
    public async Task<float[]> CalcEvAsync(
        RelativePosition position,
        string nodeId,
        int chipsOut = 0,
        CancellationToken token = default)
    {
        var response = await SendCommandAsync($"calc_ev {position} {nodeId}", true, token)
            .ConfigureAwait(false);

        var lines = response.Split("\n".ToCharArray());
        var evs = new float[1326];
        var evLines = lines[0]
                      .Split(' ');
        for (var i = 0; i < evLines.Length; i++)
        {
            if (float.TryParse(evLines[i], System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var ev))
            {
                evs[i] = ev + chipsOut;
            }
        }

        return evs;
    }

    /// <summary>
    /// Returns a two-row array: row 0 holds the first reply line as EVs plus chipsOut, and row 1
    /// holds the second line's values unchanged. Unlike CalcEvAsync, its length follows the token
    /// count and bad tokens throw.
    /// </summary>
    public async Task<float[][]> CalcEvWithMatchups(
        RelativePosition pos,
        string nodeId,
        int chipsOut = 0,
        CancellationToken token = default)
    {
        var calcResponse = await SendCommandAsync($"calc_ev {pos} {nodeId}", true, token)
            .ConfigureAwait(false);
        var pieces = calcResponse.Split(_splitChars, StringSplitOptions.RemoveEmptyEntries);

        var evString = pieces[0]
                       .Replace("nan", "NaN")
                       .Replace("inf", "Infinity");
        var matchupsString = pieces[1]
                             .Replace("nan", "NaN")
                             .Replace("inf", "Infinity");

        var evs = Array.ConvertAll(
            evString.Split(" ".ToArray(), StringSplitOptions.RemoveEmptyEntries),
            f => float.Parse(f, System.Globalization.CultureInfo.InvariantCulture) + chipsOut);

        var matchups = Array.ConvertAll(
            matchupsString.Split(" ".ToArray(), StringSplitOptions.RemoveEmptyEntries),
            f => float.Parse(f, System.Globalization.CultureInfo.InvariantCulture));

        return [evs, matchups];
    }

    /// <summary>
    /// Row 1 of CalcEvWithMatchups; chipsOut is 0 because the EV row is discarded.
    /// </summary>
    public async Task<float[]> GetMatchupsAsync(
        RelativePosition position,
        string nodeId,
        CancellationToken token = default)
    {
        var resultString = await CalcEvWithMatchups(position, nodeId, 0, token)
            .ConfigureAwait(false);

        return resultString[1];
    }

    /// <summary>
    /// Null returns the solver's own line list, one entry per non-empty reply line. Preflop walks
    /// the tree from the root id "r" instead, and any other street throws NotImplementedException.
    /// </summary>
    public async Task<List<string>> ShowAllLines(Street? street = null, CancellationToken token = default)
    {
        if (street == null)
        {
            var rootLines = await SendCommandAsync("show_all_lines", false, token)
                .ConfigureAwait(false);
            return rootLines.Split(
                    "\n"
                        .ToCharArray(),
                    StringSplitOptions
                        .RemoveEmptyEntries)
                            .ToList();
        }

        if (street == Street.Preflop)
        {
            var preFlopLines = new List<string>();
            GetAllPreflopLines("r", preFlopLines);

            return preFlopLines;
        }

        throw new NotImplementedException();
    }

    /// <summary>
    /// Depth-first, pre-order walk using the synchronous commands. Each ShowNode and ShowChildren
    /// call takes and releases the semaphore separately, so other commands can run between steps of
    /// the walk.
    /// </summary>
    private void GetAllPreflopLines(string nodeId, List<string> allPreflopLines)
    {
        var currentNode = ShowNode(nodeId);
        // A split node is recorded but not descended into, so the walk never goes past it.
        if (currentNode.Type == NodeType.SPLIT_NODE)
        {
            allPreflopLines.Add(nodeId);
            return;
        }

        // End nodes are neither recorded nor expanded.
        if (currentNode.Type == NodeType.END_NODE)
        {
            return;
        }

        allPreflopLines.Add(nodeId);

        // Children come back reversed by ShowChildren, so siblings are visited in that reversed
        // order.
        var children = ShowChildren(nodeId);
        foreach (var child in children)
        {
            GetAllPreflopLines(child.Id, allPreflopLines);
        }
    }

    /// <summary>
    /// Kill can throw when the process has already exited or cannot be ended; those two exceptions
    /// are ignored so that the process and semaphore are still disposed.
    /// </summary>
    public void Dispose()
    {
        try
        {
            _solverProcess.Kill();
        }
        catch (System.ComponentModel.Win32Exception)
        {
        }

        catch (InvalidOperationException)
        {
        }

        _solverProcess.Dispose();
        _solverSemaphore.Dispose();
    }

    /// <summary>
    /// Returns null for any exception from ShowNodeAsync, including cancellation and parse
    /// failures, so callers cannot tell a missing node from a cancelled request.
    /// </summary>
    public async Task<Node?> TryShowNode(string nodeId, CancellationToken token = default)
    {
        try
        {
            var response = await ShowNodeAsync(nodeId, token)
                .ConfigureAwait(false);
            return response;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
