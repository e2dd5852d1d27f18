using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.VisualTree;
using Belrirel.Ui.Features.PlayerInsights;
using Belrirel.AvaloniaControls.Controls;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillHistoryInsightsView : UserControl
{
}
