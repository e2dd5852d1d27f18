/*
 * Holds only the title text for a current-plan card, defaulting to empty.
 */
namespace Belrirel.Ui.Features.Paywall;

public sealed class CurrentPlanCardItem
{
    public string Title { get; set; } = string.Empty;
}
