/*
 * Builds Avalonia templates and themes in code for this partial styles class. One factory nests a
 * shadowed, clipped ContentPresenter inside two borders for templated content controls. Another
 * turns each CalendarDayInfo into a CalendarDayButton bound to that day's properties. A third
 * gives Calendar a theme whose template is a single named CalendarView. The template factories
 * register their PART_ names in the name scope they are given, so the templated control can look
 * those parts up.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Styling;
using Belrirel.Ui.Shared.Teltetec;

namespace Belrirel.AvaloniaControls
{
    public partial class IxbeToTheme : Styles
    {
        /// <summary>
        /// The outer border draws the background, border and shadow, and the inner border clips
        /// content to the same corner radius. Because the clip sits on the inner border, content
        /// cannot paint past the rounded corners, while the outer border's shadow is not clipped.
        /// </summary>
        private static Control BuildElevatedContentTemplate(INameScope nameScope)
        {
            var outerBorder = new Border();
            outerBorder.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            outerBorder.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            outerBorder.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            // The shadow comes from the "Elevation3" resource as an observable, so it follows
            // changes to that resource. Template priority lets local values set on the control
            // override it.
            outerBorder.Bind(Border.BoxShadowProperty, outerBorder.GetResourceObservable("Elevation3"), BindingPriority.Template);
            outerBorder.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

            var innerBorder = new Border();
            outerBorder.Child = innerBorder;
            innerBorder.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
            innerBorder.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
            innerBorder.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

            var contentPresenter = new ContentPresenter();
            innerBorder.Child = contentPresenter;
            contentPresenter.Name = "PART_ContentPresenter";
            // Setting Name alone does not add the presenter to the template's name scope, and
            // without registration a lookup for the PART_ name would not find it.
            nameScope.Register("PART_ContentPresenter", contentPresenter);
            contentPresenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
            contentPresenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
            contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
            contentPresenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);

            return outerBorder;
        }

        private static IDataTemplate CreateCalendarDayTemplate()
        {
            // The button's bindings use relative paths, so they resolve against the day item used
            // as its data context.
            return new FuncDataTemplate<CalendarDayInfo>((dayInfo, nameScope) => CreateCalendarDayButton());
        }

        private static Control CreateCalendarDayButton()
        {
            var dayButton = new CalendarDayButton();
            dayButton.Bind(ContentControl.ContentProperty, new Binding("DayText"));
            dayButton.Bind(CalendarDayButton.IsCompletedProperty, new Binding("IsCompleted"));
            dayButton.Bind(CalendarDayButton.IsSelectableProperty, new Binding("IsSelectable"));
            dayButton.Bind(CalendarDayButton.IsSelectedProperty, new Binding("IsSelected"));
            // The "!" negates IsPlaceholder, so placeholder days are hidden and, being invisible,
            // take no layout space.
            dayButton.Bind(Visual.IsVisibleProperty, new Binding("!IsPlaceholder"));
            dayButton.Bind(CalendarDayButton.ScoreProperty, new Binding("Score"));
            return dayButton;
        }

        private static ControlTheme CreateCalendarTheme()
        {
            var calendarTheme = new ControlTheme(typeof(Calendar));
            // The 315.0 literal is a double, matching the MinWidth property's type.
            calendarTheme.Setters.Add(new Setter(Layoutable.MinWidthProperty, 315.0));
            calendarTheme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Calendar>((calendar, nameScope) =>
            {
                var calendarView = new CalendarView { Name = "PART_CalendarView" };
                nameScope.Register("PART_CalendarView", calendarView);
                return calendarView;
            })));
            return calendarTheme;
        }
    }
}
