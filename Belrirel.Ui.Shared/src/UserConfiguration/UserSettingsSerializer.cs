/*
 * Converts UserSettings to and from JSON text using the metadata from UserSettingsJsonContext, so
 * both directions share one contract.
 */
using Belrirel.Ui.Shared.Configs;

namespace Belrirel.Ui.Shared.UserConfiguration;

public static class UserSettingsSerializer
{
    public static string Serialize(
        UserSettings settings
    ) => System.Text.Json.JsonSerializer.Serialize(
        settings,
        UserSettingsJsonContext.Default.UserSettings);

    /// <summary>
    /// Returns null when the text is the JSON literal null, and throws JsonException on malformed
    /// input.
    /// </summary>
    public static UserSettings? Deserialize(
        string json
    ) => System.Text.Json.JsonSerializer.Deserialize(
        json,
        UserSettingsJsonContext.Default.UserSettings);
}
