using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Belrirel.Ui.Features.UserLogin.Services;

namespace Belrirel.Ui;

/// <summary>
/// Source-generated <see cref="JsonSerializerContext"/> for the UI assembly,
/// so trim-safe serialization works for the page's private DTOs.
/// </summary>
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
[JsonSerializable(typeof(SubmitTeltetecInboxItemResponse))]
[JsonSerializable(typeof(SolvovanLoginRequest))]
[JsonSerializable(typeof(LoginService.BrowserOAuthCallbackData))]
[JsonSerializable(typeof(TurnReportResponse))]
internal partial class PriteVexJsonContext : JsonSerializerContext { }
