using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Code-behind for the DrillSummaryView, which hosts the Header, Body, and Footer slots
/// for the End Summary screen. Handles dynamic brush application for the verdict-driven
/// blunder pill and training outcome accents.
/// </summary>
public partial class DrillSummaryView : UserControl
{
    private DrillSummaryViewModel? _observedViewModel; // The bound view model, if any, kept so its PropertyChanged handler can be unsubscribed when it changes.

    /// <summary>
    /// The header slot is a control supplied by the host. The same holds for SummaryBody and
    /// SummaryFooter.
    /// </summary>
    public Control? SummaryHeader
    {
        get => GetValue(SummaryHeaderProperty);
        set => SetValue(SummaryHeaderProperty, value);
    }

    /// <summary>
    /// The verdict brushes are assigned from code as local values, so a value set on them in XAML
    /// or a style is replaced whenever the verdict colours are recomputed.
    /// </summary>
    public IBrush? BlunderBackgroundBrush
    {
        get => GetValue(BlunderBackgroundBrushProperty);
        set => SetValue(BlunderBackgroundBrushProperty, value);
    }

    public IBrush? BlunderBorderBrush
    {
        get => GetValue(BlunderBorderBrushProperty);
        set => SetValue(BlunderBorderBrushProperty, value);
    }

    public IBrush? BlunderAccentBrush
    {
        get => GetValue(BlunderAccentBrushProperty);
        set => SetValue(BlunderAccentBrushProperty, value);
    }

    public IBrush? BlunderTitleBrush
    {
        get => GetValue(BlunderTitleBrushProperty);
        set => SetValue(BlunderTitleBrushProperty, value);
    }

    public IBrush? BlunderBodyBrush
    {
        get => GetValue(BlunderBodyBrushProperty);
        set => SetValue(BlunderBodyBrushProperty, value);
    }

    public IBrush? VerdictAccentBrush
    {
        get => GetValue(VerdictAccentBrushProperty);
        set => SetValue(VerdictAccentBrushProperty, value);
    }

    public Control? SummaryBody
    {
        get => GetValue(SummaryBodyProperty);
        set => SetValue(SummaryBodyProperty, value);
    }

    public Control? SummaryFooter
    {
        get => GetValue(SummaryFooterProperty);
        set => SetValue(SummaryFooterProperty, value);
    }

    /// <summary>
    /// Colours are not applied here but on the first DataContext change.
    /// </summary>
    public DrillSummaryView()
    {
        InitializeComponent(true);
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        // Unsubscribe from the prior view model's PropertyChanged before rebinding
        if (_observedViewModel is not null)
        {
            // Detach from the previous view model first. Otherwise it keeps this view reachable
            // and its Verdict changes would keep recolouring a view that now shows another
            // summary.
            _observedViewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        _observedViewModel = DataContext as DrillSummaryViewModel;
        if (_observedViewModel is not null)
        {
            _observedViewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        // This also runs when the new DataContext is not a DrillSummaryViewModel, so the colours
        // drop back to the Poor fallback rather than keeping the last verdict's colours.
        UpdateVerdictColors();
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // A null property name means every property may have changed, so the colours are refreshed
        // then as well as on a Verdict change.
        if (e.PropertyName is null || e.PropertyName == nameof(DrillSummaryViewModel.Verdict))
        {
            UpdateVerdictColors();
        }
    }

    /// <summary>
    /// Applies brush resources for VerdictAccentBrush, BlunderBackgroundBrush, BlunderBorderBrush,
    /// BlunderAccentBrush, BlunderTitleBrush, and BlunderBodyBrush based on the current verdict.
    /// </summary>
    private void UpdateVerdictColors()
    {
        // With no bound view model the verdict counts as Poor, which falls to the default arm of
        // every switch below and selects the error brushes. Any tier not named in a switch also
        // lands on that default arm.
        VerdictTier verdict = _observedViewModel?.Verdict ?? VerdictTier.Poor;

        // VerdictAccentBrush key
        string verdictAccentKey = verdict switch
        {
            VerdictTier.Excellent or VerdictTier.Perfect => "BrushGreen300",
            VerdictTier.Average or VerdictTier.Good => "BrushGreen600",
            VerdictTier.NotBad => "BrushOrange500",
            _ => "BrushError400"
        };

        // BlunderBackgroundBrush key
        string blunderBackgroundKey = verdict switch
        {
            VerdictTier.NotBad or VerdictTier.Average => "BrushOrange700",
            VerdictTier.Good or VerdictTier.Excellent or VerdictTier.Perfect => "BrushSuccess700",
            _ => "BrushError700"
        };

        // BlunderBorderBrush key
        string blunderBorderKey = verdict switch
        {
            VerdictTier.NotBad or VerdictTier.Average => "BrushOrange600",
            VerdictTier.Good or VerdictTier.Excellent or VerdictTier.Perfect => "BrushSuccess600",
            _ => "BrushError500"
        };

        // BlunderAccentBrush key
        string blunderAccentKey = verdict switch
        {
            VerdictTier.NotBad or VerdictTier.Average => "BrushOrange600",
            VerdictTier.Good or VerdictTier.Excellent or VerdictTier.Perfect => "BrushSuccess600",
            _ => "BrushError300"
        };

        // BlunderTitleBrush key
        string blunderTitleKey = verdict switch
        {
            VerdictTier.NotBad or VerdictTier.Average => "BrushOrange050",
            VerdictTier.Good or VerdictTier.Excellent or VerdictTier.Perfect => "BrushSuccess050",
            _ => "BrushError050"
        };

        // BlunderBodyBrush key
        string blunderBodyKey = verdict switch
        {
            VerdictTier.NotBad or VerdictTier.Average => "BrushOrange100",
            VerdictTier.Good or VerdictTier.Excellent or VerdictTier.Perfect => "BrushSuccess100",
            _ => "BrushError100"
        };

        // Bind dynamic view-model-driven brushes from theme resources
        VerdictAccentBrush = FindBrush(verdictAccentKey);

        // Average is grouped with Good for the verdict accent but with NotBad for the blunder
        // pill. Keep this split in mind when adding or moving a tier.
        BlunderBackgroundBrush = FindBrush(blunderBackgroundKey);
        BlunderBorderBrush = FindBrush(blunderBorderKey);
        BlunderAccentBrush = FindBrush(blunderAccentKey);
        BlunderTitleBrush = FindBrush(blunderTitleKey);
        BlunderBodyBrush = FindBrush(blunderBodyKey);
    }

    /// <summary>
    /// Resolves an application-level <see cref="IBrush"/> theme resource by key.
    /// Returns <c>null</c> if the brush is not found or the application or its resources have not yet been initialized.
    /// </summary>
    private static IBrush? FindBrush(string key)
    {
        // Only application-level resources are searched, not this control's own. A missing key or
        // a resource that is not an IBrush yields null, which clears the brush. The brushes are
        // resolved once per call, so a changed resource is picked up only on the next verdict or
        // DataContext change.
        return Application.Current?.FindResource(key) as IBrush;
    }

    /// <summary>
    /// Styled property for injecting the header control.
    /// </summary>
    public static readonly StyledProperty<Control?> SummaryHeaderProperty =
        AvaloniaProperty.Register<DrillSummaryView, Control?>(nameof(SummaryHeader));

    /// <summary>
    /// Styled property for injecting the blunder pill background brush.
    /// </summary>
    public static readonly StyledProperty<IBrush?> BlunderBackgroundBrushProperty =
        AvaloniaProperty.Register<DrillSummaryView, IBrush?>(nameof(BlunderBackgroundBrush));

    /// <summary>
    /// Styled property for injecting the blunder pill border brush.
    /// </summary>
    public static readonly StyledProperty<IBrush?> BlunderBorderBrushProperty =
        AvaloniaProperty.Register<DrillSummaryView, IBrush?>(nameof(BlunderBorderBrush));

    /// <summary>
    /// Styled property for injecting the blunder pill accent brush.
    /// </summary>
    public static readonly StyledProperty<IBrush?> BlunderAccentBrushProperty =
        AvaloniaProperty.Register<DrillSummaryView, IBrush?>(nameof(BlunderAccentBrush));

    /// <summary>
    /// Styled property for injecting the blunder pill title brush.
    /// </summary>
    public static readonly StyledProperty<IBrush?> BlunderTitleBrushProperty =
        AvaloniaProperty.Register<DrillSummaryView, IBrush?>(nameof(BlunderTitleBrush));

    /// <summary>
    /// Styled property for injecting the blunder pill body brush.
    /// </summary>
    public static readonly StyledProperty<IBrush?> BlunderBodyBrushProperty =
        AvaloniaProperty.Register<DrillSummaryView, IBrush?>(nameof(BlunderBodyBrush));

    /// <summary>
    /// Styled property for injecting the verdict accent brush.
    /// </summary>
    public static readonly StyledProperty<IBrush?> VerdictAccentBrushProperty =
        AvaloniaProperty.Register<DrillSummaryView, IBrush?>(nameof(VerdictAccentBrush));

    /// <summary>
    /// Styled property for injecting the main summary body control.
    /// </summary>
    public static readonly StyledProperty<Control?> SummaryBodyProperty =
        AvaloniaProperty.Register<DrillSummaryView, Control?>(nameof(SummaryBody));

    /// <summary>
    /// Styled property for injecting the summary footer control (actions).
    /// </summary>
    public static readonly StyledProperty<Control?> SummaryFooterProperty =
        AvaloniaProperty.Register<DrillSummaryView, Control?>(nameof(SummaryFooter));
}
