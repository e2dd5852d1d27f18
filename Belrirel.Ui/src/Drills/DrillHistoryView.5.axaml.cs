/*
 * Creates, in code, the controls for templated parts of the drill history view. It builds centered
 * horizontal stack panels with 2.0 spacing, small face-up poker cards bound to their data context,
 * and an items control whose entries each get a control from Build_8. Each builder runs its setup
 * between BeginInit and EndInit and returns the new control.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using CompiledAvaloniaXaml;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillHistoryView : UserControl
{
    private partial class XamlClosure_5
    {
        public static object? Build_3(IServiceProvider serviceProvider)
        {
            var stackPanel = new StackPanel();
            stackPanel.BeginInit();
            // Template priority lets a value set locally on the panel override these defaults.
            stackPanel.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            stackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            stackPanel.SetValue(StackPanel.SpacingProperty, 2.0, BindingPriority.Template);
            stackPanel.EndInit();
            return stackPanel;
        }

        public static object? Build_4(IServiceProvider serviceProvider)
        {
            var pokerCard = new PokerCard();
            pokerCard.BeginInit();
            // A compiled binding with no path binds Card to the card's own data context, which is
            // the item being shown.
            pokerCard.Bind(PokerCard.CardProperty, new CompiledBindingExtension());
            pokerCard.IsShowingCards = true;
            pokerCard.PokerCardSize = PokerCardSize.Small;
            pokerCard.EndInit();
            return pokerCard;
        }

        public static object? Build_5(IServiceProvider serviceProvider)
        {
            var stackPanel = new StackPanel();
            stackPanel.BeginInit();
            stackPanel.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            stackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            stackPanel.SetValue(StackPanel.SpacingProperty, 2.0, BindingPriority.Template);
            stackPanel.EndInit();
            return stackPanel;
        }

        public static object? Build_6(IServiceProvider serviceProvider)
        {
            var pokerCard = new PokerCard();
            pokerCard.BeginInit();
            // Same setup as Build_4, so each call returns a fresh card that is not shared with any
            // other.
            pokerCard.Bind(PokerCard.CardProperty, new CompiledBindingExtension());
            pokerCard.IsShowingCards = true;
            pokerCard.PokerCardSize = PokerCardSize.Small;
            pokerCard.EndInit();
            return pokerCard;
        }

        public static object? Build_7(IServiceProvider serviceProvider)
        {
            var itemsControl = new ItemsControl();
            itemsControl.BeginInit();
            // The path has one property step, read through an accessor that listens for
            // property-change notifications, so ItemsSource follows later changes to that
            // property.
            var itemsSourcePath = new CompiledBindingPathBuilder(1)
                .Property(XamlIlHelpers.ece(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build();
            itemsControl.Bind(ItemsControl.ItemsSourceProperty, new CompiledBindingExtension(itemsSourcePath));
            // Each item gets its own control from Build_8, which shares the captured
            // serviceProvider with this builder.
            itemsControl.ItemTemplate = new FuncDataTemplate<DrillHeroAction>((_, _) => (Control)Build_8(serviceProvider)!);
            itemsControl.EndInit();
            return itemsControl;
        }
    }
}
