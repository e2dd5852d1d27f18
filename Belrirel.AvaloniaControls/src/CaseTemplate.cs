/*
 * Data templates that a Gate chooses between: Match decides whether a case applies to a value, and
 * Build loads the XAML content into a control. CaseTemplate<T> adds a Value to compare against,
 * and DefaultCase accepts anything.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Metadata;

namespace Belrirel.AvaloniaControls;

public abstract class CaseTemplate : ITypedDataTemplate
{
    private Control _cached;

    public abstract bool Match(object data);

    [Content]
    [TemplateContent]
    public object Content { get; set; }

    [DataType]
    public Type DataType { get; set; }

    public Control Build(object param)
    {
        // With Cache on, the first loaded control is kept and that same instance is returned on
        // every later call; a null load result is not stored, so the load is tried again next
        // time.
        if (Cache && _cached is not null)
            return _cached;

        var control = TemplateContent.Load(Content)?.Result;

        if (Cache)
            _cached = control;

        return control;
    }

    public bool Cache { get; set; } = true;
}

public abstract class CaseTemplate<T> : CaseTemplate
{
    public T Value { get; set; }
}

public sealed class DefaultCase : CaseTemplate
{
    public override bool Match(object data)
    {
        // Always true, so it belongs last in a gate's Cases list, where it acts as the else branch
        // because the gate takes the first match.
        return true;
    }
}
