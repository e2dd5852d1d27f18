/*
 * Builds in code a DataTemplate matching PaywallViewModel data, creating fresh paywall controls
 * whenever Avalonia instantiates it.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.Templates;
using Belrirel.Ui.ViewModels;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    private static DataTemplate CreatePaywallTemplate()
    {
        var template = new DataTemplate();
        template.DataType = typeof(PaywallViewModel);
        // The service provider is ignored; each build pairs new content with its own NameScope, so
        // control names stay separate between instances.
        template.Content = new Func<IServiceProvider?, object>(
            _ => new TemplateResult<Control>(CreatePaywallTemplateContent(), new NameScope()));
        return template;
    }
}
