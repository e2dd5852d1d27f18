using System.CodeDom.Compiler;
using Avalonia.Controls;

namespace Belrirel.AvaloniaControls;

public partial class PokerActionButtons
{
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal global::Avalonia.Controls.UserControl UserControl;
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal global::Avalonia.Controls.ItemsControl BetSizeBtnCtrl;
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal global::Avalonia.Svg.Skia.Svg Die;
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal global::Avalonia.Controls.TextBlock randomNumberText;
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    internal global::Avalonia.Controls.TextBlock betRaiseText;
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
        }
        var nameScope = this.FindNameScope();
        UserControl = nameScope?.Find<global::Avalonia.Controls.UserControl>("UserControl");
        BetSizeBtnCtrl = nameScope?.Find<global::Avalonia.Controls.ItemsControl>("BetSizeBtnCtrl");
        Die = nameScope?.Find<global::Avalonia.Svg.Skia.Svg>("Die");
        randomNumberText = nameScope?.Find<global::Avalonia.Controls.TextBlock>("randomNumberText");
        foldButton = nameScope?.Find<global::Belrirel.AvaloniaControls.ActionButton>("foldButton");
        checkCallButton = nameScope?.Find<global::Belrirel.AvaloniaControls.ActionButton>("checkCallButton");
        betRaiseButton = nameScope?.Find<global::Belrirel.AvaloniaControls.ActionButton>("betRaiseButton");
        betRaiseText = nameScope?.Find<global::Avalonia.Controls.TextBlock>("betRaiseText");
    }
}
