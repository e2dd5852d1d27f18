/*
 * Holds a customer subscription with its license key and usage limits. Each new instance gets a
 * fresh key and an expiry one month after the current UTC time unless these are overwritten.
 * Defaults allow two activations and five activation resets.
 */
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Text;

namespace Belrirel.Core.Models.Subscription;
public class Subscription
{
    public Guid Id { get; set; }
    public int? SolvovanId { get; set; }
    public string AppStoreOriginalTransactionId { get; set; } = "";
    public string Email { get; set; }
    public string LicenseKey { get; set; } = GenerateLicenseKey();
    [MaxLength(20)]
    public string Username { get; set; } = "";
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public DateTime ValidUntil { get; set; } = DateTime.UtcNow.AddMonths(1);
    public SubscriptionStatus Status { get; set; } = new();
    public SubscriptionType Type { get; set; } = new();
    public int MaxActivations { get; set; } = 2;
    public int ActivationResetCount { get; set; } = 0;
    public int MaxActivationResetCount { get; set; } = 5;
    public int MaxSimDownloadsPerDay { get; set; } = 10000;

    /// <summary>
    /// Hashes the 16 bytes of a random Guid with MD5, giving 32 uppercase hex characters. It then
    /// puts a dash before positions 8, 16 and 24, so the key has the shape
    /// XXXXXXXX-XXXXXXXX-XXXXXXXX-XXXXXXXX, 35 characters in all.
    /// </summary>
    public static string GenerateLicenseKey()
    {
        using var md5 = MD5.Create();
        var hash = md5.ComputeHash(Guid.NewGuid().ToByteArray());
        // BitConverter writes the bytes as hex pairs separated by dashes; removing the dashes
        // leaves the bare 32-character string.
        var hashString = BitConverter.ToString(hash).ToUpperInvariant().Replace("-", "");

        var formattedKey = new StringBuilder();
        for (int i = 0; i < hashString.Length; i++)
        {
            if (i > 0 && i % 8 == 0)
                formattedKey.Append('-');
            formattedKey.Append(hashString[i]);
        }

        return formattedKey.ToString();
    }
}
