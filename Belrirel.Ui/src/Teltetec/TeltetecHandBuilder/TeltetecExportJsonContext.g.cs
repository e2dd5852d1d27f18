namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder {

[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder.ToExportTeltetecHand))]
internal partial class TeltetecExportJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
{
}
}
