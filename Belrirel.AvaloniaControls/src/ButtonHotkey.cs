namespace Belrirel.AvaloniaControls
{
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Input;
    using Avalonia.Interactivity;

    /// <summary>
    /// Fires a <see cref="Button"/>'s Command when a keyboard shortcut is pressed, whether or not the
    /// button has focus. Analogous in spirit to Avalonia's built-in KeyBinding, but driven by a button
    /// rather than requiring a focused element, and stricter about what counts as a match — a plain key
    /// never fires on top of extra modifiers, so Ctrl+Z doesn't fire an Undo button bound to just "Z".
    /// </summary>
    public static class ButtonHotkey
    {
        public static readonly AttachedProperty<Key?> KeyProperty =
            AvaloniaProperty.RegisterAttached<Button, Key?>("Key", typeof(ButtonHotkey));

        public static readonly AttachedProperty<KeyModifiers> ModifiersProperty =
            AvaloniaProperty.RegisterAttached<Button, KeyModifiers>("Modifiers", typeof(ButtonHotkey), KeyModifiers.None);

        private static readonly AttachedProperty<Subscription?> SubscriptionProperty =
            AvaloniaProperty.RegisterAttached<Button, Subscription?>("Subscription", typeof(ButtonHotkey));

        static ButtonHotkey()
        {
            KeyProperty.Changed.AddClassHandler<Button>(OnKeyChanged);
        }

        public static Key? GetKey(Button button) => button.GetValue(KeyProperty);
        public static void SetKey(Button button, Key? value) => button.SetValue(KeyProperty, value);

        public static KeyModifiers GetModifiers(Button button) => button.GetValue(ModifiersProperty);
        public static void SetModifiers(Button button, KeyModifiers value) => button.SetValue(ModifiersProperty, value);

        private static void OnKeyChanged(Button button, AvaloniaPropertyChangedEventArgs e)
        {
            // Remove before re-adding so a key change never stacks a second pair of handlers, and
            // drop any handler still on the old top level.
            button.AttachedToVisualTree -= OnAttached;
            button.DetachedFromVisualTree -= OnDetached;
            Unsubscribe(button);

            if (e.NewValue is null)
            {
                return;
            }

            button.AttachedToVisualTree += OnAttached;
            button.DetachedFromVisualTree += OnDetached;

            // Subscribe now in case the button is already in a tree. Otherwise there is no top
            // level yet and OnAttached subscribes later.
            Subscribe(button);
        }

        private static void OnAttached(object? sender, VisualTreeAttachmentEventArgs e) => Subscribe((Button)sender!);
        private static void OnDetached(object? sender, VisualTreeAttachmentEventArgs e) => Unsubscribe((Button)sender!);

        private static void Subscribe(Button button)
        {
            // Guards against a second handler when attachment and a key change both subscribe the
            // same button.
            if (button.GetValue(SubscriptionProperty) is not null ||
                TopLevel.GetTopLevel(button) is not { } topLevel)
            {
                return;
            }

            // The delegate is stored so the same instance can be removed later.
            EventHandler<KeyEventArgs> handler = (_, e) => OnTopLevelKeyDown(button, topLevel, e);
            // Bubble at the top level runs after focused controls have seen the key, so their
            // handling (e.Handled) takes precedence.
            topLevel.AddHandler(InputElement.KeyDownEvent, handler, RoutingStrategies.Bubble);
            button.SetValue(SubscriptionProperty, new Subscription(topLevel, handler));
        }

        private static void Unsubscribe(Button button)
        {
            if (button.GetValue(SubscriptionProperty) is not { } subscription)
            {
                return;
            }

            // Removes from the top level the handler was added to, because after detaching
            // GetTopLevel no longer returns it.
            subscription.TopLevel.RemoveHandler(InputElement.KeyDownEvent, subscription.Handler);
            button.ClearValue(SubscriptionProperty);
        }

        private static void OnTopLevelKeyDown(Button button, TopLevel topLevel, KeyEventArgs e)
        {
            // Modifiers must match exactly, except that Meta may stand in for Control. For
            // example, a Ctrl+Shift+S binding fires on Meta+Shift+S but not on Ctrl+Meta+Shift+S
            // or Ctrl+S.
            if (e.Handled ||
                e.Key != GetKey(button) ||
                !AreHeld(GetModifiers(button), e.KeyModifiers))
            {
                return;
            }

            // Hidden or disabled buttons stay inert even though their handler remains registered.
            if (!button.IsEffectivelyVisible || !button.IsEffectivelyEnabled)
            {
                return;
            }

            // Any edit/undo/clear/etc. shortcut would fight the text box's own bindings if those
            // shortcuts fired while a text box has focus, so checking the focused control here
            // covers the whole class in one place. Cast to TextBox specifically (not just
            // "anything focusable") — any control with its own keyboard logic (e.g. a listbox)
            // is unaffected. Buttons hidden behind an open dialog are skipped as well.
            if (topLevel.FocusManager?.GetFocusedElement() is TextBox ||
                DialogHostLayer.IsCoveredByDialog(button))
            {
                return;
            }

            var command = button.Command;
            if (command is null || !command.CanExecute(button.CommandParameter))
            {
                return;
            }

            command.Execute(button.CommandParameter);
            // Marking the event handled stops any other button bound to the same keys on this top
            // level from firing too.
            e.Handled = true;
        }

        /// <summary>
        /// A shortcut written with Control also fires when Meta (Command on macOS) is held in its
        /// place. Only applies to the Control flag itself; every other combination still has to
        /// match exactly, so a plain key never fires on top of the rest.
        /// </summary>
        private static bool AreHeld(KeyModifiers wanted, KeyModifiers held) =>
            held == wanted || (wanted.HasFlag(KeyModifiers.Control) && held == (wanted & ~KeyModifiers.Control | KeyModifiers.Meta));

        /// <summary>
        /// Records the top level that was subscribed so Unsubscribe removes the handler from the
        /// same one.
        /// </summary>
        private sealed record Subscription(TopLevel TopLevel, EventHandler<KeyEventArgs> Handler);
    }
}
