using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Ui.Shared.Configs;

namespace Belrirel.Ui.Shared.UserConfiguration;

[JsonSourceGenerationOptions(AllowTrailingCommas = true,
    PropertyNameCaseInsensitive = true,
    ReadCommentHandling = JsonCommentHandling.Skip,
    NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
)]
[JsonSerializable(typeof(UserSettings))]
internal partial class UserSettingsJsonContext : JsonSerializerContext
{
}
