using Avalonia;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

/// <summary>
/// Multi-line field for the authored text of a quiz decision (intro, quick hit, explanation).
/// It is a themed text field whose Label is shown as the field's header.
/// </summary>
public class TeltetecMarkupEditor : TextField
{
    public static readonly StyledProperty<string?> LabelProperty =
        AvaloniaProperty.Register<TeltetecMarkupEditor, string?>(nameof(Label));

    public TeltetecMarkupEditor()
    {
        AcceptsReturn = true;
        TextWrapping = TextWrapping.Wrap;
    }

    protected override Type StyleKeyOverride => typeof(TextField);

    public string? Label
    {
        get => GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);
        if (change.Property == LabelProperty)
        {
            Header = Label;
        }
    }
}
