using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Ui.Shared.UserConfiguration;

[JsonSerializable(typeof(UserSettings))]
[JsonSourceGenerationOptions(
    PropertyNameCaseInsensitive = true,
    ReadCommentHandling = JsonCommentHandling.Skip,
    AllowTrailingCommas = true,
    NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
)]
internal partial class UserSettingsJsonContext : JsonSerializerContext;
