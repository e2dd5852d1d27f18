/*
 * Three drill pace settings, listed from Relaxed through Brisk to Rapid.
 */
namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public enum DrillPace
{
    Relaxed,

    Brisk,

    Rapid
}
