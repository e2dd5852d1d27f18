/*
 * Builds parts of the paywall view in code: a footer with a note and two link buttons, data
 * templates for plain text and for the unlock button, and a control theme for the carousel.
 * Brushes and the button label template come from FindStaticResource. Buttons bind their commands
 * by name to the inherited data context, so that context must expose those command properties.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall
{
    public partial class PaywallView : UserControl
    {
        private object? FindStaticResource(string key)
        {
            // The view's own lookup is tried first; the application resources are the fallback. If
            // neither has the key the result is null, and the callers' `as` casts then give a null
            // brush or template.
            return this.TryFindResource(key, out var value) ? value : Application.Current?.FindResource(key);
        }

        private Control BuildFooter()
        {
            var root = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Spacing = 8d
            };

            var note = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Classes = { "label-xs" },
                Foreground = FindStaticResource("BrushGreyscale100") as IBrush,
                Text = "Zero commitment, cancel any time"
            };
            // A stable automation id lets UI automation find the note without depending on its
            // text.
            AutomationProperties.SetAutomationId(note, "PaywallFooterNote");
            root.Children.Add(note);

            var links = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Orientation = Orientation.Horizontal,
                Spacing = 8d
            };
            root.Children.Add(links);

            var privacyButton = new ClearButton
            {
                Classes = { "link" },
                Content = "Privacy Policy",
                FontSize = 12d
            };
            // The binding path is resolved against the view's inherited data context.
            privacyButton.Bind(Button.CommandProperty, new Binding("OpenPrivacyPolicyCommand"));
            links.Children.Add(privacyButton);

            var separator = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = FindStaticResource("BrushGreyscale100") as IBrush,
                Opacity = 0.5,
                Text = "|"
            };
            links.Children.Add(separator);

            var termsButton = new ClearButton
            {
                Classes = { "link" },
                Content = "Terms of Service",
                FontSize = 12d
            };
            termsButton.Bind(Button.CommandProperty, new Binding("OpenTermsOfServiceCommand"));
            links.Children.Add(termsButton);

            return root;
        }

        /// <summary>
        /// Produces a centred, wrapping TextBlock for string content.
        /// </summary>
        private IDataTemplate CreateTextTemplate()
        {
            return new FuncDataTemplate<string>((_, _) =>
            {
                var text = new TextBlock
                {
                    TextAlignment = TextAlignment.Center,
                    TextWrapping = TextWrapping.Wrap
                };
                // An empty Binding binds to the data context itself, which here is the string item
                // being displayed.
                text.Bind(TextBlock.TextProperty, new Binding());
                return text;
            });
        }

        private IDataTemplate CreateUnlockTemplate()
        {
            // This template applies only when the content is a PaywallViewModel, so the bindings
            // below resolve against that view model.
            return new FuncDataTemplate<PaywallViewModel>((_, _) =>
            {
                var button = new SolidButton
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    Classes = { "l", "primary" },
                    Padding = new Thickness(24d, 12d, 24d, 12d),
                    ContentTemplate = FindStaticResource("DesktopCtaLabel") as IDataTemplate
                };
                AutomationProperties.SetAutomationId(button, "PaywallGateUnlockCta");
                button.Bind(Button.CommandProperty, new Binding("UnlockCommand"));
                // The selected plan's Id is passed as the argument of UnlockCommand.
                button.Bind(Button.CommandParameterProperty, new Binding("SelectedPlan.Id"));
                button.Bind(ContentControl.ContentProperty, new Binding("UnlockButtonText"));
                return button;
            });
        }

        private ControlTheme CreateCarouselTheme()
        {
            var theme = new ControlTheme(typeof(Belrirel.AvaloniaControls.Carousel));
            // 3,000,000 ticks at 10,000,000 ticks per second gives a 0.3-second horizontal slide
            // between pages.
            theme.Setters.Add(new Setter(
                Avalonia.Controls.Carousel.PageTransitionProperty,
                new PageSlide
                {
                    Orientation = PageSlide.SlideAxis.Horizontal,
                    Duration = TimeSpan.FromTicks(3000000L)
                }));
            // Each carousel using this theme gets its visual tree from BuildCarouselTemplate.
            theme.Setters.Add(new Setter(
                TemplatedControl.TemplateProperty,
                new FuncControlTemplate<Belrirel.AvaloniaControls.Carousel>(BuildCarouselTemplate)));
            return theme;
        }
    }
}
