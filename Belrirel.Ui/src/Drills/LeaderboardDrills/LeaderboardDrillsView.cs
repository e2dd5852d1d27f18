/*
 * Builds the gradient brushes and the list item template for the leaderboard drills view, as a
 * static helper nested in that view. Each factory starts from a vertical or diagonal brush and
 * adds stops. Those stops are either fixed packed ARGB values or colours looked up by key on a
 * resource host, so part of the palette follows the host's resources. Every call returns a new
 * brush, so changing one caller's stops leaves the others alone.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;
namespace Belrirel.Ui.Features.Drills.LeaderboardDrills {
    public partial class LeaderboardDrillsView : Avalonia.Controls.UserControl {
        private static class LeaderboardResources {
            /// <summary>
            /// Both stops come from resource keys, so with a null host or missing keys neither stop
            /// gets a looked-up colour.
            /// </summary>
            public static LinearGradientBrush CreateBackgroundBrush(IResourceHost host) {
                LinearGradientBrush brush = CreateVerticalBrush();
                brush.GradientStops.Add(CreateResourceStop(host, 0d, "ColorGreyscale800"));
                brush.GradientStops.Add(CreateResourceStop(host, 1d, "ColorGreyscale900"));
                return brush;
            }

            /// <summary>
            /// The three tint brushes share one bottom stop and differ only in the top stop, and
            /// both of their stops have the same alpha byte.
            /// </summary>
            public static LinearGradientBrush CreateGoldTintBrush() {
                LinearGradientBrush brush = CreateVerticalBrush();
                brush.GradientStops.Add(CreateStop(0d, 0x33FFC552u));
                brush.GradientStops.Add(CreateStop(1d, 0x33030304u));
                return brush;
            }

            public static LinearGradientBrush CreateSilverTintBrush() {
                LinearGradientBrush brush = CreateVerticalBrush();
                brush.GradientStops.Add(CreateStop(0d, 0x33AAAABFu));
                brush.GradientStops.Add(CreateStop(1d, 0x33030304u));
                return brush;
            }

            public static LinearGradientBrush CreateBronzeTintBrush() {
                LinearGradientBrush brush = CreateVerticalBrush();
                brush.GradientStops.Add(CreateStop(0d, 0x33DA7A13u));
                brush.GradientStops.Add(CreateStop(1d, 0x33030304u));
                return brush;
            }

            /// <summary>
            /// Three stops at 0, 0.45 and 1 keep the same colour channels while the alpha byte
            /// falls toward the bottom.
            /// </summary>
            public static LinearGradientBrush CreateGoldGlowBrush() {
                LinearGradientBrush brush = CreateVerticalBrush();
                brush.GradientStops.Add(CreateStop(0d, 0xFFFFC552u));
                brush.GradientStops.Add(CreateStop(0.45, 0x40FFC552u));
                brush.GradientStops.Add(CreateStop(1d, 0x14FFC552u));
                return brush;
            }

            /// <summary>
            /// The top stop comes from a resource key instead of a fixed value, so only that stop
            /// can change with the host's resources; the lower two stay fixed.
            /// </summary>
            public static LinearGradientBrush CreateSilverGlowBrush(IResourceHost host) {
                LinearGradientBrush brush = CreateVerticalBrush();
                brush.GradientStops.Add(CreateResourceStop(host, 0d, "LbSilverColor"));
                brush.GradientStops.Add(CreateStop(0.45, 0x40C0C0C0u));
                brush.GradientStops.Add(CreateStop(1d, 0x14C0C0C0u));
                return brush;
            }

            public static LinearGradientBrush CreateBronzeGlowBrush(IResourceHost host) {
                LinearGradientBrush brush = CreateVerticalBrush();
                brush.GradientStops.Add(CreateResourceStop(host, 0d, "LbBronzeColor"));
                brush.GradientStops.Add(CreateStop(0.45, 0x40DA7A13u));
                brush.GradientStops.Add(CreateStop(1d, 0x14DA7A13u));
                return brush;
            }

            /// <summary>
            /// No stops are set below 0.2 or above 0.75, so the nearest stop's colour fills those
            /// ends, and the middle stop at 0.4 differs from the matching outer pair.
            /// </summary>
            public static LinearGradientBrush CreateGoldMedalBrush() {
                LinearGradientBrush brush = CreateDiagonalBrush();
                brush.GradientStops.Add(CreateStop(0.2, 0xFFEB9C00u));
                brush.GradientStops.Add(CreateStop(0.4, 0xFFFFC24Bu));
                brush.GradientStops.Add(CreateStop(0.75, 0xFFEB9C00u));
                return brush;
            }

            public static LinearGradientBrush CreateSilverMedalBrush() {
                LinearGradientBrush brush = CreateDiagonalBrush();
                brush.GradientStops.Add(CreateStop(0.2, 0xFF8D8DA8u));
                brush.GradientStops.Add(CreateStop(0.4, 0xFFAAAABEu));
                brush.GradientStops.Add(CreateStop(0.75, 0xFF8D8DA8u));
                return brush;
            }

            public static LinearGradientBrush CreateBronzeMedalBrush() {
                LinearGradientBrush brush = CreateDiagonalBrush();
                brush.GradientStops.Add(CreateStop(0.2, 0xFFA1590Cu));
                brush.GradientStops.Add(CreateStop(0.4, 0xFFDA7A13u));
                brush.GradientStops.Add(CreateStop(0.75, 0xFFA1590Cu));
                return brush;
            }

            public static IDataTemplate CreateLeaderboardItemTemplate() {
                // Every realised item gets a fresh control from BuildLeaderboardItem; the item and
                // scope arguments are not passed on.
                return new FuncDataTemplate<LeaderboardDisplayItem>((item, scope) => BuildLeaderboardItem());
            }

            /// <summary>
            /// Relative points from (0,0) to (0,1) make the colour change only with height and
            /// scale to any control size.
            /// </summary>
            private static LinearGradientBrush CreateVerticalBrush() {
                return new LinearGradientBrush {
                    StartPoint = new RelativePoint(0d, 0d, RelativeUnit.Relative),
                    EndPoint = new RelativePoint(0d, 1d, RelativeUnit.Relative)
                };
            }

            /// <summary>
            /// The brush runs from (0.1, 0) to (0.9, 1), a slant inside the bounds rather than a
            /// corner-to-corner line.
            /// </summary>
            private static LinearGradientBrush CreateDiagonalBrush() {
                return new LinearGradientBrush {
                    StartPoint = new RelativePoint(0.1, 0d, RelativeUnit.Relative),
                    EndPoint = new RelativePoint(0.9, 1d, RelativeUnit.Relative)
                };
            }

            private static GradientStop CreateStop(double offset, uint argb) {
                // Color.FromUInt32 reads the value as packed ARGB, with alpha in the highest byte.
                return new GradientStop { Offset = offset, Color = Color.FromUInt32(argb) };
            }

            private static GradientStop CreateResourceStop(IResourceHost host, double offset, string key) {
                GradientStop stop = new GradientStop { Offset = offset };
                // All three checks must pass before the colour is set; a null host, an absent key
                // or a non-Color value leaves the stop unassigned without raising an exception.
                if (host != null && host.TryFindResource(key, out object value) && value is Color color) {
                    stop.Color = color;
                }
                return stop;
            }
        }
    }
}
