/*
 * Builds a calendar control theme in code. The theme for TeltetecCalendar sets padding, corner
 * radius, a background brush looked up by resource key, and a template made by a factory method.
 * Helper methods supply a seven-column grid for the day cells and a data template that turns each
 * CalendarDayInfo item into a day button bound to that item's properties. Each helper call creates
 * new controls, so no instance is shared between uses.
 */
using Avalonia;
using Avalonia.Styling;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Belrirel.Ui.Shared.Teltetec;

namespace Belrirel.AvaloniaControls
{
    public partial class IxbeToTheme : Styles
    {
        public IxbeToTheme()
        {
            // Loads the styles declared in the paired XAML markup.
            InitializeComponent();
        }

        private static Control BuildCalendarDaysPanel()
        {
            var panel = new UniformGrid();
            // Template priority lets a local value set on the panel still override the seven
            // columns.
            panel.SetValue(UniformGrid.ColumnsProperty, 7, BindingPriority.Template);
            return panel;
        }

        private static IDataTemplate BuildCalendarDayTemplate()
        {
            // Both lambda arguments are ignored, so the button gets its data only through bindings
            // to the DataContext it inherits.
            return new FuncDataTemplate<CalendarDayInfo>((_, _) => BuildCalendarDayButton());
        }

        private static Control BuildCalendarDayButton()
        {
            var button = new TeltetecCalendarDayButton();
            button.Bind(ContentControl.ContentProperty, new Binding("DayLabel"));
            button.Bind(TeltetecCalendarDayButton.DailyStreakKindProperty, new Binding("DailyStreakKind"));
            button.Bind(CalendarDayButton.IsCompletedProperty, new Binding("IsCompleted"));
            button.Bind(CalendarDayButton.IsSelectableProperty, new Binding("IsSelectable"));
            button.Bind(CalendarDayButton.IsSelectedProperty, new Binding("IsSelected"));
            // The "!" prefix negates the bound value, so placeholder items still take their place
            // in the item sequence but their button is hidden.
            button.Bind(Visual.IsVisibleProperty, new Binding("!IsPlaceholder"));
            button.Bind(CalendarDayButton.ScoreProperty, new Binding("Score"));
            button.Bind(TeltetecCalendarDayButton.StreakLengthProperty, new Binding("StreakLength"));
            return button;
        }

        private static ControlTheme BuildTeltetecCalendarTheme()
        {
            // The background is a dynamic resource, so it follows changes to that resource at
            // runtime.
            return new ControlTheme(typeof(TeltetecCalendar))
            {
                Setters =
                {
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(16)),
                    new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(16)),
                    new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")),
                    new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<TeltetecCalendar>(BuildTeltetecCalendarTemplateContent))
                }
            };
        }
    }
}
