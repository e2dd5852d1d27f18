/*
 * Delays building its XAML content until the control becomes visible, and can keep the built
 * control across visibility changes. IsVisible defaults to false, and a class handler on IsVisible
 * calls ShowChild or HideChild. Changing DeferredContent discards the cached control, and rebuilds
 * it if the gate is visible. The built control is stored in Child and added to both the visual and
 * the logical children, and measure and arrange pass straight through to it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Metadata;

namespace Belrirel.AvaloniaControls;

public class DeferredGate : Control
{
    public static readonly StyledProperty<object> DeferredContentProperty =
        AvaloniaProperty.Register<DeferredGate, object>(nameof(DeferredContent));

    public static readonly StyledProperty<Control> ChildProperty =
        AvaloniaProperty.Register<DeferredGate, Control>(nameof(Child));

    /// <summary>
    /// When true (the default), the first built control is kept in _cachedChild and reused on the
    /// next show instead of loading the template again.
    /// </summary>
    public static readonly StyledProperty<bool> CacheChildProperty =
        AvaloniaProperty.Register<DeferredGate, bool>(nameof(CacheChild), defaultValue: true, inherits: false);

    /// <summary>
    /// Works only together with CacheChild: when the shown child is the cached one, hiding leaves
    /// it attached instead of removing it.
    /// </summary>
    public static readonly StyledProperty<bool> KeepsChildAttachedProperty =
        AvaloniaProperty.Register<DeferredGate, bool>(nameof(KeepsChildAttached));

    private Control _cachedChild;


    [Content]
    [TemplateContent]
    public object DeferredContent
    {
        get => GetValue(DeferredContentProperty);
        set => SetValue(DeferredContentProperty, value);
    }

    public Control Child
    {
        get => GetValue(ChildProperty);
        set => SetValue(ChildProperty, value);
    }

    public bool CacheChild
    {
        get => GetValue(CacheChildProperty);
        set => SetValue(CacheChildProperty, value);
    }

    public bool KeepsChildAttached
    {
        get => GetValue(KeepsChildAttachedProperty);
        set => SetValue(KeepsChildAttachedProperty, value);
    }

    static DeferredGate()
    {
        // Starting hidden means nothing is loaded until IsVisible is set to true.
        IsVisibleProperty.OverrideDefaultValue<DeferredGate>(false);

        IsVisibleProperty.Changed.AddClassHandler<DeferredGate>((gate, args) =>
        {
            var newVal = args.NewValue;
            if (newVal is bool bVal && bVal)
                gate.ShowChild();
            else
                gate.HideChild();
        });

        DeferredContentProperty.Changed.AddClassHandler<DeferredGate>((gate, args) =>
        {
            if (args.NewValue != null)
            {
                // Clearing the cache before HideChild is needed because, with _cachedChild null,
                // the KeepsChildAttached check no longer matches the current child, so the stale
                // child really is removed before the rebuild.
                gate._cachedChild = null;
                gate.HideChild();
                if (gate.IsVisible)
                    gate.ShowChild();
            }
            else
            {
                gate._cachedChild = null;
                gate.HideChild();
            }
        });
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        if (Child is not null)
            return LayoutHelper.MeasureChild(Child, availableSize, new Thickness());

        return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        if (Child is not null)
            return LayoutHelper.ArrangeChild(Child, finalSize, new Thickness());

        return base.ArrangeOverride(finalSize);
    }

    private void ShowChild()
    {
        if (DeferredContent is null) return;
        // A child that is already shown is only remeasured, not rebuilt.
        if (Child is not null)
        {
            InvalidateMeasure();
            return;
        }
        // With caching, the template is loaded once and reused; without it, the second branch
        // loads a fresh control on every show.
        if (_cachedChild is null && CacheChild)
            _cachedChild = TemplateContent.Load(DeferredContent).Result;

        Child = _cachedChild ?? TemplateContent.Load(DeferredContent).Result;
        ((ISetLogicalParent)Child).SetParent(this);
        VisualChildren.Add(Child);
        LogicalChildren.Add(Child);
        InvalidateMeasure();
    }

    private void HideChild()
    {
        // Nothing to do when no child is shown, or when KeepsChildAttached and CacheChild are both
        // on and the shown child is the cached one, which then stays in the tree while the gate is
        // hidden.
        if (Child is null || KeepsChildAttached && CacheChild && Child == _cachedChild)
            return;

        if (Child is not null)
        {
            Child = null;
            LogicalChildren.Clear();
            VisualChildren.Clear();

            // Without caching, the removed control is forgotten so that the next show loads a new
            // one.
            if (!CacheChild)
                _cachedChild = null;
            InvalidateMeasure();
        }
    }
}
