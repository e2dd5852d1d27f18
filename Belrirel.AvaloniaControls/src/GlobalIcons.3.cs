/*
 * Holds shared vector icons as StreamGeometry objects parsed from SVG-style path data, so controls
 * and styles can reference them from one place.
 */
using Avalonia.Media;

namespace Belrirel.AvaloniaControls
{
    public static class GlobalIcons
    {
        /// <summary>
        /// Wraps StreamGeometry.Parse so the icon declarations stay short; a new icon is added as
        /// another get-only static property parsed through it.
        /// </summary>
        private static StreamGeometry Parse(string path) => StreamGeometry.Parse(path);

        /// <summary>
        /// Static initializers run once, on first use of the class, so each geometry is parsed a
        /// single time and the same instance is shared by every consumer. A malformed path string
        /// makes that first access throw a TypeInitializationException.
        /// </summary>
        public static StreamGeometry ArrowBackRound { get; } = Parse("M 12.005859 4.4082031 A 0.996 0.996 0 0 0 11.300781 4.6992188 L 4.7109375 11.289062 A 0.996 0.996 0 0 0 4.7109375 12.699219 L 11.300781 19.289062 A 0.99702056 0.99702056 0 1 0 12.710938 17.880859 L 7.8300781 13 L 19 13 C 19.549999 13 20 12.549999 20 12 C 20 11.450001 19.549999 11 19 11 L 7.8300781 11 L 12.710938 6.1191406 C 13.100937 5.729141 13.100937 5.0892184 12.710938 4.6992188 A 0.996 0.996 0 0 0 12.005859 4.4082031 z");

        public static StreamGeometry CheckRound { get; } = Parse("M 19.585938 6.0078125 A 0.99702056 0.99702056 0 0 0 18.880859 6.3007812 L 9 16.169922 L 5.5292969 12.699219 A 0.99713105 0.99713105 0 1 0 4.1191406 14.109375 L 8.3007812 18.289062 C 8.6907809 18.679062 9.3209379 18.679062 9.7109375 18.289062 L 20.289062 7.7109375 A 0.99702056 0.99702056 0 0 0 19.585938 6.0078125 z ");

        public static StreamGeometry DotsHorizontal { get; } = Parse("M16,12A2,2 0 0,1 18,10A2,2 0 0,1 20,12A2,2 0 0,1 18,14A2,2 0 0,1 16,12M10,12A2,2 0 0,1 12,10A2,2 0 0,1 14,12A2,2 0 0,1 12,14A2,2 0 0,1 10,12M4,12A2,2 0 0,1 6,10A2,2 0 0,1 8,12A2,2 0 0,1 6,14A2,2 0 0,1 4,12Z");

        public static StreamGeometry Navigate { get; } = Parse("M85.419 553.045c-0.981-17.536 8.832-33.877 24.789-41.216l320.171-146.859 146.859-320.128c6.997-15.189 22.187-24.875 38.784-24.875l2.432 0.085c17.816 1.029 32.623 12.843 38.056 28.968l0.088 0.301 238.72 726.699c4.992 15.275 0.981 32.128-10.368 43.52s-28.16 15.275-43.52 10.368l-726.741-238.763c-16.435-5.485-28.26-20.29-29.264-37.989l-0.005-0.112z");
    }
}
