/*
 * A shared set of icon geometries built from path markup strings. Each property is a get-only
 * static, initialised once when the class is first used, so every consumer gets the same
 * StreamGeometry instance instead of parsing the string again. A malformed string would make
 * StreamGeometry.Parse throw during that initialisation, which surfaces as a
 * TypeInitializationException on first access to any icon.
 */
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls;

public static class GlobalIcons
{
    /// <summary>
    /// A thin wrapper that lets each initializer below read as a single call.
    /// </summary>
    private static StreamGeometry Parse(string path) => StreamGeometry.Parse(path);

    /// <summary>
    /// All of these initializers run together during type initialisation, so touching one icon
    /// parses every string.
    /// </summary>
    public static StreamGeometry ArrowBackRound { get; } =  
        Parse("M 12.005859 4.4082031 A 0.996 0.996 0 0 0 11.300781 4.6992188 L 4.7109375 11.289062 A 0.996 0.996 0 0 0 4.7109375 12.699219 L 11.300781 19.289062 A 0.99702056 0.99702056 0 1 0 12.710938 17.880859 L 7.8300781 13 L 19 13 C 19.549999 13 20 12.549999 20 12 C 20 11.450001 19.549999 11 19 11 L 7.8300781 11 L 12.710938 6.1191406 C 13.100937 5.729141 13.100937 5.0892184 12.710938 4.6992188 A 0.996 0.996 0 0 0 12.005859 4.4082031 z");

    public static StreamGeometry CheckRound { get; } = Parse("M 19.585938 6.0078125 A 0.99702056 0.99702056 0 0 0 18.880859 6.3007812 L 9 16.169922 L 5.5292969 12.699219 A 0.99713105 0.99713105 0 1 0 4.1191406 14.109375 L 8.3007812 18.289062 C 8.6907809 18.679062 9.3209379 18.679062 9.7109375 18.289062 L 20.289062 7.7109375 A 0.99702056 0.99702056 0 0 0 19.585938 6.0078125 z ");
    public static StreamGeometry DotsHorizontal { get; } = Parse("M16,12A2,2 0 0,1 18,10A2,2 0 0,1 20,12A2,2 0 0,1 18,14A2,2 0 0,1 16,12M10,12A2,2 0 0,1 12,10A2,2 0 0,1 14,12A2,2 0 0,1 12,14A2,2 0 0,1 10,12M4,12A2,2 0 0,1 6,10A2,2 0 0,1 8,12A2,2 0 0,1 6,14A2,2 0 0,1 4,12Z");
    public static StreamGeometry Pencil { get; } = Parse("M20.71,7.04C21.1,6.65 21.1,6 20.71,5.63L18.37,3.29C18,2.9 17.35,2.9 16.96,3.29L15.12,5.12L18.87,8.87M3,17.25V21H6.75L17.81,9.93L14.06,6.18L3,17.25Z");
    public static StreamGeometry Copy { get; } = Parse("M19,21H8V7H19M19,5H8A2,2 0 0,0 6,7V21A2,2 0 0,0 8,23H19A2,2 0 0,0 21,21V7A2,2 0 0,0 19,5M16,1H4A2,2 0 0,0 2,3V17H4V3H16V1Z");
    /// <summary>
    /// The F0 prefix selects the even-odd fill rule, so any region enclosed by an even number of
    /// its subpaths is left unfilled.
    /// </summary>
    public static StreamGeometry Dice { get; } = Parse("F0 M3,0H11A3,3 0 0 1 14,3V11A3,3 0 0 1 11,14H3A3,3 0 0 1 0,11V3A3,3 0 0 1 3,0ZM3,1.4H11A1.6,1.6 0 0 1 12.6,3V11A1.6,1.6 0 0 1 11,12.6H3A1.6,1.6 0 0 1 1.4,11V3A1.6,1.6 0 0 1 3,1.4ZM3.6,4.5A0.9,0.9 0 1 0 5.4,4.5A0.9,0.9 0 1 0 3.6,4.5ZM8.6,4.5A0.9,0.9 0 1 0 10.4,4.5A0.9,0.9 0 1 0 8.6,4.5ZM6.1,7A0.9,0.9 0 1 0 7.9,7A0.9,0.9 0 1 0 6.1,7ZM3.6,9.5A0.9,0.9 0 1 0 5.4,9.5A0.9,0.9 0 1 0 3.6,9.5ZM8.6,9.5A0.9,0.9 0 1 0 10.4,9.5A0.9,0.9 0 1 0 8.6,9.5Z");
    /// <summary>
    /// The coordinates here run into the hundreds while the other icons stay within a few tens, so
    /// showing them side by side at one size needs scaling, for example through a Stretch setting
    /// on the element that draws them.
    /// </summary>
    public static StreamGeometry Shuffle { get; } = Parse("M467.8 98.4C479.8 93.4 493.5 96.2 502.7 105.3L566.7 169.3C572.7 175.3 576.1 183.4 576.1 191.9C576.1 200.4 572.7 208.5 566.7 214.5L502.7 278.5C493.5 287.7 479.8 290.4 467.8 285.4C455.8 280.4 448 268.9 448 256L448 224L416 224C405.9 224 396.4 228.7 390.4 236.8L358 280L318 226.7L339.2 198.4C357.3 174.2 385.8 160 416 160L448 160L448 128C448 115.1 455.8 103.4 467.8 98.4zM218 360L258 413.3L236.8 441.6C218.7 465.8 190.2 480 160 480L96 480C78.3 480 64 465.7 64 448C64 430.3 78.3 416 96 416L160 416C170.1 416 179.6 411.3 185.6 403.2L218 360zM502.6 534.6C493.4 543.8 479.7 546.5 467.7 541.5C455.7 536.5 448 524.9 448 512L448 480L416 480C385.8 480 357.3 465.8 339.2 441.6L185.6 236.8C179.6 228.7 170.1 224 160 224L96 224C78.3 224 64 209.7 64 192C64 174.3 78.3 160 96 160L160 160C190.2 160 218.7 174.2 236.8 198.4L390.4 403.2C396.4 411.3 405.9 416 416 416L448 416L448 384C448 371.1 455.8 359.4 467.8 354.4C479.8 349.4 493.5 352.2 502.7 361.3L566.7 425.3C572.7 431.3 576.1 439.4 576.1 447.9C576.1 456.4 572.7 464.5 566.7 470.5L502.7 534.5z");
    public static StreamGeometry Solve { get; } = Parse("M9 3h6v5h-2v3h6v5h2v5h-6v-5h2v-3H7v3h2v5H3v-5h2v-5h6V8H9z");
    public static StreamGeometry BarChart { get; } = Parse("M4 16h4v4H4zM10 10h4v10H10zM16 4h4v16H16z");
    /// <summary>
    /// The subpaths after the rounded rectangle are open lines with no area, so they show only when
    /// the geometry is stroked, not when it is filled.
    /// </summary>
    public static StreamGeometry Grid3x3 { get; } = Parse("M5 3h14a2 2 0 0 1 2 2v14a2 2 0 0 1-2 2H5a2 2 0 0 1-2-2V5a2 2 0 0 1 2-2z M3 9h18 M3 15h18 M9 3v18 M15 3v18");
    public static StreamGeometry SkipBackward { get; } = Parse("M4,5H6V19H4Z M13,5V19L6,12Z M20,5V19L13,12Z");
}
