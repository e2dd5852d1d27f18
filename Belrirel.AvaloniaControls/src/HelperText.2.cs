/*
 * Content control holding help content in HelpText; after templating it swallows taps on its
 * RootPanel, and BuildContent turns HelpText into a displayable control.
 */
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Input;

namespace Belrirel.AvaloniaControls
{
    public class HelperText : ContentControl
    {
        public static readonly StyledProperty<object?> HelpTextProperty =
            AvaloniaProperty.Register<HelperText, object?>(nameof(HelpText));

        private Flyout? _flyout;

        public object? HelpText
        {
            get => GetValue(HelpTextProperty);
            set => SetValue(HelpTextProperty, value);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            // A template without a StackPanel named RootPanel gets no tap handler; applying a new
            // template subscribes the new panel.
            var panel = e.NameScope.Find<StackPanel>("RootPanel");
            if (panel != null)
            {
                panel.Tapped += OnTapped;
            }
        }

        private void OnTapped(object? sender, Avalonia.Input.TappedEventArgs e)
        {
            // Marking the tap handled keeps it from reaching ancestor controls.
            e.Handled = true;
        }

        private Control BuildContent()
        {
            // A string becomes a wrapping TextBlock capped at 250 wide, and a Control is returned
            // as is. Anything else, null included, goes into a ContentPresenter.
            return HelpText switch
            {
                string s => new TextBlock
                {
                    Text = s,
                    MaxWidth = 250,
                    FontSize = 14,
                    TextWrapping = TextWrapping.Wrap,
                    Padding = new Thickness(10)
                },
                Control c => c,
                _ => new ContentPresenter
                {
                    Content = HelpText,
                    MaxWidth = 250
                }
            };
        }
    }
}
