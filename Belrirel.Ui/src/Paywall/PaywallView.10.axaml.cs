/*
 * Builds pieces of the paywall's tier list: a spaced panel and a data template that renders each
 * SubscriptionTierModel through CreateTierItem.
 */
using System;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.Templates;
using Belrirel.Ui.Shared.StripePayments.Models;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// Main Paywall UI.
/// </summary>
public partial class PaywallView : UserControl
{
    public PaywallView()
    {
    }

    private static StackPanel CreateTierPanel()
    {
        return new StackPanel { Spacing = 24 };
    }

    private static DataTemplate CreateTierTemplate()
    {
        // DataType restricts this template to SubscriptionTierModel items, so items of other types
        // are not rendered by it.
        return new DataTemplate
        {
            DataType = typeof(SubscriptionTierModel),
            Content = (Func<IServiceProvider, object>)CreateTierItem
        };
    }
}
