/*
 * Two fallback choices for a gate: Retain or None.
 */
namespace Belrirel.AvaloniaControls;

public enum GateFallback
{
    Retain,
    None,
}
