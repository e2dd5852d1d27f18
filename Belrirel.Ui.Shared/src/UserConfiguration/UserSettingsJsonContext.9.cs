#nullable enable
#pragma warning disable CS1591

namespace Belrirel.Ui.Shared.UserConfiguration
{
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Belrirel.Ui.Shared.Configs.UserSettings))]
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(PropertyNameCaseInsensitive = true, ReadCommentHandling = global::System.Text.Json.JsonCommentHandling.Skip, AllowTrailingCommas = true, NumberHandling = global::System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals)]
    internal partial class UserSettingsJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
#pragma warning restore CS1591
