/*
 * Logs a license logon attempt. The second constructor fills the returned validation response, the
 * caller's IP address and the key used.
 */
namespace Belrirel.Core.Models.Subscription;

public class LogonRequest
{
    public LogonRequest()
    {
    }

    public LogonRequest(ValidationResponse response, string ipAddress, string key, Subscription subscription)
    {
        Response = response;
        IpAddress = ipAddress;
        Key = key;
    }

    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public ValidationResponse Response { get; set; }
    public string IpAddress { get; set; }
    public string Key { get; set; }
}
