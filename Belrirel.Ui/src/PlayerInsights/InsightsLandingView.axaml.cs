/*
 * Avalonia user control whose constructor builds its markup-defined layout via
 * InitializeComponent.
 */
using Avalonia.Markup.Xaml;
using Avalonia.Controls;

namespace Belrirel.Ui.Features.PlayerInsights;

public partial class InsightsLandingView : UserControl
{
    public InsightsLandingView()
    {
        InitializeComponent();
    }
}
