using Belrirel.AvaloniaControls;
using Poker.Enums;

namespace Belrirel.Ui.Features;

/// <summary>
/// One step of a line through a sim's tree: a dealt board segment, or an action told by its type
/// and size in big blinds, so the line can be walked again in a sim whose sizes differ.
/// </summary>
public sealed record NodeLineStep(
    string Segment,
    bool IsCards,
    ActionType? ActionType = null,
    float? AmountInBb = null,
    bool IsAllIn = false);

/// <summary>
/// Captures the line to a node as steps and matches each step to a child in another sim's tree.
/// Used by the sim browser and the custom drill setup to carry a line over when the sim changes.
/// </summary>
public static class NodeLineTranslator
{
    /// <summary>
    /// The steps from the root ("r:0") to <paramref name="nodeId"/>; null for the root itself or
    /// when an action on the line has no loaded node to describe it.
    /// </summary>
    public static List<NodeLineStep>? CaptureSteps(string nodeId, Func<string, NodeNavigationNode?> findNode)
    {
        var segments = nodeId.Split(':');
        if (segments.Length < 3)
            return null;

        var steps = new List<NodeLineStep>(segments.Length - 2);
        var id = $"{segments[0]}:{segments[1]}";
        foreach (var segment in segments[2..])
        {
            id += ":" + segment;
            if (IsCardSegment(segment))
            {
                steps.Add(new NodeLineStep(segment, true));
                continue;
            }

            if (findNode(id) is not { ActionType: { } actionType } node)
                return null;

            steps.Add(new NodeLineStep(segment, false, actionType, AmountInBb(node), node.IsAllIn));
        }

        return steps;
    }

    /// <summary>
    /// The child of <paramref name="parent"/> that plays the step's action: same action type, an
    /// all-in for an all-in, otherwise the nearest size in big blinds. Children the sim never takes
    /// (by <paramref name="frequencies"/>, keyed by node id) are used only when no other fits. Null
    /// when the parent has no child of that action type.
    /// </summary>
    public static NodeNavigationNode? MatchChild(
        NodeNavigationNode parent,
        NodeLineStep step,
        IReadOnlyDictionary<string, float>? frequencies)
    {
        var candidates = parent.Children.Where(c => c.ActionType == step.ActionType).ToList();
        if (frequencies != null)
        {
            var taken = candidates.Where(c => frequencies.GetValueOrDefault(c.NodeId) >= 0.005f).ToList();
            if (taken.Count > 0)
                candidates = taken;
        }

        if (candidates.Count == 0)
            return null;

        if (step.IsAllIn && candidates.FirstOrDefault(c => c.IsAllIn) is { } allIn)
            return allIn;

        // Folds, checks and calls carry no size: any child of the type is the one.
        if (step.AmountInBb is not { } amount)
            return candidates[0];

        return candidates
            .OrderBy(c => AmountInBb(c) is { } size ? Math.Abs(size - amount) : float.MaxValue)
            .First();
    }

    /// <summary>
    /// Board segments are cards ("Ks7d2c", "Ah") or a street placeholder ("FLOP").
    /// </summary>
    private static bool IsCardSegment(string segment) =>
        segment is "FLOP" or "TURN" or "RIVER" ||
        (segment.Length >= 2 && segment.Length % 2 == 0 &&
         Enumerable.Range(0, segment.Length / 2).All(i =>
             "23456789TJQKA".Contains(segment[2 * i]) && "cdhs".Contains(segment[2 * i + 1])));

    private static float? AmountInBb(NodeNavigationNode node) =>
        node is { ChipAmount: { } chips, BbInChips: > 0 and var bb } ? chips / bb : null;
}
