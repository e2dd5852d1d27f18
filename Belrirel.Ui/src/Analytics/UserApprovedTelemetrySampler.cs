/*
 * Gates OpenTelemetry tracing on user consent: spans are dropped while analytics tracking is
 * disallowed, and otherwise recorded and sampled.
 */
using OpenTelemetry;
using OpenTelemetry.Trace;
using Belrirel.Ui.Shared.UserConfiguration;

namespace Belrirel.Ui.Features.Analytics;
public class UserApprovedTelemetrySampler : Sampler
{
    public override SamplingResult ShouldSample(in SamplingParameters samplingParameters)
    {
        // The setting is read on every call, so a change applies to the next span that is sampled.
        if (!UserConfig.Settings.AllowAnalyticsTracking)
            return new SamplingResult(SamplingDecision.Drop);

        return new SamplingResult(SamplingDecision.RecordAndSample);
    }
}
