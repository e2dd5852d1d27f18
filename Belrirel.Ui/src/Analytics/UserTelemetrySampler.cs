/*
 * Decides for each span whether telemetry is kept. Spans are dropped for organization members and
 * for sessions whose email ends with one fixed domain, and are recorded and sampled otherwise.
 */
using OpenTelemetry.Trace;
using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Features.Analytics;

public class UserTelemetrySampler : Sampler
{
    private readonly UserSessionManager _userSessionManager;

    public UserTelemetrySampler(UserSessionManager userSessionManager)
    {
        _userSessionManager = userSessionManager;
    }

    /// <summary>
    /// The session manager is read on every call, so signing in or out changes the decision for
    /// later spans without rebuilding the sampler.
    /// </summary>
    public override SamplingResult ShouldSample(in SamplingParameters samplingParameters)
    {
        // Filter organization members
        if (_userSessionManager.HasOrganizationMemberRole())
        {
            return new SamplingResult(SamplingDecision.Drop);
        }

        // Filter internal staff addresses
        var email = _userSessionManager.GetEmail();
        if (email != null && email.EndsWith("@soldano.com"))
        {
            return new SamplingResult(SamplingDecision.Drop);
        }

        // Always sample - let Application Insights handle rate limiting
        return new SamplingResult(SamplingDecision.RecordAndSample);
    }
}
