/*
 * Enumerates the two features whose usage is tracked against a limit.
 */
namespace Belrirel.Api.Contracts.UsageLimits;

public enum FreeLimitedFeature
{
    AIChat,
    AISummary
}
