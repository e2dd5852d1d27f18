/*
 * A leaderboard user control that resizes its top-three podium to match the control's width. Each
 * change to its bounds re-runs the layout logic. That logic swaps a style class on the
 * Top3Container grid, then pins each podium border's padding and height for the current width
 * band. The bands are under 500, from 500 to under 700, and 700 or more. Leaderboard data comes in
 * through a styled property.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls;

public partial class LeaderboardWidget : UserControl
{
    /// <summary>
    /// Registered with one new LeaderboardWidgetInfo as its default, so any widget that never sets
    /// a value gets that single default instance.
    /// </summary>
    public static readonly StyledProperty<LeaderboardWidgetInfo> LeaderboardInfoProperty =
        AvaloniaProperty.Register<LeaderboardWidget, LeaderboardWidgetInfo>(nameof(LeaderboardInfo), new LeaderboardWidgetInfo());

    public LeaderboardWidget()
    {
        InitializeComponent();
        
        // Subscribe to size changes to handle responsive layout
        this.GetObservable(BoundsProperty).Subscribe(bounds =>
        {
            // Avalonia's observable also emits the current bounds when subscribed, so the first
            // layout pass is applied as well as later resizes.
            UpdateResponsiveState(bounds.Width);
        });
    }
    
    private void UpdateResponsiveState(double width)
    {
        // Find the Top3Container Grid
        var top3Container = this.FindControl<Grid>("Top3Container");
        
        // If the grid is not found, nothing is changed, not even border sizes, because
        // UpdateBorderSizes is only called inside this branch.
        if (top3Container != null)
        {
            // Remove all responsive classes first
            top3Container.Classes.Remove("compact-layout");
            // Clearing both classes before adding one keeps at most one present; for example,
            // resizing from 450 to 600 drops very-compact-layout and adds compact-layout.
            top3Container.Classes.Remove("very-compact-layout");
            
            // Apply responsive class based on width
            if (width < 500)
            {
                top3Container.Classes.Add("very-compact-layout");
            }
            else if (width < 700)
            {
                top3Container.Classes.Add("compact-layout");
            }
            // Normal layout (no class) for width >= 700
            
            // Update border heights based on container width
            UpdateBorderSizes(width);
        }
    }
    
    /// <summary>
    /// Uses the same width bands as UpdateResponsiveState and handles each border separately, so a
    /// missing border is skipped without affecting the others.
    /// </summary>
    private void UpdateBorderSizes(double width)
    {
        var firstBorder = this.FindControl<Border>("FirstPlaceBorder");
        var secondBorder = this.FindControl<Border>("SecondPlaceBorder");
        var thirdBorder = this.FindControl<Border>("ThirdPlaceBorder");
        
        if (width < 500)
        {
            // Very compact: smallest borders
            if (firstBorder != null)
            {
                firstBorder.Padding = new Thickness(10, 10);
                // Equal min and max heights fix the height exactly; in this band first place
                // stands 15 taller than second and third (130 vs 115).
                firstBorder.MinHeight = 130;
                firstBorder.MaxHeight = 130;
            }
            if (secondBorder != null)
            {
                secondBorder.Padding = new Thickness(10, 10);
                secondBorder.MinHeight = 115;
                secondBorder.MaxHeight = 115;
            }
            if (thirdBorder != null)
            {
                thirdBorder.Padding = new Thickness(10, 10);
                thirdBorder.MinHeight = 115;
                thirdBorder.MaxHeight = 115;
            }
        }
        else if (width < 700)
        {
            // Compact: medium borders
            if (firstBorder != null)
            {
                firstBorder.Padding = new Thickness(12, 12);
                firstBorder.MinHeight = 140;
                firstBorder.MaxHeight = 140;
            }
            if (secondBorder != null)
            {
                secondBorder.Padding = new Thickness(12, 12);
                secondBorder.MinHeight = 125;
                secondBorder.MaxHeight = 125;
            }
            if (thirdBorder != null)
            {
                thirdBorder.Padding = new Thickness(12, 12);
                thirdBorder.MinHeight = 125;
                thirdBorder.MaxHeight = 125;
            }
        }
        else
        {
            // Normal: full size borders
            if (firstBorder != null)
            {
                // Only this band uses different horizontal and vertical padding, 20 and 15.
                firstBorder.Padding = new Thickness(20, 15);
                firstBorder.MinHeight = 145;
                firstBorder.MaxHeight = 145;
            }
            if (secondBorder != null)
            {
                secondBorder.Padding = new Thickness(20, 15);
                // Second and third are shorter here than in the compact band (120 vs 125),
                // widening first place's lead to 25.
                secondBorder.MinHeight = 120;
                secondBorder.MaxHeight = 120;
            }
            if (thirdBorder != null)
            {
                thirdBorder.Padding = new Thickness(20, 15);
                thirdBorder.MinHeight = 120;
                thirdBorder.MaxHeight = 120;
            }
        }
    }
    /// <summary>
    /// CLR wrapper over LeaderboardInfoProperty, so reads and writes go through the Avalonia
    /// property system and bindings or styles can set it too.
    /// </summary>
    public LeaderboardWidgetInfo LeaderboardInfo
    {
        get => GetValue(LeaderboardInfoProperty);
        set => SetValue(LeaderboardInfoProperty, value);
    }
}
