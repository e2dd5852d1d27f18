/*
 * Turns a drill result into Avalonia inline text that reads as one sentence around the player's
 * action, tinting that action when its color string parses.
 */
using System.Globalization;
using Avalonia.Controls.Documents;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// A collection of value converters for the drill table.
/// </summary>
public static class DrillTableConverters
{
    // <summary>
    // Converts a LastActionResult into the "The solver would never [action] here." message.
    // </summary>
    public static IValueConverter SolverNeverMessage { get; } = new SolverNeverMessageConverter();

    private sealed class SolverNeverMessageConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Any value that is not a LastActionResult, or one with a null or empty action, yields
            // null, so the bound text shows nothing.
            if (value is not LastActionResult result || string.IsNullOrEmpty(result.YourAction))
            {
                return null;
            }

            var fullRun = new Run(result.YourAction);

            // An unparseable color leaves the action run with its default foreground instead of
            // failing the conversion.
            if (Color.TryParse(result.YourActionColor, out var color))
            {
                fullRun.Foreground = new ImmutableSolidColorBrush(color);
            }

            return new InlineCollection
            {
                new Run("The solver would never "),
                fullRun,
                new Run(" here.")
            };
        }

        /// <summary>
        /// One-way only: a binding that writes back throws.
        /// </summary>
        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
