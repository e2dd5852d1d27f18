/*
 * User control exposing its chips as a bindable styled property.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;

namespace Belrirel.AvaloniaControls;

public partial class Pot : UserControl
{
    /// <summary>
    /// The empty default is created once, so Pots without their own collection share that instance.
    /// </summary>
    public static readonly StyledProperty<ObservableCollection<PotChip>> PotChipsProperty =
        AvaloniaProperty.Register<Pot, ObservableCollection<PotChip>>(
            nameof(PotChips),
            []);

    public Pot()
    {
        InitializeComponent();
    }

    public ObservableCollection<PotChip> PotChips
    {
        get => GetValue(PotChipsProperty);
        set => SetValue(PotChipsProperty, value);
    }
}
