using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Ui.Shared.UserConfiguration;

[JsonSourceGenerationOptions(PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals)] [JsonSerializable(typeof(Belrirel.Ui.Shared.Configs.UserSettings))] internal partial class UserSettingsJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
{
}
