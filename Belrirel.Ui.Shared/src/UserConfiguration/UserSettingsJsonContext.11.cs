using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Ui.Shared.UserConfiguration;

/// <summary>
/// Source-generated JSON context for UserSettings.
/// Avoids Native AOT trim/reflection issues: the compiler emits code at build time
/// rather than the runtime using reflection to discover property shapes.
/// </summary>
[JsonSourceGenerationOptions(
    PropertyNameCaseInsensitive = true,
    ReadCommentHandling = JsonCommentHandling.Skip,
    AllowTrailingCommas = true,
    NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals)]
[JsonSerializable(typeof(Belrirel.Ui.Shared.Configs.UserSettings))]
internal partial class UserSettingsJsonContext : JsonSerializerContext
{
}
