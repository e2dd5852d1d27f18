using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Avalonia;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Threading;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaControls.Utilities;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Represents a scrollable content page control with an inline header and a sticky header.
/// </summary>
[TemplatePart("PART_InlineHeader", typeof(ContentPresenter), IsRequired = true)]
[TemplatePart("PART_StickyHeader", typeof(ContentPresenter), IsRequired = true)]
[TemplatePart("PART_ScrollViewer", typeof(ScrollViewer), IsRequired = true)]
[TemplatePart("PART_MainContent", typeof(ContentPresenter), IsRequired = true)]
[PseudoClasses(_inlinePseudoclass)]
[PseudoClasses(_stickyPseudoclass)]
public class ScrollableContentPage : ContentControl
{
    private const string _inlinePseudoclass = ":inline";
    private const string _stickyPseudoclass = ":sticky";
    
    /// <summary>
    /// Defines the <see cref="InlineHeader"/> property.
    /// </summary>
    public static readonly StyledProperty<object?> InlineHeaderProperty =
        AvaloniaProperty.Register<ScrollableContentPage, object?>(nameof(InlineHeader));

    /// <summary>
    /// Defines the <see cref="OverlapHeaders"/> property.
    /// </summary>
    public static readonly StyledProperty<bool> OverlapHeadersProperty =
        AvaloniaProperty.Register<ScrollableContentPage, bool>(nameof(OverlapHeaders));

    /// <summary>
    /// Defines the <see cref="StickyHeader"/> property.
    /// </summary>
    public static readonly StyledProperty<object?> StickyHeaderProperty =
        AvaloniaProperty.Register<ScrollableContentPage, object?>(nameof(StickyHeader));

    /// <summary>
    /// Defines the <see cref="StickyHeaderHeight"/> property.
    /// </summary>
    public static readonly StyledProperty<double> StickyHeaderHeightProperty =
        AvaloniaProperty.Register<ScrollableContentPage, double>(nameof(StickyHeaderHeight), defaultValue: 50);
    
    /// <summary>
    /// Defines the <see cref="StickyHeaderBackground"/> property.
    /// </summary>
    public static readonly StyledProperty<IBrush?> StickyHeaderBackgroundProperty =
        AvaloniaProperty.Register<ScrollableContentPage, IBrush?>(nameof(StickyHeaderBackground));

    /// <summary>
    /// Defines the <see cref="TitleShadow"/> property.
    /// </summary>
    public static readonly StyledProperty<BoxShadows?> TitleShadowProperty =
        AvaloniaProperty.Register<ScrollableContentPage, BoxShadows?>(nameof(TitleShadow));

    /// <summary>
    /// Defines the <see cref="HasLeftButton"/> property.
    /// </summary>
    public static readonly StyledProperty<bool> HasLeftButtonProperty =
        AvaloniaProperty.Register<ScrollableContentPage, bool>(nameof(HasLeftButton), defaultValue: true);

    /// <summary>
    /// Defines the <see cref="LeftButtonCommand"/> property.
    /// </summary>
    public static readonly DirectProperty<ScrollableContentPage, ICommand?> LeftButtonCommandProperty =
        AvaloniaProperty.RegisterDirect<ScrollableContentPage, ICommand?>(
            nameof(LeftButtonCommand),
            o => o.LeftButtonCommand,
            (o, v) => o.LeftButtonCommand = v);

    private ContentPresenter? _inlinePresenter;
    private ContentPresenter? _stickyPresenter;
    private ScrollViewer? _scrollViewer;
    private ContentPresenter? _mainContent;
    /// <summary>
    /// Offset from the previous scroll event, used to detect when the header threshold is crossed.
    /// </summary>
    private double _lastScrollOffset;
    private ICommand? _leftButtonCommand;

    private readonly ExclusiveOperation<double> _stickyAnimation;

    /// <summary>
    /// Initializes a new instance of the <see cref="ScrollableContentPage"/> class.
    /// </summary>
    public ScrollableContentPage()
    {
        // All fades go through one exclusive operation, so a reveal and a conceal do not animate
        // the sticky presenter at the same time.
        _stickyAnimation = new ExclusiveOperation<double>((opacity, token) => ControlAnimations.AnimateFadeTo(
            _stickyPresenter, 
            opacity, 
            easing: new QuarticEaseOut(), 
            cancellationToken: token));

        // Default title bar shadow, set as a current value so styles or local values can still
        // replace it.
        var shadow = new BoxShadow
        {
            Blur = 5,
            Color = Colors.Black,
            OffsetX = 3,
            Spread = 1
        };
        SetCurrentValue(TitleShadowProperty, new BoxShadows(shadow));
    }

    /// <summary>
    /// Gets or sets the inline header of the scrollable content page.
    /// </summary>
    public object? InlineHeader
    {
        get => GetValue(InlineHeaderProperty);
        set => SetValue(InlineHeaderProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the sticky header overlaps the inline header or sits just below it when activated.
    /// </summary>
    public bool OverlapHeaders
    {
        get => GetValue(OverlapHeadersProperty);
        set => SetValue(OverlapHeadersProperty, value);
    }

    /// <summary>
    /// Gets or sets the sticky header of the scrollable content page.
    /// </summary>
    public object? StickyHeader
    {
        get => GetValue(StickyHeaderProperty);
        set => SetValue(StickyHeaderProperty, value);
    }

    /// <summary>
    /// Gets or sets the height of the sticky header.
    /// </summary>
    public double StickyHeaderHeight
    {
        get => GetValue(StickyHeaderHeightProperty);
        set => SetValue(StickyHeaderHeightProperty, value);
    }

    /// <summary>
    /// Gets or sets the background brush of the sticky header.
    /// </summary>
    public IBrush? StickyHeaderBackground
    {
        get => GetValue(StickyHeaderBackgroundProperty);
        set => SetValue(StickyHeaderBackgroundProperty, value);
    }

    /// <summary>
    /// Gets or sets the shadow effect of the title bar.
    /// </summary>
    public BoxShadows? TitleShadow
    {
        get => GetValue(TitleShadowProperty);
        set => SetValue(TitleShadowProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control has a left button.
    /// </summary>
    public bool HasLeftButton
    {
        get => GetValue(HasLeftButtonProperty);
        set => SetValue(HasLeftButtonProperty, value);
    }

    /// <summary>
    /// Gets or sets the command associated with the left button of the control.
    /// </summary>
    public ICommand? LeftButtonCommand
    {
        get => _leftButtonCommand;
        set => SetAndRaise(LeftButtonCommandProperty, ref _leftButtonCommand, value);
    }

    /// <inheritdoc />
    [MemberNotNull(nameof(_inlinePresenter))]
    [MemberNotNull(nameof(_stickyPresenter))]
    [MemberNotNull(nameof(_scrollViewer))]
    [MemberNotNull(nameof(_mainContent))]
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // A re-applied template would otherwise leave the handler attached to the old scroll
        // viewer.
        if (_scrollViewer is not null)
        {
            _scrollViewer.ScrollChanged -= HandleScrollChanged;
        }

        _inlinePresenter = e.NameScope.Get<ContentPresenter>("PART_InlineHeader");
        _stickyPresenter = e.NameScope.Get<ContentPresenter>("PART_StickyHeader");
        _scrollViewer = e.NameScope.Get<ScrollViewer>("PART_ScrollViewer");
        _mainContent = e.NameScope.Get<ContentPresenter>("PART_MainContent");

        _scrollViewer.ScrollChanged += HandleScrollChanged;

        // The sticky header starts fully transparent; OnLoaded or the first threshold crossing
        // decides whether it shows.
        _stickyPresenter.Opacity = 0;
    }
    
    /// <inheritdoc />
    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);

        // An inline header takes precedence: the sticky one stays hidden until the user scrolls
        // past the inline header. With neither header set, the presenters keep their template
        // state.
        if (this.InlineHeader is not null)
        {
            _inlinePresenter!.IsVisible = true;
            _stickyPresenter!.IsVisible = false;
            _stickyPresenter.Opacity = 0;
            PseudoClasses.Set(_inlinePseudoclass, true);
        }
        else if (this.InlineHeader is null && this.StickyHeader is not null)
        {
            _inlinePresenter!.IsVisible = false;
            _stickyPresenter!.IsVisible = true;
            _stickyPresenter.Opacity = 1;
            PseudoClasses.Set(_stickyPseudoclass, true);
        }

        // Posted at input priority so the reset to the top runs after the pending layout pass
        // rather than against an unmeasured viewer.
        Dispatcher.UIThread.Post(ScrollToHome, DispatcherPriority.Input);
    }

    /// <summary>
    /// Scrolls the content view to the top.
    /// </summary>
    public void ScrollToHome()
    {
        // Valid only after the template has been applied; before that the scroll viewer is null.
        _scrollViewer!.ScrollToHome();
    }
    
    /// <summary>
    /// Scrolls the content view to the bottom.
    /// </summary>
    public void ScrollToEnd()
    {
        _scrollViewer!.ScrollToEnd();
    }

    private void HandleScrollChanged(object? sender, ScrollChangedEventArgs e)
    {
        // Without a sticky header there is nothing to reveal, so _lastScrollOffset is not updated
        // either.
        if (sender is not ScrollViewer || this.StickyHeader is null)
        {
            return;
        }

        // The sticky presenter's top margin follows the vertical offset, which keeps it pinned to
        // the viewport top while its container scrolls.
        var newOffset = _scrollViewer!.Offset.Y;

        // Keep the sticky header in sync with the scroll offset
        _stickyPresenter!.Margin = new Thickness(0, newOffset, 0, 0);

        // With no inline header the sticky header is always shown, and the main content is shifted
        // down by its height so the first rows are not hidden under it. The bottom padding of the
        // same height keeps the last rows reachable.
        if (this.InlineHeader is null && this.StickyHeader is not null)
        {
            _stickyPresenter!.IsVisible = true;
            _stickyPresenter!.Opacity = 1;
            _mainContent!.RenderTransform = new TranslateTransform(0, _stickyPresenter.Bounds.Height);
            _mainContent.Padding = new Thickness(0, 0, 0, _stickyPresenter.Bounds.Height);

            PseudoClasses.Set(_inlinePseudoclass, false);
            PseudoClasses.Set(_stickyPseudoclass, true);

            return;
        }

        // Clears the shift applied in the sticky-only mode, so content sits back under the inline
        // header once one is set.
        _mainContent!.RenderTransform = null;

        var inlineHeaderHeight = _inlinePresenter!.Bounds.Height;
        if (OverlapHeaders)
        {
            // With overlapping headers the sticky header appears earlier by its own height. For
            // example, a 120 inline header and a 50 sticky header give a threshold of 70; a sticky
            // header taller than the inline one clamps it to 0.
            inlineHeaderHeight = Math.Clamp(inlineHeaderHeight - _stickyPresenter!.Bounds.Height, 0, inlineHeaderHeight);
        }
        // The sticky header is toggled only when the offset crosses the threshold, not on every
        // scroll event, so the fade runs once per crossing. An offset landing exactly on the
        // threshold counts as above it in both directions, so the two branches never both fire.
        if (_lastScrollOffset <= inlineHeaderHeight && newOffset > inlineHeaderHeight)
        {
            RevealStickyHeader();
        }
        else if (_lastScrollOffset > inlineHeaderHeight && newOffset <= inlineHeaderHeight)
        {
            ConcealStickyHeader();
        }

        _lastScrollOffset = newOffset;
    }

    private void RevealStickyHeader()
    {
        PseudoClasses.Set(_stickyPseudoclass, true);
        PseudoClasses.Set(_inlinePseudoclass, false);
        _stickyPresenter!.IsVisible = true;

        // The returned task is discarded; the scroll handler does not wait for the fade.
        _ = _stickyAnimation.ExecuteAsync(1, null, null);
    }

    private void ConcealStickyHeader()
    {
        PseudoClasses.Set(_stickyPseudoclass, false);
        PseudoClasses.Set(_inlinePseudoclass, true);

        // The presenter is hidden only after the fade to 0 completes. A reveal started in the
        // meantime goes through the same exclusive operation.
        _ = _stickyAnimation.ExecuteAsync(0, null, _ => _stickyPresenter!.IsVisible = false);
    }
}
