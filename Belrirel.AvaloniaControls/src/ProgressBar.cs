/*
 * Declares a progress-bar control as a set of styled properties: progress, command, command
 * parameter, color and an interactive flag. Coercion keeps progress and color in range.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls {
    public class ProgressBar : UserControl {
        /// <summary>
        /// Values are clamped into 0 to 1. For example, 1.5 becomes 1.0 and -0.2 becomes 0.0.
        /// </summary>
        public static readonly StyledProperty<double> ProgressProperty = AvaloniaProperty.Register<ProgressBar, double>(nameof(Progress), coerce: (_, v) => Math.Clamp(v, 0.0, 1.0));
        public static readonly StyledProperty<ICommand> CommandProperty = AvaloniaProperty.Register<ProgressBar, ICommand>(nameof(Command));
        public static readonly StyledProperty<object> CommandParameterProperty = AvaloniaProperty.Register<ProgressBar, object>(nameof(CommandParameter));
        /// <summary>
        /// Each channel is capped at 0xF0. For example, (0xFF, 0x80, 0x10) becomes (0xF0, 0x80,
        /// 0x10). FromRgb drops the incoming alpha, so the result is opaque.
        /// </summary>
        public static readonly StyledProperty<Color> ColorProperty = AvaloniaProperty.Register<ProgressBar, Color>(nameof(Color), coerce: (_, v) => Color.FromRgb(Math.Min((byte)0xF0, v.R), Math.Min((byte)0xF0, v.G), Math.Min((byte)0xF0, v.B)));
        /// <summary>
        /// Defaults to true when no value is set.
        /// </summary>
        public static readonly StyledProperty<bool> InteractiveProperty = AvaloniaProperty.Register<ProgressBar, bool>(nameof(Interactive), true);

        public double Progress { get => GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }

        public ICommand? Command { get => GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public Color Color { get => GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public bool Interactive { get => GetValue(InteractiveProperty); set => SetValue(InteractiveProperty, value); }
    }
}
