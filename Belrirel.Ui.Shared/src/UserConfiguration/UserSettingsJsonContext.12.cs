using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Ui.Shared.Configs;

namespace Belrirel.Ui.Shared.UserConfiguration;

// JsonSourceGenerationOptions is applied on the CONTEXT (not the POCO):
//   - ReadCommentHandling=Skip: tolerates JSONC with // comments.
//   - AllowTrailingCommas: same JSONC compatibility.
//   - NumberHandling (AllowNamedFloatingPointLiterals): accepts "NaN",
//     "Infinity" and "-Infinity" for floating-point properties.
[JsonSerializable(typeof(UserSettings))]
[JsonSourceGenerationOptions(
    PropertyNameCaseInsensitive = true,
    ReadCommentHandling = JsonCommentHandling.Skip,
    AllowTrailingCommas = true,
    NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals)]
internal partial class UserSettingsJsonContext : JsonSerializerContext;
