// Stand-in for Supabase (its Supabase.Gotrue part), which no registry here serves: the session, user, options, auth states and errors of the sign-in client
using System.Text.Json;
using System.Text.Json.Serialization;
using Supabase.Gotrue.Constants;

namespace Supabase.Gotrue
{
    /// <summary>
    /// Property names map to GoTrue's JSON fields in snake_case.
    /// </summary>
    public class Session
    {
        public string? AccessToken { get; set; }
        public string? RefreshToken { get; set; }
        /// <summary>Lifetime of the access token in seconds, counted from <see cref="CreatedAt"/>.</summary>
        public long ExpiresIn { get; set; }
        /// <summary>UTC time the session was received.</summary>
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
        public User? User { get; set; }
    }

    public class User
    {
        public string? Id { get; set; }
        public string? Email { get; set; }
        public bool IsAnonymous { get; set; }
        public Dictionary<string, object> UserMetadata { get; set; } = [];
    }

    /// <summary>
    /// Url is the GoTrue root, e.g. https://project.example/auth/v1; Headers go with every request.
    /// </summary>
    public class ClientOptions
    {
        public string Url { get; set; } = "";
        public Dictionary<string, string> Headers { get; set; } = [];
    }

    public class SignInOptions
    {
        public string? RedirectTo { get; set; }
        public Dictionary<string, string>? QueryParams { get; set; }
    }

    /// <summary>The provider's sign-in page to open in the browser.</summary>
    public class ProviderAuthState(Uri uri)
    {
        public Uri Uri { get; } = uri;
    }

    /// <summary>Changes to the signed-in user; unset ones are left as they are.</summary>
    public class UserAttributes
    {
        public string? Email { get; set; }
        public Dictionary<string, object?>? Data { get; set; }
    }

    /// <summary>
    /// Reads JSON values held as object (user metadata) as string, long, double or bool, and anything else as JsonElement.
    /// </summary>
    internal sealed class PlainValueConverter : JsonConverter<object>
    {
        public override object? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.TokenType switch
        {
            JsonTokenType.String => reader.GetString(),
            JsonTokenType.Number when reader.TryGetInt64(out var l) => l,
            JsonTokenType.Number => reader.GetDouble(),
            JsonTokenType.True => true,
            JsonTokenType.False => false,
            _ => JsonElement.ParseValue(ref reader),
        };

        public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
            => JsonSerializer.Serialize(writer, value, value.GetType());
    }
}

namespace Supabase.Gotrue.Constants
{
    public enum AuthState { SignedIn, SignedOut, UserUpdated, TokenRefreshed, Shutdown }

    public enum Provider { Apple, Google }
}

namespace Supabase.Gotrue.Interfaces
{
    public interface IGotrueClient<TUser, TSession> where TUser : User where TSession : Session
    {
        delegate void AuthEventHandler(IGotrueClient<TUser, TSession> sender, AuthState stateChanged);
    }

    /// <summary>Where the client keeps the session between runs.</summary>
    public interface IGotrueSessionPersistence<TSession> where TSession : Session
    {
        void SaveSession(TSession session);
        void DestroySession();
        TSession? LoadSession();
    }
}

namespace Supabase.Gotrue.Exceptions
{
    /// <summary>A failed GoTrue call: the server's answer (StatusCode, 0 when it could not be reached) and what it hints at.</summary>
    public class GotrueException(string message, FailureHint.Reason reason, int statusCode = 0, Exception? innerException = null)
        : Exception(message, innerException)
    {
        public FailureHint.Reason Reason { get; } = reason;
        public int StatusCode { get; } = statusCode;
    }

    public static class FailureHint
    {
        public enum Reason
        {
            Unknown,
            Offline,
            InvalidRefreshToken,
            ExpiredRefreshToken,
            RefreshTokenNotFound,
            RefreshTokenAlreadyUsed,
            TooManyRequests,
        }

        /// <summary>
        /// From the status and the message of GoTrue's error body, e.g. "Invalid Refresh Token: Refresh Token Not Found".
        /// </summary>
        internal static Reason Detect(int statusCode, string content)
        {
            bool Says(string text) => content.Contains(text, StringComparison.OrdinalIgnoreCase);

            return statusCode == 429 ? Reason.TooManyRequests
                : Says("Refresh Token Not Found") ? Reason.RefreshTokenNotFound
                : Says("Already Used") ? Reason.RefreshTokenAlreadyUsed
                : Says("Session Expired") ? Reason.ExpiredRefreshToken
                : Says("Invalid Refresh Token") ? Reason.InvalidRefreshToken
                : Reason.Unknown;
        }
    }
}
