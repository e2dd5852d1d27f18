/*
 * Three authentication levels valued 0 to 2, which ChevronVisibility uses as bit shifts.
 */
namespace Belrirel.AvaloniaControls;

public enum AuthLevel
{
    Anonymous,
    LoggedIn,
    Subscribed,
}
