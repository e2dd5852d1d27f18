namespace Belrirel.Ui.Features.SimResolver.Wizard;

/// <summary>
/// What a single step of the wizard calls for, and how the flow reads it.
/// </summary>
public static partial class WizardSteps
{
    /// <summary>
    /// Adjacent and the step numbers index this list by (int)step, so WizardStep values must run 0,
    /// 1, 2 and so on with no gaps.
    /// </summary>
    public static readonly IReadOnlyList<WizardStep> All = Enum.GetValues<WizardStep>();

    private static IReadOnlyList<WizardRequirement> RequirementsOf(WizardStep step)
    {
        // A step not listed here, such as Review, requires nothing, so Furthest never stops on it.
        return step switch
        {
            WizardStep.Players => [WizardRequirement.Positions, WizardRequirement.Pot, WizardRequirement.Stack, WizardRequirement.FirstRange, WizardRequirement.SecondRange],
            WizardStep.Board => [WizardRequirement.Board],
            WizardStep.Sizing => [WizardRequirement.Sizes],
            _ => []
        };
    }

    /// <summary>The requirements of a step that are still missing, in the step's own order.</summary>
    public static IReadOnlyList<WizardRequirement> MissingFor(WizardStep step, IReadOnlyCollection<WizardRequirement> missing)
    {
        return RequirementsOf(step).Where(missing.Contains).ToList();
    }

    /// <summary>
    /// Whether a step reads its entries from the defaults, so it stays open until the wizard
    /// has passed it even when the missing requirements say nothing.
    /// </summary>
    private static bool StartsFromDefaults(WizardStep step)
    {
        return step is WizardStep.Sizing or WizardStep.Review;
    }

    /// <summary>Every step's state given where the wizard currently is.</summary>
    public static WizardStepStatus StatusOf(WizardStep step, WizardStep current, IReadOnlyCollection<WizardRequirement> missing)
    {
        // This check comes first, so the open step always shows as current, even if it lies past
        // the reachable point or still has gaps.
        if (step == current)
        {
            return WizardStepStatus.Current;
        }

        if (Reachable(step, missing) != step)
        {
            return WizardStepStatus.Locked;
        }

        if (MissingFor(step, missing).Count > 0)
        {
            return WizardStepStatus.Todo;
        }

        if (StartsFromDefaults(step) && step >= current)
        {
            return WizardStepStatus.Todo;
        }

        return WizardStepStatus.Done;
    }

    /// <summary>
    /// <paramref name="step"/>, capped at the furthest step the wizard may reach.
    /// </summary>
    public static WizardStep Reachable(WizardStep step, IReadOnlyCollection<WizardRequirement> missing)
    {
        var furthest = Furthest(missing);

        return step <= furthest ? step : furthest;
    }

    /// <summary>
    /// First step with something outstanding, or Review when nothing is. This says how far the
    /// wizard may run.
    /// </summary>
    public static WizardStep Furthest(IReadOnlyCollection<WizardRequirement> missing)
    {
        // With only Board missing, this returns Board, and Sizing and Review are locked.
        return All.FirstOrDefault(step => MissingFor(step, missing).Count > 0, WizardStep.Review);
    }

    /// <summary>The step beside <paramref name="step"/>, or null at either end.</summary>
    public static WizardStep? Adjacent(WizardStep step, int offset)
    {
        var index = (int)step + offset;

        // For example, Players with offset -1 gives null.
        return index < 0 || index >= All.Count ? null : All[index];
    }

    /// <summary>
    /// The prose for <paramref name="missing"/>, for the error banner and the page on Review
    /// that stands in for it.
    /// </summary>
    public static string MissingText(IReadOnlyCollection<WizardRequirement> missing, string firstPlayer, string secondPlayer, string street)
    {
        var items = new List<string>();
        if (missing.Contains(WizardRequirement.Board))
        {
            // The street is compared as the lowercase literal, so "flop" gets "a" and other
            // streets get "the".
            items.Add(street == "flop" ? "choose a flop" : $"choose the {street}");
        }

        if (missing.Contains(WizardRequirement.Positions))
        {
            items.Add("pick two different positions");
        }

        var amounts = new[]
            {
                missing.Contains(WizardRequirement.Pot) ? "pot" : null,
                missing.Contains(WizardRequirement.Stack) ? "stack" : null
            }
            .OfType<string>().ToList();
        if (amounts.Count > 0)
        {
            items.Add("set the " + string.Join(" and ", amounts));
        }

        var ranges = new[]
            {
                missing.Contains(WizardRequirement.FirstRange) ? firstPlayer : null,
                missing.Contains(WizardRequirement.SecondRange) ? secondPlayer : null
            }
            .OfType<string>().ToList();
        // When both ranges are missing, the phrase names no player.
        if (ranges.Count == 2)
        {
            items.Add("paint both ranges");
        }
        else if (ranges.Count == 1)
        {
            items.Add($"paint the {ranges[0]} range");
        }

        // Three items read "a, b and c". A single item comes back as is, and none gives an empty
        // string.
        return items.Count <= 1
            ? string.Concat(items)
            : string.Join(", ", items.SkipLast(1)) + " and " + items[^1];
    }
}
