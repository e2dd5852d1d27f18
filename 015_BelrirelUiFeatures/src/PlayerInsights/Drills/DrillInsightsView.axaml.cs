using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Belrirel.Ui.Avalonia.Shell;
using Belrirel.Ui.Features.PlayerInsights.Scorecard;
using Belrirel.Ui.Features.Practice;
using Belrirel.Ui.Services;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillInsightsView : UserControl
{
    public DrillInsightsView()
    {
        // Loads the paired .axaml markup; named controls stay null until this runs.
        InitializeComponent();
    }
}
