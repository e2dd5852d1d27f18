using System;
using Avalonia.Threading;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Shared.Paywall;
using CommunityToolkit.Mvvm.DependencyInjection;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The plan chip (Pro or Max) on an action gated by a capability: shown only while the account's
/// plan lacks the capability and IsHidden is false. It takes no pointer input.
/// </summary>
public class AccessBadge : Image
{
    public static readonly StyledProperty<string?> CapabilityProperty =
        AvaloniaProperty.Register<AccessBadge, string?>(nameof(Capability));

    public static readonly StyledProperty<bool> IsHiddenProperty =
        AvaloniaProperty.Register<AccessBadge, bool>(nameof(IsHidden));

    private IPlanAccess? _planAccess;

    public AccessBadge()
    {
        Stretch = Stretch.Uniform;
        IsHitTestVisible = false;
        IsVisible = false;
    }

    public string? Capability
    {
        get => GetValue(CapabilityProperty);
        set => SetValue(CapabilityProperty, value);
    }

    public bool IsHidden
    {
        get => GetValue(IsHiddenProperty);
        set => SetValue(IsHiddenProperty, value);
    }

    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);
        _planAccess = Ioc.Default.GetService<IPlanAccess>();
        if (_planAccess != null) _planAccess.Changed += OnPlanChanged;
        Update();
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromVisualTree(e);
        if (_planAccess != null) _planAccess.Changed -= OnPlanChanged;
        _planAccess = null;
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);
        if (change.Property == CapabilityProperty || change.Property == IsHiddenProperty)
            Update();
    }

    private void OnPlanChanged(object? sender, EventArgs e) => Dispatcher.UIThread.Post(Update);

    private void Update()
    {
        // Without a plan service or a capability there is nothing to sell, so no chip.
        var badge = _planAccess == null || string.IsNullOrEmpty(Capability)
            ? PlanBadge.None
            : PlanAccessPolicy.BadgeForCapability(_planAccess.Current, Capability);
        PseudoClasses.Set(":pro", badge == PlanBadge.Pro);
        PseudoClasses.Set(":max", badge == PlanBadge.Max);
        Source = badge == PlanBadge.Max ? SvgCache.MaxChip : badge == PlanBadge.Pro ? SvgCache.ProChip : null;
        IsVisible = !IsHidden && badge != PlanBadge.None;
    }
}
