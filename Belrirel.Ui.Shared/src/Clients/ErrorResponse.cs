using System.Text.Json;

namespace Belrirel.Ui.Shared.Clients;

/// <summary>
/// Reads the message a server put in a JSON error body: a problem-details "detail", a plain
/// "message" or "error" field, or the problem-details "title". Null when there is none.
/// </summary>
public static class ErrorResponse
{
    private static readonly string[] _messageFields = ["detail", "message", "error", "title"];

    public static string? ExtractDisplayMessage(string? body)
    {
        if (string.IsNullOrWhiteSpace(body))
        {
            return null;
        }

        try
        {
            using var document = JsonDocument.Parse(body);
            if (document.RootElement.ValueKind != JsonValueKind.Object)
            {
                return null;
            }

            foreach (var field in _messageFields)
            {
                if (document.RootElement.TryGetProperty(field, out var value)
                    && value.ValueKind == JsonValueKind.String
                    && !string.IsNullOrWhiteSpace(value.GetString()))
                {
                    return value.GetString();
                }
            }

            return null;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
