using System.Text.Json;
using System.Text.Json.Serialization;
using Supabase.Gotrue;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// ЗАЧЕМ: trim-/AOT-совместимый JSON-контекст для <see cref="SessionStore"/> — чтобы
/// сериализация Supabase.Gotrue.Session не полагалась на reflection, которую linker отрезает.
/// ЧТО: KnownTypes — ровно граф Session (Session + User + UserIdentity + Factor +
/// обобщённые контейнеры). SnakeCaseLower покрывает совпадение C#-имён моделей и JSON-полей.
/// </summary>
[JsonSourceGenerationOptions(
    PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower,
    Converters = new[] { typeof(MetadataValueConverter) })]
[JsonSerializable(typeof(Session))]
internal partial class SessionStoreJsonContext : JsonSerializerContext
{
}
