/*
 * Toggles the expanded state of a drill history row when it is tapped, using the ExpandedItems set
 * as the record of which items are open. Each tap flips the item's membership in the set, then
 * applies the matching style class to either a mobile card or the row itself. It also shows or
 * hides the deferred expansion content inside that row.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia;
using System.Collections.Generic;
using Belrirel.AvaloniaControls;
using System;
using Avalonia.Layout;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.ComponentModel;
using Avalonia.VisualTree;
using System.Linq;

namespace Belrirel.Ui.Features.Drills
{
    public partial class DrillHistoryView : UserControl
    {
        /// <summary>
        /// Assigning a new set raises a property change; the tap handler's Add and Remove change
        /// the set in place and raise none.
        /// </summary>
        public static readonly DirectProperty<DrillHistoryView, HashSet<DrillGameHistory>> ExpandedItemsProperty =
            AvaloniaProperty.RegisterDirect<DrillHistoryView, HashSet<DrillGameHistory>>(
                nameof(ExpandedItems), o => o.ExpandedItems, (o, v) => o.ExpandedItems = v);

        private HashSet<DrillGameHistory> _expandedItems = new HashSet<DrillGameHistory>();
        public HashSet<DrillGameHistory> ExpandedItems { get => _expandedItems; set => SetAndRaise(ExpandedItemsProperty, ref _expandedItems, value); }
        public DrillHistoryView()
        {
            InitializeComponent();
        }
        private void OnHandRowTapped(object? sender, TappedEventArgs e)
        {
            // Toggle expanded state for the item that was tapped
            if (sender is Border border && border.DataContext is DrillGameHistory item)
            {
                // Items with zero or one hero action have nothing extra to show, so the tap is
                // ignored and left unhandled.
                if (item.HeroActions.Count <= 1)
                    return; // No expandable content, skip
            // Don't toggle expand if browser button was clicked
            if (e.Source is Control source && source.GetSelfAndVisualAncestors().Any(x => x.Name == "browserCell"))
                return;

                // Add returns false when the item is already present, so the first tap adds it
                // (expanded) and the next tap removes it (collapsed).
                if (!_expandedItems.Add(item))
                {
                    _expandedItems.Remove(item);
                }

                var isExpanded = _expandedItems.Contains(item);

                // Apply URO-150 mobile expand styling
                var mobileCard = border.GetVisualDescendants().OfType<Border>()
                    .FirstOrDefault(b => b.Classes.Contains("mobile-hand-card"));
                // A descendant with the mobile-hand-card class marks the mobile layout; otherwise
                // the row border takes the class.
                if (mobileCard != null)
                {
                    mobileCard.Classes.Set("expanded", isExpanded);
                }
                else
                {
                    // Desktop fallback: add .expanded-row class to the row border for red text override
                    border.Classes.Set("expanded-row", isExpanded);
                }

                // Visibility changes only when the row's child is a StackPanel whose first child
                // is also a StackPanel; any other layout keeps only the class change.
                if (border.Child is StackPanel rootPanel && rootPanel.Children is { Count: > 0 } &&
                    rootPanel.Children[0] is StackPanel handersPanel)
                {
                    var expandContents = handersPanel.Children
                        .SelectMany(control => control.GetVisualDescendants().OfType<DeferredGate>())
                        .Where(deferredGate => deferredGate.Name is "ExpandedContent" or "MobileExpandedContent");
                    
                    foreach (var expandContent in expandContents)
                    {
                        expandContent.IsVisible = isExpanded;
                    }
                }
                // Marking the tap handled stops it from being handled again further up the tree.
                e.Handled = true;
            }
        }
    }
}
