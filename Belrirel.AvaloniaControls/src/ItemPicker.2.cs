/*
 * A ListBox that also carries header and accept-button content for its template, and wires the
 * template's accept button to raise DialogHost.CloseRequestedEvent from the picker.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

namespace Belrirel.AvaloniaControls;

public partial class ItemPicker : ListBox
{
    private Button? _acceptButton;

    public static readonly StyledProperty<object?> HeaderContentProperty =
        AvaloniaProperty.Register<ItemPicker, object?>(
            nameof(HeaderContent));

    public object? HeaderContent { get => GetValue(HeaderContentProperty); set => SetValue(HeaderContentProperty, value); }

    public static readonly StyledProperty<object?> AcceptButtonContentProperty =
        AvaloniaProperty.Register<ItemPicker, object?>(
            nameof(AcceptButtonContent));

    public object? AcceptButtonContent { get => GetValue(AcceptButtonContentProperty); set => SetValue(AcceptButtonContentProperty, value); }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Unhooks the button from a previous template before looking up the new one.
        if (_acceptButton != null)
        {
            _acceptButton.Click -= AcceptButtonOnClick;
        }

        // Get throws when the part is missing, so every template for this picker must include a
        // button with this name.
        _acceptButton = e.NameScope.Get<Button>("PART_AcceptButton");

        _acceptButton.Click += AcceptButtonOnClick;
    }

    private void AcceptButtonOnClick(object? sender, RoutedEventArgs e)
    {
        // The picker is given as the event source.
        RaiseEvent(new RoutedEventArgs(DialogHost.CloseRequestedEvent, this));
    }
}
