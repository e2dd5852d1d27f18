/*
 * Builds in code the row shown for one decision: a 20-by-20 chip showing the decision's rating and
 * score, beside a muted "Hand N" label.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Features.MyData;

namespace Belrirel.Ui.Features.Teltetec;

public partial class TeltetecHomeView : UserControl
{
    public TeltetecHomeView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Row template for a single decision: a rating chip followed by the hand number.
    /// </summary>
    private FuncDataTemplate<TeltetecDecisionViewModel> CreateDecisionTemplate() =>
        new((_, _) => BuildDecisionRow());

    /// <summary>
    /// Each call builds a new row, and its bindings resolve against the row's DataContext, which
    /// the items host sets to the decision.
    /// </summary>
    private Control BuildDecisionRow()
    {
        var row = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8
        };

        var chip = new TeltetecChip
        {
            Width = 20,
            Height = 20
        };
        chip.Bind(TeltetecChip.RatingProperty, new Binding(nameof(TeltetecDecisionViewModel.Rating)));
        chip.Bind(TeltetecChip.ScoreProperty, new Binding(nameof(TeltetecDecisionViewModel.Score)));
        row.Children.Add(chip);

        var hand = new TextBlock();
        hand.Classes.Add("h5");
        // If the brush is missing, the label's foreground stays unset.
        if (this.TryFindResource("BrushGreyscale050", out var brush))
        {
            hand.Foreground = brush as IBrush;
        }
        // A HandNumber of 12 shows as "Hand 12".
        hand.Bind(TextBlock.TextProperty, new Binding(nameof(TeltetecDecisionViewModel.HandNumber))
        {
            StringFormat = "Hand {0}"
        });
        row.Children.Add(hand);

        return row;
    }
}
