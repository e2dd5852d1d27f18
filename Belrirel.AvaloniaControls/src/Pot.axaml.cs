using Avalonia;
using Avalonia.Controls;
using System.Collections.ObjectModel;


namespace Belrirel.AvaloniaControls;

public partial class Pot : UserControl
{
    /// <summary>Defines the <see cref="PotChips"/> property.</summary>
    public static readonly StyledProperty<ObservableCollection<PotChip>> PotChipsProperty =
        AvaloniaProperty.Register<Pot, ObservableCollection<PotChip>>(nameof(PotChips), new ObservableCollection<PotChip>());

    /// <summary>
    /// Constructor for the pot...
    /// </summary>
    public Pot()
    {
        InitializeComponent();
    }
    
    // Defines the pot chips that are to be displayed in the scene for the animation...
    public ObservableCollection<PotChip> PotChips
    {
        get => GetValue(PotChipsProperty);
        // Assigning a new collection rebuilds every chip image, and each starts at opacity zero,
        // so chips stay hidden until faded in.
        set => SetValue(PotChipsProperty, value);
    }
}
