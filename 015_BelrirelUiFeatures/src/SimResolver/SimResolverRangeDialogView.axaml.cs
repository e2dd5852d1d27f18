using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Features.SimResolver;

public class SimResolverRangeDialogView : UserControl
{
    internal Belrirel.AvaloniaTheme.TextField WeightField;
    internal Belrirel.AvaloniaTheme.OutlineButton CopyButton;
    internal Belrirel.AvaloniaTheme.OutlineButton PasteButton;
    internal Belrirel.AvaloniaControls.RangeWeightMatrix Matrix;
    internal Belrirel.AvaloniaTheme.RangeSlider StrengthSlider;

    public SimResolverRangeDialogView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Pass false only if the XAML is already loaded; the fields are still looked up by x:Name.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }

        WeightField = this.FindControl<Belrirel.AvaloniaTheme.TextField>("WeightField");
        CopyButton = this.FindControl<Belrirel.AvaloniaTheme.OutlineButton>("CopyButton");
        PasteButton = this.FindControl<Belrirel.AvaloniaTheme.OutlineButton>("PasteButton");
        Matrix = this.FindControl<Belrirel.AvaloniaControls.RangeWeightMatrix>("Matrix");
        StrengthSlider = this.FindControl<Belrirel.AvaloniaTheme.RangeSlider>("StrengthSlider");
    }
}
