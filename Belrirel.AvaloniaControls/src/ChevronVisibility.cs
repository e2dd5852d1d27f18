/*
 * Flags enum with one bit per AuthLevel: Anonymous is 1, LoggedIn 2, Upgraded 4, All 7,
 * NotAnonymous 6.
 */
using System;

namespace Belrirel.AvaloniaControls;

[Flags]
public enum ChevronVisibility
{
    None = 0,
    Anonymous = 1 << (int)AuthLevel.Anonymous,
    LoggedIn = 1 << (int)AuthLevel.LoggedIn,
    Upgraded = 1 << (int)AuthLevel.Subscribed,
    All = Anonymous | LoggedIn | Upgraded,

    NotAnonymous = LoggedIn | Upgraded,
}
