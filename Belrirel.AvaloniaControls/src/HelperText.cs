/*
 * A content control with an extra HelpText value. Taps on the StackPanel named RootPanel in its
 * template are marked handled, and BuildContent turns HelpText into a control.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls
{
    public class HelperText : ContentControl
    {
        public static readonly StyledProperty<object> HelpTextProperty =
            AvaloniaProperty.Register<HelperText, object>(nameof(HelpText));


        private Flyout _flyout;

        public object HelpText
        {
            get => GetValue(HelpTextProperty);
            set => SetValue(HelpTextProperty, value);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            var rootPanel = e.NameScope.Find<StackPanel>("RootPanel");
            if(rootPanel is not null)
                rootPanel.Tapped += OnTapped;
        }

        private void OnTapped(object sender, TappedEventArgs e)
        {
            // Marking the tap handled stops it from bubbling further, so ancestors' tap handlers
            // do not react to taps on the panel.
            e.Handled = true;
        }

        private Control BuildContent()
        {
            // A string becomes a wrapping, padded TextBlock at most 250 wide, and a control is
            // used as it is. Anything else, null included, goes into a ContentPresenter capped at
            // 250.
            return HelpText switch
            {
                string text => new TextBlock
                {
                    Text        = text,
                    MaxWidth    = 250,
                    FontSize    = 14,
                    TextWrapping = TextWrapping.Wrap,
                    Padding     = new Thickness(10)
                },
                Control c => c,
                _ => new ContentPresenter
                {
                    Content     = HelpText,
                    MaxWidth    = 250
                }
            };
        }
    }

}
