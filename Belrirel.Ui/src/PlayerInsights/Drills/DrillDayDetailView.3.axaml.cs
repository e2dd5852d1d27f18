/*
 * Builds in code the layout for a drill day's street entries: a vertical stack spaced 4 units
 * apart, with each item's content coming from CreateStreetItemContent.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
namespace Belrirel.Ui.Features.PlayerInsights.Drills;
public partial class DrillDayDetailView : UserControl
{
        private static ITemplate<Panel?> CreateStreetItemsPanel()
        {
            return new FuncTemplate<Panel?>(() =>
            {
                var panel = new StackPanel();
                // Template priority lets a local value set on the panel later still override this
                // spacing.
                panel.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);
                return panel;
            });
        }

        private static IDataTemplate CreateStreetItemTemplate()
        {
            // Both lambda arguments are discarded, so every street item gets identically built
            // content without the item being passed in.
            return new FuncDataTemplate<DrillDayStreetViewModel>((_, _) => CreateStreetItemContent());
        }
}
