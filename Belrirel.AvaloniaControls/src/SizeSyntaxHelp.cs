using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using System;
using System.Diagnostics.CodeAnalysis;
using Belrirel.AvaloniaTheme;
using Avalonia.Automation;
using Avalonia.Media;
#pragma warning disable CS8618, CS0067
#pragma warning disable CS0618
#pragma warning disable CS0169
#pragma warning disable CS0414

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The "?" beside the Sizes box. Sizes are the one piece of syntax
/// nobody can infer from the label, so this explains them, with
/// worked examples, in a flyout.
/// </summary>
public partial class SizeSyntaxHelp : UserControl
{
    // The body sets its own width, capped by the width of the window.
    private const double PreferredWidth = 366d;

    // Keep it off the window edge so the body is not clipped.
    private const double ViewportMargin = 66d;

    public SizeSyntaxHelp()
    {
        // HelpButton exists only after this runs, and its XAML flyout must be a PopupFlyoutBase
        // for the cast.
        InitializeComponent();
        ((PopupFlyoutBase)HelpButton.Flyout!).Opening += OnFlyoutOpening;
    }

    private void OnFlyoutOpening(object? sender, EventArgs e)
    {
        var topLevel = TopLevel.GetTopLevel(this);
        // Null when the control is not in a window; the body keeps its last width.
        if (topLevel != null)
        {
            // Recomputed on every opening, so the body follows window resizes. A 300-wide window
            // gives 234; from 432 wide up it stays 366.
            HelpBody.Width = Math.Min(PreferredWidth, topLevel.Bounds.Width - ViewportMargin);
        }
    }
}
