/*
 * Shows leaderboard data through a styled property and adapts the layout of its top-three area to
 * the control's own width. Each time the control's bounds change, the new width picks one of three
 * size tiers. The tier sets a style class on the Top3Container grid and a fixed padding and height
 * on each of the three place borders. The border sizing only runs when that grid is found.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Reactive;
using Belrirel.Ui.Shared.Services;

namespace Belrirel.AvaloniaControls
{
    /// <summary>
    /// Leaderboard widget that shows leaderboard information
    /// </summary>
    public partial class LeaderboardWidget : UserControl
    {
        /// <summary>
        /// Registered so styles and bindings can target it. Its default is one
        /// LeaderboardWidgetInfo object created once, at registration.
        /// </summary>
        public static readonly StyledProperty<LeaderboardWidgetInfo> LeaderboardInfoProperty =
            AvaloniaProperty.Register<LeaderboardWidget, LeaderboardWidgetInfo>(
                nameof(LeaderboardInfo),
                defaultValue: new LeaderboardWidgetInfo());

        public LeaderboardWidget()
        {
            // The Bounds subscription below is set up after this call, so the named controls that
            // the width handlers look up already exist.
            InitializeComponent(true);
            
            // Listen for size changes to adjust responsive breakpoints
            this.GetObservable(BoundsProperty).Subscribe(bounds =>
            {
                // Only the width is used; height changes still fire this handler but leave the
                // tier unchanged.
                UpdateResponsiveState(bounds.Width);
            });
        }

        /// <summary>
        /// The tiers are: below 500 is very compact, 500 up to but not including 700 is compact,
        /// and 700 or more is full size. For example, a width of 600 gives the compact-layout
        /// class, and exactly 700 gives no class.
        /// </summary>
        private void UpdateResponsiveState(double width)
        {
            // Find the Top3Container and update its classes based on available width
            var top3Container = this.FindControl<Grid>("Top3Container");
            if (top3Container != null)
            {
                // Remove existing classes
                top3Container.Classes.Remove("compact-layout");
                // Both tier classes are removed first, so at most one is ever set and the full
                // tier is left with none.
                top3Container.Classes.Remove("very-compact-layout");
                
                // Apply new classes based on width
                if (width < 500)
                {
                    top3Container.Classes.Add("very-compact-layout");
                }
                else if (width < 700)
                {
                    top3Container.Classes.Add("compact-layout");
                }
                
                // Also adjust border heights dynamically
                UpdateBorderSizes(width);
            }
        }

        /// <summary>
        /// Uses the same 500 and 700 thresholds as UpdateResponsiveState, so the border heights
        /// always match the class just applied.
        /// </summary>
        private void UpdateBorderSizes(double width)
        {
            // Each border is checked for null on its own, so a missing border only skips its own
            // sizing.
            var firstBorder = this.FindControl<Border>("FirstPlaceBorder");
            var secondBorder = this.FindControl<Border>("SecondPlaceBorder");
            var thirdBorder = this.FindControl<Border>("ThirdPlaceBorder");

            if (width < 500)
            {
                // Very compact: smallest heights
                if (firstBorder != null)
                {
                    // The full tier pads 20 by 15. The compact tiers pad equally on each axis: 10
                    // for very compact and 12 for compact.
                    firstBorder.Padding = new Avalonia.Thickness(10, 10);
                    firstBorder.MinHeight = 110;
                    // Setting MinHeight and MaxHeight to the same value pins the height exactly,
                    // whatever the content needs.
                    firstBorder.MaxHeight = 110;
                }
                if (secondBorder != null)
                {
                    secondBorder.Padding = new Avalonia.Thickness(10, 10);
                    secondBorder.MinHeight = 95;
                    secondBorder.MaxHeight = 95;
                }
                if (thirdBorder != null)
                {
                    thirdBorder.Padding = new Avalonia.Thickness(10, 10);
                    thirdBorder.MinHeight = 95;
                    thirdBorder.MaxHeight = 95;
                }
            }
            else if (width < 700)
            {
                // Compact: medium heights
                if (firstBorder != null)
                {
                    // At width 600, first place gets 120 and second and third get 105 each.
                    firstBorder.Padding = new Avalonia.Thickness(12, 12);
                    firstBorder.MinHeight = 120;
                    firstBorder.MaxHeight = 120;
                }
                if (secondBorder != null)
                {
                    secondBorder.Padding = new Avalonia.Thickness(12, 12);
                    secondBorder.MinHeight = 105;
                    secondBorder.MaxHeight = 105;
                }
                if (thirdBorder != null)
                {
                    thirdBorder.Padding = new Avalonia.Thickness(12, 12);
                    thirdBorder.MinHeight = 105;
                    thirdBorder.MaxHeight = 105;
                }
            }
            else
            {
                // Full size: default heights
                if (firstBorder != null)
                {
                    firstBorder.Padding = new Avalonia.Thickness(20, 15);
                    // In the full tier the gap between first place and the others is largest: 125
                    // against 100. In the compact tiers it is 15 (120 against 105, and 110 against
                    // 95).
                    firstBorder.MinHeight = 125;
                    firstBorder.MaxHeight = 125;
                }
                if (secondBorder != null)
                {
                    secondBorder.Padding = new Avalonia.Thickness(20, 15);
                    secondBorder.MinHeight = 100;
                    secondBorder.MaxHeight = 100;
                }
                if (thirdBorder != null)
                {
                    thirdBorder.Padding = new Avalonia.Thickness(20, 15);
                    thirdBorder.MinHeight = 100;
                    thirdBorder.MaxHeight = 100;
                }
            }
        }

        /// <summary>
        /// Gets or sets the leaderboard information to display
        /// </summary>
        public LeaderboardWidgetInfo LeaderboardInfo
        {
            // Reads the property's stored value, which is the registered default until something
            // sets it.
            get => GetValue(LeaderboardInfoProperty);
            set => SetValue(LeaderboardInfoProperty, value);
        }
    }
}
