/*
 * Carries the outcome of a license validation: a success flag or fail type, plus the
 * subscription's plan, status, expiry and, on success, its username and account-link flag.
 */
namespace Belrirel.Core.Models.Subscription;
public class ValidationResponse
{
    public ValidationResponse()
    {
    }

    /// <summary>
    /// Success copies plan, status, expiry and username. It marks the response as linked when
    /// SolvovanId has a value.
    /// </summary>
    public ValidationResponse(Subscription subscription)
    {
        IsSuccess = true;
        SubscriptionType = subscription.Type;
        SubscriptionStatus = subscription.Status;
        ValidUntil = subscription.ValidUntil;
        Username = subscription.Username;
        IsLinkedToUserAccount = subscription.SolvovanId.HasValue;
    }

    /// <summary>
    /// A failure with a known subscription copies plan, status and expiry. Username stays null and
    /// IsLinkedToUserAccount stays false.
    /// </summary>
    public ValidationResponse(ValidationFailType type, Subscription subscription)
    {
        IsSuccess = false;
        FailType = type;
        SubscriptionType = subscription.Type;
        SubscriptionStatus = subscription.Status;
        ValidUntil = subscription.ValidUntil;
    }

    /// <summary>
    /// A failure with no subscription. SubscriptionNotActive is refused with ArgumentException here
    /// and has to go through the constructor that takes a subscription.
    /// </summary>
    public ValidationResponse(ValidationFailType type)
    {
        if (type == ValidationFailType.SubscriptionNotActive)
        {
            throw new ArgumentException("type requires a subscription");
        }

        IsSuccess = false;
        FailType = type;
    }

    public bool IsSuccess { get; set; }
    public ValidationFailType? FailType { get; set; }
    public SubscriptionType? SubscriptionType { get; set; }
    public SubscriptionStatus? SubscriptionStatus { get; set; }
    public DateTime? ValidUntil { get; set; }
    public string? Username { get; set; }
    public bool IsLinkedToUserAccount { get; set; }
}
