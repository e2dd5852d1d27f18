/*
 * Runs the authoring workflow for one teltetec hand at a time, holding the hand in Current with
 * IsActive as its flag. StartAsync checks the stakes, asks for name, seat and hand, and opens a
 * session. AddDecisionPointAsync, RemoveDecisionPoint and PruneDecisionsByNodeId edit that
 * session, and each does nothing when no session is open. EndAsync shows a preview, serializes the
 * ordered decisions to JSON through a prebuilt type info, shows the result, and then clears the
 * state through Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Core.Drills;
using Belrirel.Core.Shared;
using Belrirel.Core.Solving;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Shared.Dialogs;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

public class TeltetecHandBuilder(IInteractionService interactionService)
{
    private readonly IInteractionService _interactionService = interactionService;

    public bool IsActive { get; private set; }
    public TeltetecHandBuildSession? Current { get; private set; }

    public async Task StartAsync(TeltetecSimIdentity identity, TeltetecStakes stakes, string nodeId)
    {
        // Only one session can be open, so a second start while one is active is ignored.
        if (IsActive)
        {
            return;
        }

        // A big blind that is not a positive, finite chip amount cannot produce a playable spot.
        if (!float.IsFinite(stakes.PreflopBbInChips) || stakes.PreflopBbInChips <= 0f)
        {
            await _interactionService.AlertAsync(
                "Create Teltetec",
                "A teltetec cannot be authored against this sim — its preflop big blind is not a positive chip amount.",
                true);
            return;
        }

        // A blank node id starts the hand at the root node "r:0".
        var startNodeId = string.IsNullOrWhiteSpace(nodeId) ? "r:0" : nodeId;

        // The table size comes from the live sim's identity.
        var viewModel = new CreateTeltetecHandViewModel(identity.TableSize, stakes.StraddleType);
        var result = await _interactionService.RequestAsync(viewModel, DialogPlacements.FillOnSmall);

        // A null result means the dialog was dismissed, and no session is created.
        if (result is null)
        {
            return;
        }

        string heroHand;
        try
        {
            // A parse failure of any kind is caught and shown as an alert, and no session is
            // opened.
            heroHand = ParseHandCardsStatic(result.HeroHand);
        }
        catch
        {
            await _interactionService.AlertAsync(
                "Invalid Hero Hand",
                "The hero hand provided is not valid. Please enter a valid hand (e.g., AhKh, 7d8d).",
                true);
            return;
        }

        Current = new TeltetecHandBuildSession(
            identity,
            stakes,
            result.Name,
            result.HeroPosition,
            heroHand,
            startNodeId
        );

        // Current is assigned before IsActive, so the flag never reports a session that does not
        // exist yet.
        IsActive = true;
    }

    public async Task AddDecisionPointAsync(
        string nodeId,
        IReadOnlyList<PlayerActionOption> strategy
    )
    {
        if (!IsActive || Current is null)
        {
            return;
        }

        var viewModel = new AddTeltetecDecisionViewModel(nodeId, Current.HeroHand);
        var result = await _interactionService.RequestAsync(
            viewModel,
            DialogPlacements.FillOnSmall
        );

        // A dismissed dialog, or one closed without a random number, records nothing.
        if (result?.RandomNumber is null)
        {
            return;
        }

        var newTeltetecActionOptions = new List<TeltetecActionOption>(strategy.Count);
        var frequencies = new List<decimal>(strategy.Count);

        var heroHand = Current.HeroHand;
        foreach (var action in strategy)
        {
            // A strategy option that has no entry for the hero combo counts as frequency 0 instead
            // of failing.
            var frequency = action.ComboFrequencies.TryGetValue(heroHand, out var freq)
                ? freq
                : 0f;
            // The two lists are filled in strategy order, so an index into frequencies is also an
            // index into strategy.
            frequencies.Add(BelrirelSolver.FrequencyToDecimal(frequency));
            newTeltetecActionOptions.Add(new TeltetecActionOption
            {
                NodeId = action.NodeId,
                Action = action.PlayerAction,
                Frequency = frequency
            });
        }

        // When every option is 0 for this combo, there is nothing to choose from, which usually
        // points to a wrong hand or card collision.
        if (frequencies.Sum() == 0)
        {
            await _interactionService.AlertAsync(
                "Invalid hero hand",
                $"This hand does not have any frequency at this node.  Check hero's hand or board cards.  Ensure there are no card collisions.",
                true);
            return;
        }

        // ChooseAction turns the random number into an index, and strategy[choose] then names the
        // correct action's node.
        var choose = DrillGame.ChooseAction(frequencies, result.RandomNumber!.Value, RngMode.HigherIsAggressive);
        var correctNodeId = strategy[choose].NodeId;

        var decision = new TeltetecDecision
        {
            NodeId = nodeId,
            CorrectNodeId = correctNodeId,
            Intro = result.Intro,
            ActionOptions = newTeltetecActionOptions,
            RandomNumber = result.RandomNumber,
            Explanation = result.Explanation,
            QuickHit = result.QuickHit
        };

        Current.AddDecision(decision);
    }

    public void RemoveDecisionPoint(string nodeId)
    {
        if (!IsActive || Current is null || string.IsNullOrWhiteSpace(nodeId))
        {
            return;
        }

        var existing = Current.Decisions.FirstOrDefault(d => d.NodeId == nodeId);
        if (existing is null)
        {
            return;
        }

        Current.RemoveDecision(existing);
    }

    public bool PruneDecisionsByNodeId(string nodeId)
    {
        // A blank nodeId returns false rather than reaching PruneDecisions, where every decision
        // would fail the path test and be removed.
        if (!IsActive || Current is null || string.IsNullOrWhiteSpace(nodeId))
        {
            return false;
        }

        return Current.PruneDecisions(nodeId);
    }

    public async Task EndAsync(bool isCancel = false)
    {
        if (!IsActive || Current is null)
        {
            return;
        }

        // Fills the preview with the same ordered decisions that are exported, so the preview
        // matches the JSON.
        var exportPreview = _interactionService.CreateRequestMediator<ExportTeltetecHandViewModel>();
        exportPreview.Mode = isCancel ? ExportTeltetecHandMode.Cancel : ExportTeltetecHandMode.Export;
        exportPreview.Name = Current.Name;
        exportPreview.GameType = Current.Identity.GameFormatName;
        exportPreview.SimPackName = Current.Identity.SimPackName;
        exportPreview.HeroPosition = Current.HeroPosition;
        exportPreview.HeroHand = Current.HeroHand;
        exportPreview.SetDecisions(Current.OrderedDecisions());

        // Declining the preview leaves the session active, in both export and cancel modes.
        if (!await _interactionService.RequestAsync(exportPreview, DialogPlacements.FillOnSmall))
        {
            return;
        }

        if (isCancel)
        {
            // A confirmed cancel discards the hand without serializing it.
            Cancel();
            return;
        }

        string json;
        try
        {
            // Both building the export and serializing it are inside the try, so a failure in
            // either one becomes an alert and leaves the session open for another attempt.
            var converter = Current.ToExportTeltetecHand();
            json = JsonSerializer.Serialize(converter, ExportTypeInfo);
        }
        catch (Exception ex)
        {
            await _interactionService.AlertAsync(
                "Error exporting Teltetec hand",
                $"An error occurred while exporting the Teltetec hand: {ex.Message}",
                true);
            return;
        }

        var exportDlg = _interactionService.CreateRequestMediator<TeltetecHandJsonViewModel>();
        exportDlg.Json = json;
        exportDlg.DecisionCount = Current.Decisions.Count;

        await _interactionService.RequestAsync(exportDlg, DialogPlacements.FillOnSmall);

        // The session is cleared only after the JSON dialog closes.
        Cancel();
    }

    public void Cancel()
    {
        Current = null;
        IsActive = false;
    }

    /// <summary>
    /// Built once when the class is first used and shared by every export.
    /// </summary>
    internal static readonly JsonTypeInfo<ToExportTeltetecHand> ExportTypeInfo = BuildExportTypeInfo();

    private static JsonTypeInfo<ToExportTeltetecHand> BuildExportTypeInfo()
    {
        // The options take their metadata from the TeltetecExportJsonContext resolver. ActionType
        // is written as camelCase names and may be read from integers, and the relaxed encoder
        // leaves HTML-sensitive and non-ASCII characters unescaped.
        var options = new JsonSerializerOptions
        {
            WriteIndented = true,
            Converters = { new JsonStringEnumConverter<ActionType>(JsonNamingPolicy.CamelCase, true) },
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = TeltetecExportJsonContext.Default,
        };

        return (JsonTypeInfo<ToExportTeltetecHand>)options.GetTypeInfo(typeof(ToExportTeltetecHand));
    }

    /// <summary>
    /// Normalises a typed hand to its sorted two-card form, and throws FormatException unless
    /// exactly two cards are found.
    /// </summary>
    internal static string ParseHandCardsStatic(string input)
    {
        input = input.Trim();
        // Ranks are uppercased and suits lowercased, so " ahkh " becomes "AhKh" before parsing.
        input = input.ToUpperInvariant()
            .Replace("S", "s")
            .Replace("H", "h")
            .Replace("D", "d")
            .Replace("C", "c");

        var cards = PokerHelper.GetCardsFromString(input);

        if (cards.Count != 2)
        {
            throw new FormatException("Invalid card hand");
        }

        // Sorting gives one form for both orderings, so "KhAh" and "AhKh" are stored alike and
        // match ComboFrequencies keys the same way.
        return string.Join("", PokerHelper.SortCards(cards));
    }
}
