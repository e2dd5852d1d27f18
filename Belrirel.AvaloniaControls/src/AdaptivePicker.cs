/*
 * A templated control that holds an items source and a selected item, and opens an ItemPicker in a
 * dialog layer when its template's picker button is clicked. The picker is filled from this
 * control's items source, current selection, touch item template and touch header content, with
 * fixed "Accept" text on its accept button. Once the awaited ShowPicker call returns, the picker's
 * selection is written back into SelectedItem. The click handler is re-attached each time a
 * template is applied.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using System.Collections;

namespace Belrirel.AvaloniaControls;

public partial class AdaptivePicker : TemplatedControl
{
    public static readonly StyledProperty<IEnumerable?> ItemsSourceProperty =
        ItemsControl.ItemsSourceProperty.AddOwner<AdaptivePicker>();

    /// <summary>
    /// Backing field for the direct SelectedItem property; the setter updates it through
    /// SetAndRaise, which raises a change notification only when the value differs.
    /// </summary>
    private object? _selectedItem;
    private Button? _pickerButton;
    /// <summary>
    /// Reuses the SelectingItemsControl property identity and binds two-way by default, so a bound
    /// source receives the item chosen in the picker.
    /// </summary>
    public static readonly DirectProperty<AdaptivePicker, object?> SelectedItemProperty =
        SelectingItemsControl.SelectedItemProperty.AddOwner<AdaptivePicker>(
            o => o.SelectedItem,
            (o, v) => o.SelectedItem = v,
            unsetValue: null,
            defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);

    public static readonly StyledProperty<IDataTemplate?> MouseItemTemplateProperty =
        AvaloniaProperty.Register<AdaptivePicker, IDataTemplate?>(
            nameof(MouseItemTemplate));

    public static readonly StyledProperty<IDataTemplate?> TouchItemTemplateProperty =
        AvaloniaProperty.Register<AdaptivePicker, IDataTemplate?>(
            nameof(TouchItemTemplate));

    public static readonly StyledProperty<bool> TouchModeProperty =
        AvaloniaProperty.Register<AdaptivePicker, bool>(nameof(TouchMode));

    public static readonly StyledProperty<object?> TouchHeaderContentProperty =
        AvaloniaProperty.Register<AdaptivePicker, object?>(nameof(TouchHeaderContent));

    public AdaptivePicker()
    {
        // Set at current-value priority, so a style or binding on TouchMode can still replace it.
        SetCurrentValue(TouchModeProperty, false);
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Detaches from the previous template's button so a re-templated control does not keep a
        // handler on a button it no longer shows.
        if (_pickerButton != null)
        {
            _pickerButton.Click -= PickerButton_Click;
        }

        // Find yields null when the template has no part of this name, and the control then simply
        // has no click path.
        _pickerButton = e.NameScope.Find<Button>("PART_PickerButton");

        if (_pickerButton != null)
        {
            _pickerButton.Click += PickerButton_Click;
        }
    }

    private async void PickerButton_Click(object? sender, RoutedEventArgs e)
    {
        var dh = DialogHostLayer.GetDialogLayer(this)!;

        var picker = new ItemPicker()
        {
            ItemsSource = ItemsSource,
            SelectedItem = SelectedItem,
            ItemTemplate = TouchItemTemplate,
            AcceptButtonContent = "Accept",
            HeaderContent = TouchHeaderContent
        };

        await dh.ShowPicker(picker);

        // Runs after the picker's task completes; SetCurrentValue leaves any binding on
        // SelectedItem in place, so the two-way binding carries the picked item out.
        SetCurrentValue(SelectedItemProperty, picker.SelectedItem);
    }

    public IEnumerable? ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

    public object? SelectedItem { get => _selectedItem; set => SetAndRaise(SelectedItemProperty, ref _selectedItem, value); }

    public IDataTemplate? MouseItemTemplate { get => GetValue(MouseItemTemplateProperty); set => SetValue(MouseItemTemplateProperty, value); }

    public IDataTemplate? TouchItemTemplate { get => GetValue(TouchItemTemplateProperty); set => SetValue(TouchItemTemplateProperty, value); }

    public bool TouchMode { get => GetValue(TouchModeProperty); set => SetValue(TouchModeProperty, value); }

    public object? TouchHeaderContent { get => GetValue(TouchHeaderContentProperty); set => SetValue(TouchHeaderContentProperty, value); }
}
