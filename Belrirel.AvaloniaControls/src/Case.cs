/*
 * Matches when the gate's condition equals Value under default object equality, so a null Value
 * matches a null condition.
 */
using System.Collections.Generic;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Metadata;

namespace Belrirel.AvaloniaControls;

public sealed class Case : CaseTemplate<object>
{
    public override bool Match(object data)
    {
        return EqualityComparer<object>.Default.Equals(Value, data);
    }
}
