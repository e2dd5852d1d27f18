using System.Net;
using Belrirel.Results;

namespace Belrirel.Results.Tests;

public class ResultTests
{
    [Fact]
    public void ApiErrorResultTakesTheFailureBranchAndReadsAsPaywallOnlyFor401To403()
    {
        // Implicit conversions let an ApiError or a plain value stand as the Result.
        Result<int, ApiError> paid = new ApiError(ApiErrorKind.Authorization, "no plan", HttpStatusCode.PaymentRequired);
        Result<int, ApiError> server = new ApiError(ApiErrorKind.Server, "boom", HttpStatusCode.InternalServerError);
        Result<int, ApiError> ok = 5;

        Assert.True(paid.IsError);
        Assert.Equal("no plan", paid.Match(v => v.ToString(), e => e.Details));
        // 402 lies within 401 to 403, so it reads as a paywall. 500 does not, and a success never
        // does.
        Assert.True(paid.IsPaywallError());
        Assert.False(server.IsPaywallError());
        Assert.False(ok.IsPaywallError());
        Assert.Equal(5, ok.Match(v => v, _ => -1));
    }

    [Fact]
    public void ErrorOnlyResultIsSuccessWhenTheErrorIsNull()
    {
        // An error-only Result is a success exactly when it holds no error.
        Result<BelrirelError> success = Result<BelrirelError>.Success();
        Result<BelrirelError> failure = new BelrirelError("bad", null, null);

        Assert.True(success.IsSuccess);
        Assert.True(failure.IsError);
        Assert.Equal("bad", failure.Match(() => "", e => e.Details));
    }
}
