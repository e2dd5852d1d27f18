/*
 * Shows one of several case templates depending on Condition. On load, and whenever Condition or
 * Fallback changes, it takes the first case in Cases whose Match accepts the condition and hosts
 * the control that case builds. When no case matches, Fallback decides: None clears the content,
 * while any other value leaves the current child in place.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Metadata;

namespace Belrirel.AvaloniaControls;

public class Gate : Control
{
    /// <summary>
    /// The Retain default keeps the last shown child when no case matches.
    /// </summary>
    public static readonly StyledProperty<GateFallback> FallbackProperty =
        AvaloniaProperty.Register<Gate, GateFallback>(nameof(Fallback), GateFallback.Retain);

    private object _condition;

    public static readonly DirectProperty<Gate, object> ConditionProperty =
        AvaloniaProperty.RegisterDirect<Gate, object>(
        nameof(Condition),
        o => o.Condition,
        (o, v) => o.Condition = v);

    private Control _child;

    [Content]
    public IList<CaseTemplate> Cases { get; set; } = new AvaloniaList<CaseTemplate>();

    public GateFallback Fallback
    {
        get => GetValue(FallbackProperty);
        set => SetValue(FallbackProperty, value);
    }

    public object Condition
    {
        get => _condition;
        set => SetAndRaise(ConditionProperty, ref _condition, value);
    }

    static Gate()
    {
        ConditionProperty.Changed.Subscribe(OnConditionChanged);
        FallbackProperty.Changed.Subscribe(OnFallbackChanged);
    }

    /// <summary>
    /// Update also runs on load, not only on property changes, so the content reflects the state
    /// once the control is in the tree.
    /// </summary>
    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        Update();
    }

    private static void OnConditionChanged(AvaloniaPropertyChangedEventArgs args)
    {
        (args.Sender as Gate)?.Update();
    }

    private static void OnFallbackChanged(AvaloniaPropertyChangedEventArgs args)
    {
        (args.Sender as Gate)?.Update();
    }

    private void Update()
    {
        // The order of Cases matters: the first match wins.
        var @case =             Cases.FirstOrDefault(x => x.Match(Condition));
        if (@case is not null)  PresentCase(@case);
        else if (Fallback == GateFallback.None)
        {
            _child = null;
            LogicalChildren.Clear();
            VisualChildren.Clear();
        }
    }

    private void PresentCase(CaseTemplate newCase)
    {
        var child = newCase.Build(Condition);

        // A caching case returns the same instance again, so choosing the current case a second
        // time leaves the tree untouched.
        if (_child == child) return;

        LogicalChildren.Clear();
        VisualChildren.Clear();

        if (child is not null)
        {
            // The gate's DataContext is set on the child when the child is presented, so the child
            // binds to the same data as the gate.
            child   .SetCurrentValue(DataContextProperty, DataContext);
            LogicalChildren.Add(child);
            VisualChildren.Add(child);
        }

        _child = child;
        InvalidateMeasure();
    }
}
