/*
 * Builds the Avalonia themes, templates and chevron geometry used for the day cells of a date
 * picker calendar. The day button theme sets a fixed size, font and cursor, then adds class-driven
 * styles for pointer-over, today, selected, disabled and blank states. The pointer-over, today and
 * selected styles reach into the template's Border named "DayBg", so that name must match the one
 * registered in CreateDayButtonTemplate. CreateDayTemplate produces one button per
 * DatePickerDayInfo item, with classes, content and enabled state bound by path on its DataContext
 * and its theme looked up by resource key when the button is created.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private static partial class Builders
    {
        /// <summary>
        /// Traces an open V from (2,2) down to (8,8) and back up to (14,2), giving a shape 12 units
        /// wide and 6 units tall.
        /// </summary>
        public static Geometry CreateChevronGeometry()
        {
            return StreamGeometry.Parse("M2,2 L8,8 L14,2");
        }

        /// <summary>
        /// Each cell is a fixed 36 by 36 with a 1-unit margin on every side, so it takes 38 by 38
        /// of layout space in its row.
        /// </summary>
        public static ControlTheme CreateDayButtonTheme()
        {
            var theme = new ControlTheme
            {
                TargetType = typeof(Button)
            };
            theme.Add(new Setter
            {
                Property = Layoutable.WidthProperty,
                Value = 36d
            });
            theme.Add(new Setter
            {
                Property = Layoutable.HeightProperty,
                Value = 36d
            });
            theme.Add(new Setter
            {
                Property = Layoutable.MarginProperty,
                Value = new Thickness(1, 1, 1, 1)
            });
            theme.Add(new Setter
            {
                Property = TemplatedControl.BackgroundProperty,
                Value = new ImmutableSolidColorBrush(16777215u)
            });
            theme.Add(new Setter
            {
                Property = TemplatedControl.ForegroundProperty,
                Value = new DynamicResourceExtension("BrushGreyscale050")
            });
            theme.Add(new Setter
            {
                Property = TemplatedControl.FontFamilyProperty,
                Value = GlobalFonts.Montserrat
            });
            theme.Add(new Setter
            {
                Property = TemplatedControl.FontSizeProperty,
                Value = 14d
            });
            theme.Add(new Setter
            {
                Property = TemplatedControl.FontWeightProperty,
                Value = FontWeight.Medium
            });
            theme.Add(new Setter
            {
                Property = InputElement.CursorProperty,
                Value = new Cursor(StandardCursorType.Hand)
            });
            theme.Add(new Setter
            {
                Property = ContentControl.HorizontalContentAlignmentProperty,
                Value = HorizontalAlignment.Center
            });
            theme.Add(new Setter
            {
                Property = ContentControl.VerticalContentAlignmentProperty,
                Value = VerticalAlignment.Center
            });
            // A null FocusAdorner removes the default focus rectangle from the cells.
            theme.Add(new Setter
            {
                Property = Control.FocusAdornerProperty,
                Value = null
            });
            theme.Add(new Setter
            {
                Property = TemplatedControl.TemplateProperty,
                Value = new FuncControlTemplate<Button>(CreateDayButtonTemplate)
            });

            // The selector starts at the themed button, requires :pointerover, then descends into
            // its template to the Border named "DayBg". It sets that Border's Background, not the
            // button's, and matches nothing if the Border is renamed.
            var pointerOver = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Border>().Name("DayBg"));
            pointerOver.Add(new Setter
            {
                Property = Border.BackgroundProperty,
                Value = new DynamicResourceExtension("BrushGreyscale700")
            });
            theme.Add(pointerOver);

            // Only the border brush changes, and the template gives the Border a thickness of 1,
            // so today's cell shows a 1-unit coloured ring.
            var today = new Style(x => x.Nesting().Class("today").Template().OfType<Border>().Name("DayBg"));
            today.Add(new Setter
            {
                Property = Border.BorderBrushProperty,
                Value = new DynamicResourceExtension("BrushPurple500")
            });
            theme.Add(today);

            // Fill and border use the same brush, so a selected cell that is also today looks the
            // same as any other selected cell.
            var selected = new Style(x => x.Nesting().Class("selected").Template().OfType<Border>().Name("DayBg"));
            selected.Add(new Setter
            {
                Property = Border.BackgroundProperty,
                Value = new DynamicResourceExtension("BrushPurple500")
            });
            selected.Add(new Setter
            {
                Property = Border.BorderBrushProperty,
                Value = new DynamicResourceExtension("BrushPurple500")
            });
            theme.Add(selected);

            // This style targets the button itself. The ContentPresenter takes its foreground
            // through a TemplateBinding, so the dimmed colour reaches the label. The cursor goes
            // back to an arrow so disabled days do not look clickable.
            var disabled = new Style(x => x.Nesting().Class(":disabled"));
            disabled.Add(new Setter
            {
                Property = TemplatedControl.ForegroundProperty,
                Value = new DynamicResourceExtension("BrushGreyscale600")
            });
            disabled.Add(new Setter
            {
                Property = InputElement.CursorProperty,
                Value = new Cursor(StandardCursorType.Arrow)
            });
            theme.Add(disabled);

            // Blank cells only stop taking pointer input here. Their look comes from whatever
            // Label and state bindings they carry.
            var blank = new Style(x => x.Nesting().Class("blank"));
            blank.Add(new Setter
            {
                Property = InputElement.IsHitTestVisibleProperty,
                Value = false
            });
            theme.Add(blank);

            return theme;
        }

        /// <summary>
        /// The Border is registered in the template's name scope, which lets the "DayBg" selectors
        /// in the day button theme find it. It has a 1-unit border and a corner radius of 5, and
        /// the content is centred inside it.
        /// </summary>
        public static Control CreateDayButtonTemplate(Button button, INameScope scope)
        {
            return new Border
            {
                Name = "DayBg",
                [!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty),
                BorderThickness = new Thickness(1, 1, 1, 1),
                CornerRadius = new CornerRadius(5, 5, 5, 5),
                Child = new ContentPresenter
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty),
                    [!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty)
                }
            }.RegisterInNameScope(scope);
        }

        /// <summary>
        /// Sets zero padding, a hand cursor, no focus adorner and stretched horizontal content on
        /// top of the template below, for buttons whose content supplies all of their visuals.
        /// </summary>
        public static ControlTheme CreateBareButtonTheme()
        {
            var theme = new ControlTheme
            {
                TargetType = typeof(Button)
            };
            theme.Add(new Setter
            {
                Property = TemplatedControl.BackgroundProperty,
                Value = new ImmutableSolidColorBrush(16777215u)
            });
            theme.Add(new Setter
            {
                Property = TemplatedControl.PaddingProperty,
                Value = new Thickness(0, 0, 0, 0)
            });
            theme.Add(new Setter
            {
                Property = InputElement.CursorProperty,
                Value = new Cursor(StandardCursorType.Hand)
            });
            theme.Add(new Setter
            {
                Property = Control.FocusAdornerProperty,
                Value = null
            });
            theme.Add(new Setter
            {
                Property = ContentControl.HorizontalContentAlignmentProperty,
                Value = HorizontalAlignment.Stretch
            });
            theme.Add(new Setter
            {
                Property = TemplatedControl.TemplateProperty,
                Value = new FuncControlTemplate<Button>(CreateBareButtonTemplate)
            });
            return theme;
        }

        /// <summary>
        /// The template is a single ContentPresenter with no Border. Only Content and
        /// HorizontalContentAlignment are forwarded from the button.
        /// </summary>
        public static Control CreateBareButtonTemplate(Button button, INameScope scope)
        {
            return new ContentPresenter
            {
                [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty),
                [!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty)
            };
        }

        /// <summary>
        /// The lambda ignores both the item and the scope. Each built button gets its data through
        /// the DataContext the data template assigns, which the path bindings in CreateDayButton
        /// read.
        /// </summary>
        public static IDataTemplate CreateDayTemplate()
        {
            return new FuncDataTemplate<DatePickerDayInfo>((info, scope) => CreateDayButton());
        }

        public static Control CreateDayButton()
        {
            var button = new Button();
            // Bound by path on the DataContext, the DatePickerDayInfo of the cell.
            button.BindClass("blank", new Binding(nameof(DatePickerDayInfo.IsBlank)), null);
            // These classes switch on the selected and today styles of the day button theme.
            button.BindClass("selected", new Binding(nameof(DatePickerDayInfo.IsSelected)), null);
            button.BindClass("today", new Binding(nameof(DatePickerDayInfo.IsToday)), null);
            // The displayed text is the item's Label, not a value computed from a date.
            button[!ContentControl.ContentProperty] = new Binding(nameof(DatePickerDayInfo.Label));
            // When IsSelectable is false the button is disabled, which triggers the :disabled
            // style's dimmed foreground and arrow cursor.
            button[!InputElement.IsEnabledProperty] = new Binding(nameof(DatePickerDayInfo.IsSelectable));
            // The theme is looked up once, when the button is created. If there is no current
            // application, or the key is not found or does not hold a ControlTheme, Theme is left
            // null.
            button.Theme = Application.Current?.FindResource("DatePickerDayButton") as ControlTheme;
            return button;
        }
    }
}
