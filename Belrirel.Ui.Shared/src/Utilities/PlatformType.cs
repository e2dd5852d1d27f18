/*
 * Tells apart the three platform kinds: desktop, mobile and browser.
 */
namespace Belrirel.Ui.Shared.Utilities
{
    public enum PlatformType
    {
        Desktop,

        Mobile,

        Browser
    }
}
