namespace Belrirel.Core.Authentication;

/// <summary>
/// This is the licence server's answer for one validation request, covering the subscription and
/// the device slots.
/// </summary>
public class AuthServerValidationResponse
{
    // Indicates whether the validation request was successful
    public bool WasSuccessful { get; set; }

    // A message providing more details. If validation is successful, this will contain relevant information.
    public string? Message { get; set; }

    // Indicates whether the customer's registered devices are at max capacity, preventing new registrations.
    public bool AreSlotsFull { get; set; }

    // The type of subscription.
    public string SubscriptionType { get; set; }

    // Status of subscription.
    public string SubscriptionStatus { get; set; }

    // Expiration date of the subscription.
    public DateTime ValidUntil { get; set; }
}
