/*
 * Builds the leaderboard widget view, loading its XAML layout through InitializeComponent.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.HomeWidgets;

public partial class LeaderboardWidgetView : HomeWidgetControl
{
    public LeaderboardWidgetView()
    {
        InitializeComponent();
    }
}
