/*
 * Avalonia user control whose constructor loads its layout from paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Features.Drills.LeaderboardDrills;

public partial class LeaderboardDrillsView : UserControl
{
    public LeaderboardDrillsView()
    {
        InitializeComponent();
    }
}
