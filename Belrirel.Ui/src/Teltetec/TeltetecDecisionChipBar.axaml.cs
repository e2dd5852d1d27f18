/*
 * Exposes a decision collection, chip size and chip spacing as styleable, bindable Avalonia
 * properties on a user control whose layout comes from its markup.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Teltetec;

/// <summary>
/// Code-behind for <see cref="TeltetecDecisionChipBar"/>.
/// </summary>
public partial class TeltetecDecisionChipBar : UserControl
{
    /// <summary>
    /// No default is given, so Decisions stays null until something binds or sets it.
    /// </summary>
    public static readonly StyledProperty<IEnumerable<TeltetecDecisionViewModel>> DecisionsProperty =
        AvaloniaProperty.Register<TeltetecDecisionChipBar, IEnumerable<TeltetecDecisionViewModel>>(nameof(Decisions));

    /// <summary>
    /// Chip size falls back to 16 when unset.
    /// </summary>
    public static readonly StyledProperty<double> ChipSizeProperty =
        AvaloniaProperty.Register<TeltetecDecisionChipBar, double>(nameof(ChipSize), 16d);

    /// <summary>
    /// Chip spacing falls back to 8 when unset.
    /// </summary>
    public static readonly StyledProperty<double> ChipSpacingProperty =
        AvaloniaProperty.Register<TeltetecDecisionChipBar, double>(nameof(ChipSpacing), 8d);

    public TeltetecDecisionChipBar()
    {
        // Loads the control's markup.
        InitializeComponent();
    }

    public IEnumerable<TeltetecDecisionViewModel> Decisions
    {
        // Accessors only forward to the property system, because bindings and styles bypass them
        // and any extra logic here would not run.
        get => GetValue(DecisionsProperty);
        set => SetValue(DecisionsProperty, value);
    }

    public double ChipSize
    {
        get => GetValue(ChipSizeProperty);
        set => SetValue(ChipSizeProperty, value);
    }

    public double ChipSpacing
    {
        get => GetValue(ChipSpacingProperty);
        set => SetValue(ChipSpacingProperty, value);
    }
}
