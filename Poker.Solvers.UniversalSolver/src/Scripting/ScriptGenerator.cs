/*
 * Builds a text script of solver commands: ranges, board, stack and pot settings, forced lines,
 * then a solve-and-save block for each board. The forced lines come from a recursive walk over
 * every betting sequence the betting configurations allow. Each line is a space-separated list of
 * the acting player's cumulative chip total after each action. Only lines whose last total equals
 * the starting effective stack become add_line commands. At each node the walk takes the first
 * configuration whose SPR range fits, turns that street's size strings into chip totals, and thins
 * near-equal sizes with MergeSimilarSizes. It then recurses until the line ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Poker.Enums;
using Poker.Extensions;

namespace Poker.Solvers.UniversalSolver.Scripting;

public static class ScriptGenerator
{
    /// <summary>
    /// Unpacks a ScriptConfiguration into the full overload. The fields map one-to-one, and
    /// MinPercentBetSizeDiff feeds minimumPercentSizeDiff.
    /// </summary>
    public static string GenerateScript(ScriptConfiguration configuration)
    {
        return GenerateScript(configuration.BettingConfigurations, configuration.OopRange, configuration.IpRange,
            configuration.Boards, configuration.StartingPot, configuration.StartingEffStack, configuration.MinBetInChips,
            configuration.RakePercentOfPot, configuration.RakeCapInChips,
            configuration.SaveType, configuration.Threads, configuration.Accuracy, configuration.GoSeconds,
            configuration.SaveDirectory, configuration.IsFirstBetADonk, configuration.MinPercentBetSizeDiff);
    }

    /// <summary>
    /// Only boards[0] sets the street for the tree walk and the header's set_board. Later boards
    /// are swapped in by set_board before their own build_tree. Chip amounts are written with
    /// invariant culture, so decimals use a dot.
    /// </summary>
    public static string GenerateScript(List<BettingConfiguration> bettingConfigurations, float[] oopRange,
        float[] ipRange, List<List<string>> boards, float startingPot, float startingEffStack,
        float minBetInChips, float rakePercentOfPot, float rakeCapInChips, SaveType saveType,
        int threads = 0, float accuracy = 0.5f,
        float goSeconds = -1, string saveDirectory = "", bool isFirstBetADonk = false,
        float minimumPercentSizeDiff = 12)
    {
        // The card count of the first board picks the street: 0, 3, 4 or 5 cards. Any other count
        // throws ApplicationException.
        var streetToSolve = boards[0].Count switch
        {
            0 => Street.Preflop,
            3 => Street.Flop,
            4 => Street.Turn,
            5 => Street.River,
            _ => throw new ApplicationException()
        };

        // Filled by AddScriptLines with each finished action sequence; an existing entry is not
        // added twice.
        var lines = new List<string>();
        // The walk starts with OOP to act, no chips out, no bet on the street and zero counters.
        // isFirstBetADonk is passed in as "IP bet last on the previous street", so on the turn or
        // river OOP's first action uses the donk sizes.
        AddScriptLines(lines, bettingConfigurations, streetToSolve,
            startingPot, 0, 0, startingEffStack, minBetInChips,
            "", RelativePosition.OOP, isFirstBetADonk, false,
            0, 0, 0, 0, minimumPercentSizeDiff);

        // filter lines that end with a jam
        var jamLines = lines
            .Where(l => l.EndsWith(FormattableString.Invariant($"{startingEffStack}")))
            .ToList();

        // The header comes in a fixed order, with the add_line commands after clear_lines.
        // Accuracy is a percent of the starting pot, e.g. pot 100 and accuracy 0.5 give
        // set_accuracy 0.5.
        return string.Join('\n', new List<string>(9)
        {
            $"set_threads {threads}",
            FormattableString.Invariant($"set_accuracy {startingPot * (accuracy / 100.0f)}"),
            $"set_range OOP {string.Join(' ', oopRange.Select(r => r.ToString(CultureInfo.InvariantCulture)))}",
            $"set_range IP {string.Join(' ', ipRange.Select(r => r.ToString(CultureInfo.InvariantCulture)))}",
            $"set_board {string.Join("", boards[0])}",
            FormattableString.Invariant($"set_eff_stack {startingEffStack}"),
            "set_isomorphism 1 0",
            FormattableString.Invariant($"set_pot 0 0 {startingPot}"),
            "clear_lines"
        }.Concat(jamLines.Select(l => "add_line " + l)).Concat(
            Enumerable.Range(0, boards.Count).SelectMany(i =>
            {
                // The board's cards are joined with no separator, and the result is reused as the
                // save-file name.
                var boardString = string.Join("", boards[i]);
                // With an empty saveDirectory, Path.Combine returns just the file name, so the
                // path is relative.
                var saveFile = Path.Combine(saveDirectory, boardString + ".cfr");
                // Saving is on when saveType is not None (0) or a directory is given. Each board
                // then opens with skip_if_done aimed at the "next" label written after its dump,
                // and ends with dump_tree: Turn maps to no_rivers, Flop to no_turns, and every
                // other value to full. set_board is emitted only for i > 0, since the header
                // already set the first board. Rake is sent as a fraction (5 becomes 0.05) only
                // when positive. go gets a time limit only when goSeconds is above -1.
                return (saveType != 0 || !string.IsNullOrWhiteSpace(saveDirectory)
                    ? new[] { $"skip_if_done {saveFile} next" }
                    : Array.Empty<string>()).Concat(
                    new List<string> { ((i > 0) ? $"set_board {string.Join("", boardString)}" : null) }
                        .FilterNotNull()
                        .Concat(new List<string> { "build_tree" })
                        .Concat((rakePercentOfPot > 0.0f)
                            ? [FormattableString.Invariant($"set_rake {rakePercentOfPot / 100} {rakeCapInChips}")]
                            : Array.Empty<string>())
                        .Concat(new List<string> { (goSeconds > -1.0f) ? FormattableString.Invariant($"go {goSeconds} seconds") : "go" })
                        .Concat(new List<string> { "wait_for_solver" })
                        .Concat((saveType != 0 || !string.IsNullOrWhiteSpace(saveDirectory))
                            ?
                            [
                                saveType switch
                                {
                                    SaveType.Turn => $"dump_tree \"{saveFile}\" no_rivers",
                                    SaveType.Flop => $"dump_tree \"{saveFile}\" no_turns",
                                    _ => $"dump_tree \"{saveFile}\" full"
                                }
                            ]
                            : Array.Empty<string>())
                        .Concat(new List<string>
                        {
                            "LABEL: next",
                            $"echo \"{i + 1} out of {boards.Count} done\"",
                            "solver_time"
                        }));
            })).Concat(new List<string>
        {
            "echo \"This script has completed. You can close this window.\""
        })
        .Concat((!string.IsNullOrWhiteSpace(saveDirectory)
            ? new[] { $"echo \"Saved files are in the {saveDirectory} directory\"" }
            : Array.Empty<string>()).ToList()).ToList());
    }

    /// <summary>
    /// Depth-first walk of the betting tree. oopChipsOut and ipChipsOut are cumulative chips beyond
    /// startingPot and carry across streets. streetActionCount, streetBetCount, lastBetSize and
    /// lastBetOnCurrentStreet are per street. Each call lists the acting player's options and
    /// either records a finished line or recurses with the updated state.
    /// </summary>
    private static void AddScriptLines(List<string> lines, List<BettingConfiguration> bettingConfigurations,
        Street street, float startingPot, float oopChipsOut, float ipChipsOut, float startingEffStack,
        float minBetInChips, string currentLine, RelativePosition actingPosition, bool wasIpLastToBetPreviousStreet,
        bool hasBetOnCurrentStreet, int streetActionCount, int streetBetCount, float lastBetSize,
        float lastBetOnCurrentStreet, float minPercentBetSizeDiff)
    {
        if (lines == null)
            throw new ArgumentNullException(nameof(lines));
        // SPR uses the pot including both players' chips out and the shorter remaining stack.
        var spr = GetSpr(startingEffStack, startingPot + ipChipsOut + oopChipsOut, ipChipsOut, oopChipsOut);
        // A donk spot is OOP first to act on a street after IP made the last bet or raise on the
        // previous one.
        var isFirstToActAndDonkBet = actingPosition == RelativePosition.OOP
                                     && wasIpLastToBetPreviousStreet
                                     && !hasBetOnCurrentStreet;
        // The first configuration whose inclusive MinSpr..MaxSpr range holds the rounded SPR wins,
        // so list order settles overlaps. With no match, First throws InvalidOperationException.
        var bettingConfiguration = bettingConfigurations.First(c => c.MaxSpr >= spr && c.MinSpr <= spr);
        var sizesInSyntaxFormat =
            actingPosition == RelativePosition.OOP
                ? GetOopSizes(bettingConfiguration, street, hasBetOnCurrentStreet, isFirstToActAndDonkBet)
                : GetIpSizes(bettingConfiguration, street, hasBetOnCurrentStreet);
        var sizesInChips = GetSizesInChips(bettingConfiguration, actingPosition, startingPot,
            oopChipsOut, ipChipsOut, minBetInChips, startingEffStack, sizesInSyntaxFormat, street, streetBetCount,
            lastBetSize, isFirstToActAndDonkBet, lastBetOnCurrentStreet);
        // The last number in the line is the previous actor's total. If it is also one of the
        // current options (a call, or a check on a new street where totals are equal), it is
        // shielded from merging so that option cannot be dropped.
        float? lastSizeToIgnore = null;
        if (!string.IsNullOrWhiteSpace(currentLine))
        {
            var lastSize = float.Parse(currentLine.Split(' ').Last(), CultureInfo.InvariantCulture);
            if (sizesInChips.Contains(lastSize))
            {
                lastSizeToIgnore = lastSize;
            }
        }

        // Merging measures sizes against the pot as it stands after the trailing player matches.
        sizesInChips = MergeSimilarSizes(sizesInChips, minPercentBetSizeDiff,
            GetPotSize(startingPot, oopChipsOut, ipChipsOut), lastSizeToIgnore);
        foreach (var size in sizesInChips)
        {
            // Each action appends the actor's new cumulative total, e.g. "" then "25", then "25
            // 75".
            var newLine = FormattableString.Invariant($"{currentLine} {size}").Trim();

            // terminal node
            if (size == startingEffStack || (hasBetOnCurrentStreet && actingPosition == RelativePosition.IP && size == ipChipsOut)
                || (hasBetOnCurrentStreet && actingPosition == RelativePosition.OOP && size == oopChipsOut))
            {
                if (!lines.Contains(newLine))
                {
                    lines.Add(newLine);
                }

                continue;
            }

            var newActingPosition = actingPosition;
            var newStreet = street;
            var newStreetActionCount = streetActionCount + 1;
            var newStreetBetCount = streetBetCount;
            var newLastBetSize = lastBetSize;
            var newLastBetOnCurrentStreet = lastBetOnCurrentStreet;
            if (actingPosition == RelativePosition.IP)
            {
                ipChipsOut = size;
                newActingPosition = RelativePosition.OOP;
                // Putting in more than the opponent is a bet or raise. It counts toward the street
                // cap, marks IP as last aggressor and records the increment, e.g. OOP at 10 and IP
                // to 30 gives lastBetSize 20, also added to lastBetOnCurrentStreet.
                if (ipChipsOut > oopChipsOut)
                {
                    newStreetBetCount = streetBetCount + 1;
                    hasBetOnCurrentStreet = true;
                    wasIpLastToBetPreviousStreet = true;
                    newLastBetSize = ipChipsOut - oopChipsOut;
                    newLastBetOnCurrentStreet += newLastBetSize;
                }
                else
                {
                    // A check or call by IP clears the aggressor flag, so the next street is not a
                    // donk spot.
                    wasIpLastToBetPreviousStreet = false;
                }
            }
            else
            {
                oopChipsOut = size;
                newActingPosition = RelativePosition.IP;
                // An OOP bet or raise clears the IP-aggressor flag. An OOP check or call leaves
                // it, so IP bet then OOP call makes the next street a donk spot.
                if (oopChipsOut > ipChipsOut)
                {
                    newStreetBetCount = streetBetCount + 1;
                    hasBetOnCurrentStreet = true;
                    wasIpLastToBetPreviousStreet = false;
                    newLastBetSize = oopChipsOut - ipChipsOut;
                    newLastBetOnCurrentStreet += newLastBetSize;
                }
            }

            // The street closes once there have been at least two actions and the totals match,
            // e.g. check-check or bet-call. A lone OOP check has count 1 and does not close it.
            if (newStreetActionCount > 1 && ipChipsOut == oopChipsOut)
            {
                // A river close ends the hand, so the line is recorded instead of recursed.
                if (street == Street.River)
                {
                    if (lines.Contains(newLine))
                    {
                        continue;
                    }

                    lines.Add(newLine);
                    continue;
                }

                // A turn close moves to the river; any other street moves to the turn. OOP opens
                // the new street and the per-street counters reset, while chip totals carry over.
                newStreet = street == Street.Turn ? Street.River : Street.Turn;
                newActingPosition = RelativePosition.OOP;
                hasBetOnCurrentStreet = false;
                newStreetActionCount = 0;
                newStreetBetCount = 0;
                newLastBetSize = 0;
                newLastBetOnCurrentStreet = 0;
            }

            AddScriptLines(lines, bettingConfigurations, newStreet, startingPot, oopChipsOut, ipChipsOut,
                startingEffStack, minBetInChips, newLine, newActingPosition, wasIpLastToBetPreviousStreet,
                hasBetOnCurrentStreet, newStreetActionCount, newStreetBetCount, newLastBetSize,
                newLastBetOnCurrentStreet, minPercentBetSizeDiff);
        }
    }

    /// <summary>
    /// Returns the pot after the smaller contribution is matched: startingPot plus twice the larger
    /// total, e.g. 10 with 5 and 0 gives 20. Argument order does not matter.
    /// </summary>
    private static float GetPotSize(float startingPot, float chipsOut1, float chipsOut2)
    {
        var ipChips = chipsOut1 > chipsOut2 ? chipsOut1 : chipsOut2;
        var oopChips = chipsOut1 < chipsOut2 ? chipsOut1 : chipsOut2;
        var diffChips = Math.Abs(ipChips - oopChips);
        return startingPot + ipChips + oopChips + diffChips;
    }
    
    /// <summary>
    /// Merges sizes that can only have a marginal impact on both strategy and EV.
    /// </summary>
    public static List<float> MergeSimilarSizes(List<float> betSizes, float mergingThreshold, float pot, float? ignoreSize = null)
    {
        // A zero threshold returns the caller's list as is: unsorted, with ignoreSize still in it.
        if (mergingThreshold == 0) // feature disabled
        {
            return betSizes;
        }

        // The protected size stays out of the comparisons and is added back at the end.
        if (ignoreSize.HasValue)
        {
            betSizes.Remove(ignoreSize.Value);
        }

        // Sorting largest first means each candidate is compared only with larger sizes already
        // kept. This sorts the caller's list in place.
        betSizes.Sort((a, b) => b.CompareTo(a));

        var mergedSizes = new List<float>();
        foreach (var currentSize in betSizes)
        {
            var doNotAdd = false;
            foreach (var previousSize in mergedSizes)
            {
                var currentSizeAsPctPot = currentSize / pot * 100;
                var previousSizeAsPctPot = previousSize / pot * 100;
                var largerSizeAsPctPot = Math.Max(currentSizeAsPctPot, previousSizeAsPctPot);
                var smallerSizeAsPctPot = Math.Min(currentSizeAsPctPot, previousSizeAsPctPot);
                // With pot 100 and threshold 12, a kept 75 against 66 gives 175/166 ≈ 1.05, so 66
                // is dropped. Against 50 it gives 175/150 ≈ 1.17, so 50 is kept.
                var relativeIncrease = (100 + largerSizeAsPctPot) / (100 + smallerSizeAsPctPot);
                if (relativeIncrease < 1 + (mergingThreshold * .01)) // merge size if threshold is not less than a certain pct
                {
                    doNotAdd = true;
                    break;
                }
            }

            if (!doNotAdd)
            {
                mergedSizes.Add(currentSize);
            }
        }

        if (ignoreSize.HasValue && !mergedSizes.Contains((float)ignoreSize))
        {
            mergedSizes.Add((float)ignoreSize);
        }

        // The result is ascending, so the actor's own total, the lowest option, is walked first.
        mergedSizes.Sort();
        return mergedSizes;
    }

    /// <summary>
    /// Builds the acting player's options as cumulative chip totals. Their own current total comes
    /// first, then the opponent's total when it differs, then the configured sizes, then an
    /// optional all-in.
    /// </summary>
    private static List<float> GetSizesInChips(BettingConfiguration betConfig, RelativePosition actingPosition,
        float startingPot, float oopChipsOut, float ipChipsOut, float minBetInChips, float startingEffStack,
        List<string> sizesInSyntaxFormat, Street street, int streetBetCount,
        float lastBetSize,
        bool isFirstToActAndDonkBet, float lastBetOnCurrentStreet)
    {
        // Keeping their own total means adding no chips: a check, or, facing a bet, not calling.
        var sizes = new List<float>(1)
        {
            actingPosition == RelativePosition.IP ? ipChipsOut : oopChipsOut
        };
        if (oopChipsOut != ipChipsOut)
        {
            sizes.Add(actingPosition == RelativePosition.IP
                ? oopChipsOut
                : ipChipsOut); // calling the other player's size
        }

        // Counts the bet this action would make. Once it reaches a positive cap for the street,
        // only the jam is offered beyond the first options, e.g. cap 3 with two bets already made.
        streetBetCount++;
        if ((street == Street.Flop && betConfig.BettingCapFlop > 0 && streetBetCount >= betConfig.BettingCapFlop) ||
            (street == Street.Turn && betConfig.BettingCapTurn > 0 && streetBetCount >= betConfig.BettingCapTurn) ||
            (street == Street.River && betConfig.BettingCapRiver > 0 && streetBetCount >= betConfig.BettingCapRiver))
        {
            sizes.Add(startingEffStack);
            return sizes;
        }

        foreach (var sizeInSyntaxFormat in sizesInSyntaxFormat)
        {
            // Blank entries are skipped, so an empty string switches a size list off.
            if (string.IsNullOrWhiteSpace(sizeInSyntaxFormat))
                continue;
            var sizeInChips = ConvertSyntaxSizeToChips(startingPot, oopChipsOut,
                ipChipsOut, sizeInSyntaxFormat,
                startingEffStack, minBetInChips, betConfig.AllinThresholdStartingStack,
                betConfig.AllinThresholdCurrentStack, lastBetSize,
                lastBetOnCurrentStreet);
            if (!sizes.Contains(sizeInChips))
            {
                sizes.Add(sizeInChips);
            }
        }

        if (CanAddAllin(betConfig, actingPosition, street, startingPot, oopChipsOut, ipChipsOut, startingEffStack) &&
            !sizes.Contains(startingEffStack))
        {
            // In a donk spot, an empty donk list or a blank first entry also suppresses the
            // all-in.
            if (!isFirstToActAndDonkBet || !string.IsNullOrWhiteSpace(sizesInSyntaxFormat.FirstOrDefault()))
            {
                sizes.Add(startingEffStack);
            }
        }

        return sizes;
    }

    /// <summary>
    /// ipChipsOutChips holds the smaller total and oopChipsOutChips the larger, whichever player
    /// has them. The stack left after matching the larger total is compared with the pot after that
    /// match, e.g. pot 10, totals 40 and 20, stack 100 gives 60/90 ≈ 67%. Above
    /// AddAllinIfLessThanPercentOfPot nothing is added. Otherwise the position-and-street flag
    /// decides, and preflop always returns false.
    /// </summary>
    private static bool CanAddAllin(BettingConfiguration betConfig, RelativePosition actingPosition, Street street,
        float startingPot, float oopChipsOut, float ipChipsOut, float startingEffStack)
    {
        var ipChipsOutChips = ipChipsOut < oopChipsOut ? ipChipsOut : oopChipsOut;
        var oopChipsOutChips = ipChipsOut > oopChipsOut ? ipChipsOut : oopChipsOut;
        var diffChips = Math.Abs(oopChipsOutChips - ipChipsOutChips);
        var potSize = startingPot + oopChipsOutChips + ipChipsOutChips + diffChips;
        var effStackInChips = startingEffStack - ipChipsOutChips - diffChips;
        var effStackAsPctOfPot = effStackInChips / potSize * 100f;
        if (effStackAsPctOfPot > betConfig.AddAllinIfLessThanPercentOfPot)
        {
            return false;
        }

        if (actingPosition == RelativePosition.IP &&
            ((street == Street.Flop && betConfig.IpAddAllinFlop) ||
             (street == Street.Turn && betConfig.IpAddAllinTurn) ||
             (street == Street.River && betConfig.IpAddAllinRiver)))
        {
            return true;
        }

        if (actingPosition == RelativePosition.OOP &&
            ((street == Street.Flop && betConfig.OopAddAllinFlop) ||
             (street == Street.Turn && betConfig.OopAddAllinTurn) ||
             (street == Street.River && betConfig.OopAddAllinRiver)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Converts one size string into the actor's new cumulative total. ipChipsOut holds the larger
    /// input and oopChipsOut the smaller, whoever acts. startingPotSizeInChips is the pot after the
    /// smaller is matched.
    /// </summary>
    private static float ConvertSyntaxSizeToChips(float startingPot, float chipsOut1, float chipsOut2,
        string sizeInSyntax, float startingStack, float minBetInChips,
        float allinThresholdStartingStack, float allinThresholdCurrentStack, float lastBetSize,
        float lastBetOnCurrenStreet)
    {
        var ipChipsOut = chipsOut1 > chipsOut2 ? chipsOut1 : chipsOut2;
        var oopChipsOut = chipsOut1 < chipsOut2 ? chipsOut1 : chipsOut2;
        var rawDiff = Math.Abs(ipChipsOut - oopChipsOut);
        var startingPotSizeInChips = startingPot + ipChipsOut + oopChipsOut + rawDiff;
        // Lowercasing lets suffixes match in either case. "ai" ends in none of the suffixes, so
        // checking it later is fine.
        sizeInSyntax = sizeInSyntax.ToLower();
        float sizeInChips;
        if (sizeInSyntax.EndsWith("m"))
        {
            if (!float.TryParse(sizeInSyntax.Replace("m", ""), out var minBetMultiple))
            {
                throw new ApplicationException("invalid bet size syntax " + sizeInSyntax);
            }

            // "m" multiplies the street's summed bet increments and subtracts one of them: 20 with
            // "3m" adds 40 chips.
            sizeInChips = (lastBetOnCurrenStreet * minBetMultiple) - lastBetOnCurrenStreet;
        }
        else if (sizeInSyntax.EndsWith("x"))
        {
            if (!float.TryParse(sizeInSyntax.Replace("x", ""), out var betXMultiple))
            {
                throw new ApplicationException("invalid bet size syntax " + sizeInSyntax);
            }

            // "x" multiplies the current gap between totals and subtracts one gap: gap 20 with
            // "2.5x" adds 30.
            sizeInChips = (rawDiff * betXMultiple) - rawDiff;
        }
        else if (sizeInSyntax.EndsWith("c"))
        {
            if (!float.TryParse(sizeInSyntax.Replace("c", ""), out var absoluteSize))
            {
                throw new ApplicationException("invalid bet size syntax " + sizeInSyntax);
            }

            // "c" is an absolute chip amount.
            sizeInChips = absoluteSize;
        }
        else if (sizeInSyntax.EndsWith("e"))
        {
            if (!float.TryParse(sizeInSyntax.Replace("e", ""), out var equalStackSplits))
            {
                throw new ApplicationException("invalid bet size syntax " + sizeInSyntax);
            }

            // "e" splits the remaining stack into n geometric bets, then halves the result. For
            // example, pot 100, stack left 150 and "2e" give (400/100)^(1/2) - 1 = 1, halved to
            // 0.5, so 50 chips.
            var stackRemaining = startingStack - ipChipsOut;
            var sprFactor = (startingPotSizeInChips + 2 * stackRemaining) / startingPotSizeInChips;
            var splitExponential = 1 / equalStackSplits;
            var fracSizePot = Math.Pow(sprFactor, splitExponential) - 1;
            var fracSizeToReduceAgreesivenenss = .5 * fracSizePot;
            sizeInChips = startingPotSizeInChips * (float)fracSizeToReduceAgreesivenenss;
        }
        else if (sizeInSyntax.Equals("ai"))
        {
            // "ai" is the whole starting stack.
            sizeInChips = startingStack;
        }
        else
        {
            // A bare number is a percent of the pot after the match: "75" with pot 100 gives 75.
            if (!float.TryParse(sizeInSyntax, out var x))
            {
                throw new ApplicationException("invalid bet size syntax " + sizeInSyntax);
            }

            sizeInChips = startingPotSizeInChips * x / 100;
        }

        // The size is raised to at least the previous bet increment, then to at least
        // minBetInChips.
        if (sizeInChips < lastBetSize)
        {
            sizeInChips = lastBetSize;
        }

        if (sizeInChips < minBetInChips)
        {
            sizeInChips = minBetInChips;
        }

        // The increment goes on top of matching the larger total: totals 20 and 40 plus 30 gives
        // 70.
        var totalSize = sizeInChips + rawDiff + oopChipsOut;
        var stackRemweaining = startingStack - oopChipsOut;
        // A jam is forced if the increment is at least allinThresholdCurrentStack percent of the
        // smaller player's remaining stack, or the total reaches allinThresholdStartingStack
        // percent of the stack, or it reaches the stack. For example, stack 100, actor at 20,
        // increment 70 and threshold 80 give 70/80 = 0.875, so the total becomes 100.
        if (sizeInChips / stackRemweaining >= (allinThresholdCurrentStack / 100))
        {
            totalSize = startingStack;
        }
        else if (totalSize >= startingStack * (allinThresholdStartingStack / 100))
        {
            totalSize = startingStack;
        }
        else if (totalSize >= startingStack)
        {
            totalSize = startingStack;
        }

        // Rounded to whole chips with halves going to even, e.g. 12.5 becomes 12.
        return (float)Math.Round(totalSize, MidpointRounding.ToEven);
    }

    /// <summary>
    /// Despite its name, deepStack is the shorter remaining stack, divided by the pot and rounded
    /// half to even: 97.5 over 10 gives 10.
    /// </summary>
    private static int GetSpr(float startingEfStack, float pot, float chips1, float chips2)
    {
        var stack1 = startingEfStack - chips1;
        var stack2 = startingEfStack - chips2;
        var deepStack = stack1 < stack2 ? stack1 : stack2;
        return (int)Math.Round(deepStack / pot, MidpointRounding.ToEven);
    }

    /// <summary>
    /// On the flop only bet versus raise matters, so the donk flag is ignored there. On the turn
    /// and river the donk list takes precedence. Preflop throws ApplicationException.
    /// </summary>
    private static List<string> GetOopSizes(BettingConfiguration betConfig, Street street, bool hasBetOnStreet,
        bool isDonkBet)
    {
        if (street is Street.Flop)
        {
            return hasBetOnStreet ? betConfig.OopFlopRaiseSizes : betConfig.OopFlopBetSizes;
        }

        if (street is Street.Turn)
        {
            if (isDonkBet)
            {
                return betConfig.OopTurnDonkSizes;
            }

            return hasBetOnStreet ? betConfig.OopTurnRaiseSizes : betConfig.OopTurnBetSizes;
        }

        if (street is Street.River)
        {
            if (isDonkBet)
            {
                return betConfig.OopRiverDonkSizes;
            }

            return hasBetOnStreet ? betConfig.OopRiverRaiseSizes : betConfig.OopRiverBetSizes;
        }

        throw new ApplicationException();
    }

    /// <summary>
    /// IP's list depends only on the street and whether a bet is on it. Preflop throws
    /// ApplicationException.
    /// </summary>
    private static List<string> GetIpSizes(BettingConfiguration betConfig, Street street, bool hasBetOnStreet)
    {
        if (street is Street.Flop)
        {
            return hasBetOnStreet ? betConfig.IpFlopRaiseSizes : betConfig.IpFlopBetSizes;
        }

        if (street is Street.Turn)
        {
            return hasBetOnStreet ? betConfig.IpTurnRaiseSizes : betConfig.IpTurnBetSizes;
        }

        if (street is Street.River)
        {
            return hasBetOnStreet ? betConfig.IpRiverRaiseSizes : betConfig.IpRiverBetSizes;
        }

        throw new ApplicationException();
    }
}
