using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

public partial class TeltetecHistoryInsightsView : UserControl
{
}
