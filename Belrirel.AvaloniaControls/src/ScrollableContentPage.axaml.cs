/*
 * A page control that places its content in a scroll viewer with two optional headers. The inline
 * header scrolls away with the content, and the sticky header stays pinned to the top.
 * OnApplyTemplate fetches the four required parts and hooks the scroll event. OnLoaded picks
 * inline or sticky-only mode from which headers are set. HandleScrollChanged then pins the sticky
 * presenter and reveals or conceals it as the offset crosses the inline header's height. A shared
 * ExclusiveOperation runs the sticky header's opacity fade. The :inline and :sticky pseudo-classes
 * mirror which header is showing, so styles can react to it.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Belrirel.AvaloniaControls.Utilities;

namespace Belrirel.AvaloniaControls;

[PseudoClasses(nameof(_inlinePseudoclass))]
[PseudoClasses(nameof(_stickyPseudoclass))]
[TemplatePart("PART_InlineHeader", typeof(ContentPresenter), IsRequired = true)]
[TemplatePart("PART_StickyHeader", typeof(ContentPresenter), IsRequired = true)]
[TemplatePart("PART_ScrollViewer", typeof(ScrollViewer), IsRequired = true)]
[TemplatePart("PART_MainContent", typeof(ContentPresenter), IsRequired = true)]
public class ScrollableContentPage : ContentControl
{
    private const string _inlinePseudoclass = ":inline";
    private const string _stickyPseudoclass = ":sticky";

    public static readonly StyledProperty<object> InlineHeaderProperty = AvaloniaProperty.Register<
        ScrollableContentPage,
        object
    >(nameof(InlineHeader));

    public static readonly StyledProperty<bool> OverlapHeadersProperty = AvaloniaProperty.Register<
        ScrollableContentPage,
        bool
    >(nameof(OverlapHeaders), defaultValue: false);

    public static readonly StyledProperty<object> StickyHeaderProperty = AvaloniaProperty.Register<
        ScrollableContentPage,
        object
    >(nameof(StickyHeader));

    public static readonly StyledProperty<double> StickyHeaderHeightProperty =
        AvaloniaProperty.Register<ScrollableContentPage, double>(nameof(StickyHeaderHeight), 50.0);

    public static readonly StyledProperty<IBrush> StickyHeaderBackgroundProperty =
        AvaloniaProperty.Register<ScrollableContentPage, IBrush>(nameof(StickyHeaderBackground));

    public static readonly StyledProperty<BoxShadows?> TitleShadowProperty = AvaloniaProperty.Register<
        ScrollableContentPage,
        BoxShadows?
    >(nameof(TitleShadow));

    public static readonly StyledProperty<bool> HasLeftButtonProperty = AvaloniaProperty.Register<
        ScrollableContentPage,
        bool
    >(nameof(HasLeftButton), defaultValue: true);

    /// <summary>
    /// A direct property backed by _leftButtonCommand rather than the styled value store.
    /// </summary>
    public static readonly DirectProperty<ScrollableContentPage, ICommand> LeftButtonCommandProperty =
        AvaloniaProperty.RegisterDirect<ScrollableContentPage, ICommand>(
            nameof(LeftButtonCommand),
            o => o.LeftButtonCommand,
            (o, v) => o.LeftButtonCommand = v
        );

    private ContentPresenter? _inlinePresenter;
    private ContentPresenter? _stickyPresenter;
    private ScrollViewer? _scrollViewer;
    private ContentPresenter? _mainContent;

    /// <summary>
    /// The offset from the previous scroll event, used to detect when the threshold is crossed.
    /// </summary>
    private double _lastScrollOffset;

    private readonly ExclusiveOperation<double> _stickyAnimation;
    private ICommand? _leftButtonCommand;

    public ScrollableContentPage()
    {
        // The lambda reads _stickyPresenter when it runs, so the fade targets whichever presenter
        // the latest template supplied.
        _stickyAnimation = new(
            (opacity, token) =>
                ControlAnimations.AnimateFadeTo(
                    _stickyPresenter,
                    opacity,
                    null,
                    new QuarticEaseOut(),
                    token
                )
        );

        // SetCurrentValue sets a default shadow without changing the value's priority, so styles
        // and bindings can still replace it.
        SetCurrentValue(
            TitleShadowProperty,
            new BoxShadows(
                new BoxShadow
                {
                    Blur = 5,
                    OffsetX = 3,
                    Spread = 1,
                    Color = Colors.Black,
                }
            )
        );
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // A re-applied template would otherwise leave the handler attached to the old scroll
        // viewer.
        if (_scrollViewer is not null)
        {
            _scrollViewer.ScrollChanged -= HandleScrollChanged;
        }

        // Get fails when a name is absent, matching the IsRequired template parts.
        _inlinePresenter = e.NameScope.Get<ContentPresenter>("PART_InlineHeader");
        _stickyPresenter = e.NameScope.Get<ContentPresenter>("PART_StickyHeader");
        _scrollViewer = e.NameScope.Get<ScrollViewer>("PART_ScrollViewer");
        _mainContent = e.NameScope.Get<ContentPresenter>("PART_MainContent");

        _scrollViewer.ScrollChanged += HandleScrollChanged;

        // The sticky header starts invisible and only fades in on reveal.
        _stickyPresenter.Opacity = 0;
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);

        // When both headers are null, neither branch runs and no pseudo-class is set.
        if (InlineHeader is not null)
        {
            _inlinePresenter!.IsVisible = true;
            _stickyPresenter!.IsVisible = false;
            _stickyPresenter!.Opacity = 0;
            PseudoClasses.Set(_inlinePseudoclass, true);
        }
        else if (InlineHeader is null && StickyHeader is not null)
        {
            _inlinePresenter!.IsVisible = false;
            _stickyPresenter!.IsVisible = true;
            _stickyPresenter!.Opacity = 1;
            PseudoClasses.Set(_stickyPseudoclass, true);
        }

        // Queued on the UI dispatcher rather than called directly, so scrolling to the top happens
        // after the current load pass.
        Dispatcher.UIThread.Post(ScrollToHome, DispatcherPriority.Input);
    }

    public void ScrollToHome()
    {
        _scrollViewer!.ScrollToHome();
    }

    public void ScrollToEnd()
    {
        _scrollViewer!.ScrollToEnd();
    }

    private void HandleScrollChanged(object? sender, ScrollChangedEventArgs e)
    {
        // Without a sticky header there is nothing to pin or fade, so scroll events are ignored.
        if (sender is not ScrollViewer scrollViewer || StickyHeader is null)
        {
            return;
        }

        double scrollOffset = _scrollViewer!.Offset.Y;

        // A top margin equal to the scrolled distance keeps the presenter at the viewport top
        // while it sits inside the scrolled content.
        _stickyPresenter!.Margin = new(0, scrollOffset, 0, 0);

        // In sticky-only mode the content is shifted down by the header's height and padded by the
        // same amount at the bottom. With a 50-pixel header, the content moves 50 down and gains
        // 50 of bottom padding, so its end stays reachable.
        if (InlineHeader is null && StickyHeader is not null)
        {
            _stickyPresenter!.IsVisible = true;
            _stickyPresenter!.Opacity = 1;
            _mainContent!.RenderTransform = new TranslateTransform(
                0,
                _stickyPresenter!.Bounds.Height
            );
            _mainContent!.Padding = new(0, 0, 0, _stickyPresenter!.Bounds.Height);
            PseudoClasses.Set(_inlinePseudoclass, false);
            PseudoClasses.Set(_stickyPseudoclass, true);
            return;
        }

        // With an inline header present, the content is not shifted.
        _mainContent!.RenderTransform = null;

        double stickyThreshold = _inlinePresenter!.Bounds.Height;
        if (OverlapHeaders)
        {
            // With overlap on, the sticky header appears earlier, once the inline header is only
            // partly hidden. For example, inline 120 and sticky 50 give a threshold of 70. A
            // 150-pixel sticky header clamps the threshold to 0.
            stickyThreshold = Math.Clamp(
                stickyThreshold - _stickyPresenter!.Bounds.Height,
                0,
                stickyThreshold
            );
        }

        // Reveal and conceal fire only when the offset crosses the threshold, not on every event
        // past it. With a threshold of 70, going from 60 to 75 reveals the header and going from
        // 80 to 70 conceals it.
        if (_lastScrollOffset < stickyThreshold && scrollOffset >= stickyThreshold)
        {
            RevealStickyHeader();
        }
        else if (_lastScrollOffset > stickyThreshold && scrollOffset <= stickyThreshold)
        {
            ConcealStickyHeader();
        }

        // Must be updated after the comparison, or the next event could not detect a crossing.
        _lastScrollOffset = scrollOffset;
    }

    private void RevealStickyHeader()
    {
        PseudoClasses.Set(_stickyPseudoclass, true);
        PseudoClasses.Set(_inlinePseudoclass, false);

        // Made visible before fading to full opacity so the fade can be seen.
        _stickyPresenter!.IsVisible = true;
        _ = _stickyAnimation.ExecuteAsync(1);
    }

    private void ConcealStickyHeader()
    {
        PseudoClasses.Set(_stickyPseudoclass, false);
        PseudoClasses.Set(_inlinePseudoclass, true);

        // Visibility is turned off only once the fade to 0 completes, so the header fades out
        // instead of vanishing.
        _ = _stickyAnimation.ExecuteAsync(
            0,
            onCompleted: _ => _stickyPresenter!.IsVisible = false
        );
    }

    public object InlineHeader
    {
        get => GetValue(InlineHeaderProperty);
        set => SetValue(InlineHeaderProperty, value);
    }

    public bool OverlapHeaders
    {
        get => GetValue(OverlapHeadersProperty);
        set => SetValue(OverlapHeadersProperty, value);
    }

    public object? StickyHeader
    {
        get => GetValue(StickyHeaderProperty);
        set => SetValue(StickyHeaderProperty, value);
    }

    public double StickyHeaderHeight
    {
        get => GetValue(StickyHeaderHeightProperty);
        set => SetValue(StickyHeaderHeightProperty, value);
    }

    public IBrush StickyHeaderBackground
    {
        get => GetValue(StickyHeaderBackgroundProperty);
        set => SetValue(StickyHeaderBackgroundProperty, value);
    }

    public BoxShadows? TitleShadow
    {
        get => GetValue(TitleShadowProperty);
        set => SetValue(TitleShadowProperty, value);
    }

    public bool HasLeftButton
    {
        get => GetValue(HasLeftButtonProperty);
        set => SetValue(HasLeftButtonProperty, value);
    }

    public ICommand? LeftButtonCommand
    {
        get => _leftButtonCommand;
        set => SetAndRaise(LeftButtonCommandProperty, ref _leftButtonCommand, value);
    }
}
