/*
 * A base content control with a bool selection property. Every change to that property raises a
 * plain CLR event through an overridable hook.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Belrirel.AvaloniaTheme
{
    public abstract class SelectionChip : ContentControl
    {
        public static readonly StyledProperty<bool> IsChipSelectedProperty =
            AvaloniaProperty.Register<SelectionChip, bool>(nameof(IsChipSelected));

        public event EventHandler<RoutedEventArgs>? SelectedStateChanged;
        public bool IsChipSelected
        {
            get => GetValue(IsChipSelectedProperty);
            set => SetValue(IsChipSelectedProperty, value);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Fires on every change, including one to false, so handlers must read IsChipSelected
            // for the new state.
            if (change.Property == IsChipSelectedProperty)
            {
                // The arguments carry no routed event and are handed straight to subscribers, not
                // raised through the tree.
                OnSelectedStateChanged(new RoutedEventArgs());
            }
        }

        protected virtual void OnSelectedStateChanged(RoutedEventArgs e) =>
            SelectedStateChanged?.Invoke(this, e);
    }
}
