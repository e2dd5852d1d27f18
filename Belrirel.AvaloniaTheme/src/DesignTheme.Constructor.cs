/*
 * Builds the theme's whole resource set in one constructor. A local ResourceDictionary is filled
 * with palette and game colours, rating aliases, shadows and spacing. Every Color-prefixed colour
 * then gets a matching Brush entry, and a few composite brushes are added. The dictionary becomes
 * Resources, the markup sheets are included relative to SheetBase, and the remaining writes
 * register control themes, geometries and rating brushes keyed by control type or by name. Order
 * carries the logic: rating aliases read palette entries, the brush loop must follow every colour,
 * and the action-card entries read brushes that the loop creates.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using System;
using System.Linq;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        /// <summary>
        /// Each new instance builds its own dictionary from scratch. The Add helpers reject a key
        /// that is already present. The indexer writes in the theme section replace any earlier
        /// value, so a later assignment to the same key wins.
        /// </summary>
        public DesignTheme()
        {
            var resources = new ResourceDictionary();

            // AddRatingColors looks up entries this call writes, so it must stay after it;
            // swapped, those lookups would find no palette key.
            AddPalette(resources);
            AddGameColors(resources);
            AddRatingColors(resources);
            AddShadows(resources);
            AddSpacing(resources);
            AddCheckBoxGeometry(resources);

            // Every palette colour also as a brush, "ColorPurple500" as "BrushPurple500", as the
            // palette brush builders make them.
            foreach (var (key, color) in resources.Where(r => r.Key is string k && k.StartsWith("Color") && r.Value is Color).ToList())
            {
                // ToList takes a snapshot first, since adding keys while enumerating the same
                // dictionary would break the enumeration. Both a "Color" key prefix and a Color
                // value are required. The Rating…Color aliases, whose keys start with "Rating",
                // get no brush here, while the game colours do (ColorTeltetecCheck becomes
                // BrushTeltetecCheck). The slice [5..] drops exactly the five letters of "Color",
                // and a Brush key that already existed would make Add throw.
                resources.Add("Brush" + ((string)key)[5..], new SolidColorBrush((Color)color!));
            }
            resources.Add("GradientPurple1", CreatePurpleShineGradientBrush());
            // The action cards' surface, between the row (Greyscale800) and its hovered icon tile
            // (Greyscale600), and their soft edge, the gradient the practice widget gives its cards.
            resources.Add("BrushActionCardSurface", resources["BrushGreyscale700"]);
            // Gradient stops take Color values, so these read the Color keys rather than the
            // brushes. The relative points run from the top (0,0) to the bottom (0,1),
            // Greyscale600 fading into Greyscale700, the same colour as BrushActionCardSurface, so
            // the edge blends into the surface.
            resources.Add("ActionCardSoftEdge", new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
                GradientStops = { new GradientStop((Color)resources["ColorGreyscale600"]!, 0), new GradientStop((Color)resources["ColorGreyscale700"]!, 1) }
            });
            // The edge of a card with the "edge-highlight" class: the accent its hover edge takes.
            resources.Add("ActionCardHighlightEdge", resources["BrushPurple500"]);

            // The same dictionary object is still held in resources, so the merged include and
            // every theme written below land in the live Resources after this assignment.
            Resources = resources;

            // The sheets written in markup, each included once.
            foreach (var sheet in new[] { "DesignTheme.axaml", "DesignTheme.2.axaml", "DesignTheme.3.axaml", "DesignTheme.4.axaml", "DesignTheme.xaml", "BelrirelTheme/Constrols/DesignTheme.axaml" })
            {
                Add(new StyleInclude(SheetBase) { Source = new Uri(SheetBase, sheet) });
            }
            // The tab item resources come in as a merged dictionary rather than a style, so they
            // are reached only through resource lookup, and a key stored directly in resources
            // takes precedence over the same key in that file.
            resources.MergedDictionaries.Add(new ResourceInclude(SheetBase) { Source = new Uri(SheetBase, "Belrirel/Controls/Tabs/TabItemTheme.axaml") });

            // The control themes built in code, keyed by their control type so they are the default.
            resources[typeof(ContextMenu)] = BuildContextMenuTheme();
            resources[typeof(Accordion)] = BuildAccordionTheme();
            resources[typeof(ClearButton)] = CreateClearButtonTheme();
            resources[typeof(TextField)] = CreateTextFieldTheme();
            resources[typeof(BadgeCount)] = ThemeFactories.BuildBadgeCountTheme(null!);
            resources[typeof(Avatar)] = d.Build_17(null!);
            // One ThemeServices over this theme is shared by every builder below that takes one;
            // the themes written before it receive none.
            var services = new ThemeServices(this);
            // The chained assignment stores one theme object under both the BelrirelButton type
            // and the string key "BelrirelButtonBase", so the same instance can also be fetched by
            // name.
            resources[typeof(BelrirelButton)] = resources["BelrirelButtonBase"] = d.Build_173(services);
            resources[typeof(SolidButton)] = BuildSolidButtonTheme(services);
            resources[typeof(OutlineButton)] = CreateOutlineButtonTheme();
            resources[typeof(BadgeStatus)] = XamlClosure_4.Build_128(services);
            // One theme instance serves IconButton, BackButton and CloseButton, so changing it
            // changes all three.
            resources[typeof(IconButton)] = resources[typeof(BackButton)] = resources[typeof(CloseButton)] = BuildIconButtonTheme(services);
            resources[typeof(Link)] = d.Build_23(services);
            resources[typeof(Chip)] = Build_19(services);
            resources[typeof(InlineAlert)] = Builders.BuildInlineAlertTheme();
            resources[typeof(Breadcrumb)] = BuildBreadcrumbTheme(services);
            resources[typeof(BelrirelSecondaryTabControl)] = BuildSecondaryTabControlTheme();
            resources[typeof(SegmentedButtonItem)] = BuildSegmentedButtonItemTheme();
            resources[typeof(CheckBox)] = XamlClosure_4.Build_115(services);
            // These string-keyed entries are not default themes; they take effect only where a
            // template or style refers to their key.
            resources["BelrirelDatePickerChevron"] = Builders.CreateChevronGeometry();
            resources["DatePickerFieldButton"] = Builders.CreateBareButtonTheme();
            resources["DatePickerDayButton"] = Builders.CreateDayButtonTheme();
            resources["DatePickerDayTemplate"] = Builders.CreateDayTemplate();
            resources[typeof(BelrirelDatePicker)] = BuildDatePickerTheme();
            resources["BelrirelSliderTrackPiece"] = CreateRepeatButtonTheme();
            resources["BelrirelSliderThumb"] = CreateThumbTheme();
            resources[typeof(RangeSlider)] = d.Build_10(services);
            resources[typeof(Slider)] = d.Build_209(services);
            // The check mark path starts at (1,5), drops to (4,8) and rises to (9,1), a tick
            // inside a 9 by 8 box. The chevron on the next line runs from (2,2) to its point at
            // (8,8) and back to (2,14), pointing right.
            resources["BelrirelMenuCheckMark"] = StreamGeometry.Parse("M1,5 L4,8 L9,1");
            resources["BelrirelMenuChevron"] = StreamGeometry.Parse("M2,2 L8,8 L2,14");
            // PlatformKeyGestureConverter turns a KeyGesture into text in the running platform's
            // convention, for menu items that show shortcuts.
            resources["BelrirelMenuKeyGestureConverter"] = new Avalonia.Controls.Converters.PlatformKeyGestureConverter();
            resources[typeof(MenuItem)] = d.Build_200(services);
            resources["AccordionToggleButtonTheme"] = BuildAccordionToggleTheme();
            resources[typeof(ActionRow)] = BuildActionRowTheme();
            resources[typeof(SelectionRadioCard)] = BuildSelectionRadioCardTheme();
            resources[typeof(BorderlessButton)] = BuildButtonTheme();
            resources[typeof(ComboBoxItem)] = XamlClosure_4.Build_120(services);
            // Built by its own call rather than reusing BelrirelDatePickerChevron, so either key
            // can be replaced without touching the other.
            resources["BelrirelComboBoxChevron"] = Builders.CreateChevronGeometry();
            resources[typeof(CreateActionCard)] = XamlClosure.Build_12(services);
            resources[typeof(ActionCard)] = BuildActionCardTheme(services);
            resources[typeof(SelectChip)] = d.Build_14(services);
            resources[typeof(SelectionToggleCard)] = XamlClosure_4.Build_122(services);
            resources[typeof(ToggleSwitch)] = XamlBuilders.Build_203(services);
            resources[typeof(MenuFlyoutPresenter)] = new MenuFlyoutPresenterTheme();
            resources[typeof(RadioButton)] = __Build_RadioButton();
            // These named brushes come from builders that take services. They are separate from
            // the Rating…Color and TableCellBorderColor entries set earlier, which hold colours
            // and get no brush from the loop because their keys lack the "Color" prefix.
            resources["TableCellBorderBrush"] = CreateTableCellBorderBrush(services);
            resources["RatingBrilliantBrush"] = CreateRatingBrilliantBrush(services);
            resources["RatingBrilliantBackgroundBrush"] = CreateRatingBrilliantBackgroundBrush(services);
            resources["RatingBestBrush"] = CreateRatingBestBrush(services);
            resources["RatingBestBackgroundBrush"] = CreateRatingBestBackgroundBrush(services);
            resources["RatingGoodBrush"] = CreateRatingGoodBrush(services);
            resources["RatingGoodBackgroundBrush"] = CreateRatingGoodBackgroundBrush(services);
            resources["RatingInaccuracyBrush"] = CreateRatingInaccuracyBrush(services);
            resources["RatingInaccuracyBackgroundBrush"] = CreateRatingInaccuracyBackgroundBrush(services);
            resources["RatingMistakeBrush"] = CreateRatingMistakeBrush(services);
            resources["RatingMistakeBackgroundBrush"] = CreateRatingMistakeBackgroundBrush(services);
            resources["RatingBlunderBrush"] = CreateRatingBlunderBrush(services);
            resources["RatingBlunderBackgroundBrush"] = CreateRatingBlunderBackgroundBrush(services);
            resources["RatingUnratedBrush"] = CreateRatingUnratedBrush(services);
            resources["RatingUnratedBackgroundBrush"] = CreateRatingUnratedBackgroundBrush(services);
        }

        private static readonly Uri SheetBase = new("avares://Belrirel.AvaloniaTheme/src/");

        /// <summary>
        /// Nine colour families of ten shades each, 900 darkest through 050 lightest, 90 entries in
        /// all. FromUInt32 reads 0xAARRGGBB, so every entry here is fully opaque; 0xFF893C95 for
        /// Purple500 is red 0x89, green 0x3C, blue 0x95. Each key later gains a Brush twin from the
        /// constructor loop.
        /// </summary>
        private static void AddPalette(ResourceDictionary resources)
        {
            resources.Add("ColorPurple900", Color.FromUInt32(0xFF361439));
            resources.Add("ColorPurple800", Color.FromUInt32(0xFF441948));
            resources.Add("ColorPurple700", Color.FromUInt32(0xFF5C2261));
            resources.Add("ColorPurple600", Color.FromUInt32(0xFF6F2975));
            resources.Add("ColorPurple500", Color.FromUInt32(0xFF893C95));
            resources.Add("ColorPurple400", Color.FromUInt32(0xFFA564B8));
            resources.Add("ColorPurple300", Color.FromUInt32(0xFFBA88C9));
            resources.Add("ColorPurple200", Color.FromUInt32(0xFFCEABD9));
            resources.Add("ColorPurple100", Color.FromUInt32(0xFFE2CEE9));
            resources.Add("ColorPurple050", Color.FromUInt32(0xFFF7F1F9));

            resources.Add("ColorGreen900", Color.FromUInt32(0xFF0B330E));
            resources.Add("ColorGreen800", Color.FromUInt32(0xFF145D1A));
            resources.Add("ColorGreen700", Color.FromUInt32(0xFF1D8726));
            resources.Add("ColorGreen600", Color.FromUInt32(0xFF25B131));
            resources.Add("ColorGreen500", Color.FromUInt32(0xFF35D443));
            resources.Add("ColorGreen400", Color.FromUInt32(0xFF5FDD6A));
            resources.Add("ColorGreen300", Color.FromUInt32(0xFF89E691));
            resources.Add("ColorGreen200", Color.FromUInt32(0xFFB3EFB8));
            resources.Add("ColorGreen100", Color.FromUInt32(0xFFD5F6D8));
            resources.Add("ColorGreen050", Color.FromUInt32(0xFFE6FAE8));

            resources.Add("ColorOrange900", Color.FromUInt32(0xFF3D2900));
            resources.Add("ColorOrange800", Color.FromUInt32(0xFF523600));
            resources.Add("ColorOrange700", Color.FromUInt32(0xFF855800));
            resources.Add("ColorOrange600", Color.FromUInt32(0xFFB87A00));
            resources.Add("ColorOrange500", Color.FromUInt32(0xFFEB9C00));
            resources.Add("ColorOrange400", Color.FromUInt32(0xFFFFB41F));
            resources.Add("ColorOrange300", Color.FromUInt32(0xFFFFC552));
            resources.Add("ColorOrange200", Color.FromUInt32(0xFFFFD685));
            resources.Add("ColorOrange100", Color.FromUInt32(0xFFFFE7B8));
            resources.Add("ColorOrange050", Color.FromUInt32(0xFFFFF5E0));

            // Greyscale carries a blue tint (blue above red and green, as in 0x2E2E3D), unlike the
            // Neutral family below, whose three channels are equal.
            resources.Add("ColorGreyscale900", Color.FromUInt32(0xFF030304));
            resources.Add("ColorGreyscale800", Color.FromUInt32(0xFF1F1F29));
            resources.Add("ColorGreyscale700", Color.FromUInt32(0xFF2E2E3D));
            resources.Add("ColorGreyscale600", Color.FromUInt32(0xFF44445A));
            resources.Add("ColorGreyscale500", Color.FromUInt32(0xFF5A5A77));
            resources.Add("ColorGreyscale400", Color.FromUInt32(0xFF717193));
            resources.Add("ColorGreyscale300", Color.FromUInt32(0xFF8D8DAA));
            resources.Add("ColorGreyscale200", Color.FromUInt32(0xFFAAAAC0));
            resources.Add("ColorGreyscale100", Color.FromUInt32(0xFFC7C7D6));
            resources.Add("ColorGreyscale050", Color.FromUInt32(0xFFF0F0F4));

            resources.Add("ColorNeutral900", Color.FromUInt32(0xFF121212));
            resources.Add("ColorNeutral800", Color.FromUInt32(0xFF272727));
            resources.Add("ColorNeutral700", Color.FromUInt32(0xFF2F2F2F));
            resources.Add("ColorNeutral600", Color.FromUInt32(0xFF3E3E3E));
            resources.Add("ColorNeutral500", Color.FromUInt32(0xFF555555));
            resources.Add("ColorNeutral400", Color.FromUInt32(0xFF707070));
            resources.Add("ColorNeutral300", Color.FromUInt32(0xFF909090));
            resources.Add("ColorNeutral200", Color.FromUInt32(0xFFB0B0B0));
            resources.Add("ColorNeutral100", Color.FromUInt32(0xFFCFCFCF));
            resources.Add("ColorNeutral050", Color.FromUInt32(0xFFEDEDED));

            resources.Add("ColorError900", Color.FromUInt32(0xFF210808));
            resources.Add("ColorError800", Color.FromUInt32(0xFF2D0B0B));
            resources.Add("ColorError700", Color.FromUInt32(0xFF561515));
            resources.Add("ColorError600", Color.FromUInt32(0xFF7F1F1F));
            resources.Add("ColorError500", Color.FromUInt32(0xFFAA2929));
            resources.Add("ColorError400", Color.FromUInt32(0xFFCE3636));
            resources.Add("ColorError300", Color.FromUInt32(0xFFD85F5F));
            resources.Add("ColorError200", Color.FromUInt32(0xFFE28888));
            resources.Add("ColorError100", Color.FromUInt32(0xFFECB1B1));
            resources.Add("ColorError050", Color.FromUInt32(0xFFF8E2E2));

            resources.Add("ColorSuccess900", Color.FromUInt32(0xFF102108));
            resources.Add("ColorSuccess800", Color.FromUInt32(0xFF162D0B));
            resources.Add("ColorSuccess700", Color.FromUInt32(0xFF2A5615));
            resources.Add("ColorSuccess600", Color.FromUInt32(0xFF3D7F1F));
            resources.Add("ColorSuccess500", Color.FromUInt32(0xFF52AA29));
            resources.Add("ColorSuccess400", Color.FromUInt32(0xFF66CE36));
            resources.Add("ColorSuccess300", Color.FromUInt32(0xFF85D85F));
            resources.Add("ColorSuccess200", Color.FromUInt32(0xFFA5E288));
            resources.Add("ColorSuccess100", Color.FromUInt32(0xFFC4ECB1));
            resources.Add("ColorSuccess050", Color.FromUInt32(0xFFE9F8E2));

            resources.Add("ColorWarning900", Color.FromUInt32(0xFF252504));
            resources.Add("ColorWarning800", Color.FromUInt32(0xFF333305));
            resources.Add("ColorWarning700", Color.FromUInt32(0xFF61610A));
            resources.Add("ColorWarning600", Color.FromUInt32(0xFF8F8F0F));
            resources.Add("ColorWarning500", Color.FromUInt32(0xFFC2C214));
            resources.Add("ColorWarning400", Color.FromUInt32(0xFFECEC4B));
            resources.Add("ColorWarning300", Color.FromUInt32(0xFFF1F179));
            resources.Add("ColorWarning200", Color.FromUInt32(0xFFF6F6A7));
            resources.Add("ColorWarning100", Color.FromUInt32(0xFFFBFBD5));
            resources.Add("ColorWarning050", Color.FromUInt32(0xFFFEFEF1));

            resources.Add("ColorInfo900", Color.FromUInt32(0xFF081C21));
            resources.Add("ColorInfo800", Color.FromUInt32(0xFF0B272D));
            resources.Add("ColorInfo700", Color.FromUInt32(0xFF154A56));
            resources.Add("ColorInfo600", Color.FromUInt32(0xFF1F6E7F));
            resources.Add("ColorInfo500", Color.FromUInt32(0xFF2992AA));
            resources.Add("ColorInfo400", Color.FromUInt32(0xFF36B2CE));
            resources.Add("ColorInfo300", Color.FromUInt32(0xFF5FC2D8));
            resources.Add("ColorInfo200", Color.FromUInt32(0xFF88D2E2));
            resources.Add("ColorInfo100", Color.FromUInt32(0xFFB1E1EC));
            resources.Add("ColorInfo050", Color.FromUInt32(0xFFE2F4F8));
        }

        /// <summary>
        /// Six game colours whose keys start with "Color", so the constructor loop also makes
        /// BrushTeltetecCheck, BrushTeltetecBet1 and the rest. Bet1 and Raise hold the same value,
        /// 0xFFFFA273, under separate keys.
        /// </summary>
        private static void AddGameColors(ResourceDictionary resources)
        {
            resources.Add("ColorTeltetecCheck", Color.FromUInt32(0xFFFFFF00));
            resources.Add("ColorTeltetecBet1", Color.FromUInt32(0xFFFFA273));
            resources.Add("ColorTeltetecBet2", Color.FromUInt32(0xFFFF7728));
            resources.Add("ColorTeltetecBet3", Color.FromUInt32(0xFF817FFF));
            resources.Add("ColorTeltetecFold", Color.FromUInt32(0xFF7CDEFF));
            resources.Add("ColorTeltetecRaise", Color.FromUInt32(0xFFFFA273));
        }

        /// <summary>
        /// Decision-rating colours from the palette, worst to best along the red-yellow-green scale;
        /// the blunder and mistake backgrounds are dark enough for light text, the others light.
        /// </summary>
        private static void AddRatingColors(ResourceDictionary resources)
        {
            // Each alias reads a palette entry through the indexer, so AddPalette must have run
            // first; RatingMistakeColor, for example, takes ColorOrange500's value 0xFFEB9C00. The
            // alias keys start with "Rating", so the brush loop skips them.
            resources.Add("RatingBlunderColor", resources["ColorError400"]);
            resources.Add("RatingBlunderBackgroundColor", resources["ColorError500"]);
            resources.Add("RatingMistakeColor", resources["ColorOrange500"]);
            resources.Add("RatingMistakeBackgroundColor", resources["ColorOrange700"]);
            resources.Add("RatingInaccuracyColor", resources["ColorWarning500"]);
            resources.Add("RatingInaccuracyBackgroundColor", resources["ColorWarning300"]);
            resources.Add("RatingGoodColor", resources["ColorSuccess500"]);
            resources.Add("RatingGoodBackgroundColor", resources["ColorSuccess300"]);
            resources.Add("RatingBestColor", resources["ColorGreen500"]);
            resources.Add("RatingBestBackgroundColor", resources["ColorGreen300"]);
            resources.Add("RatingBrilliantColor", resources["ColorInfo400"]);
            resources.Add("RatingBrilliantBackgroundColor", resources["ColorInfo300"]);
            resources.Add("RatingUnratedColor", resources["ColorGreyscale400"]);
            resources.Add("RatingUnratedBackgroundColor", resources["ColorGreyscale200"]);
            // Stored among the rating aliases though it serves table cells; its brush,
            // TableCellBorderBrush, is built separately in the constructor.
            resources.Add("TableCellBorderColor", resources["ColorGreyscale700"]);
        }

        /// <summary>
        /// Each string lists shadows as offsetX offsetY blur spread colour, separated by commas,
        /// with colours as #AARRGGBB. Elevation1's first shadow sits 4 down with a 12 blur in black
        /// at alpha 0x29 (about 16 percent), and its second is white, while the other levels pair
        /// two black shadows. Offset and blur grow with the level, from 4/12 up to 32/72.
        /// </summary>
        private static void AddShadows(ResourceDictionary resources)
        {
            resources.Add("Elevation1", BoxShadows.Parse("0 4 12 0 #29000000, 0 1 3 0 #3DFFFFFF"));
            resources.Add("Elevation2", BoxShadows.Parse("0 10 24 0 #2E000000, 0 2 6 0 #47000000"));
            resources.Add("Elevation3", BoxShadows.Parse("0 22 48 0 #33000000, 0 6 16 0 #52000000"));
            resources.Add("Elevation4", BoxShadows.Parse("0 32 72 0 #38000000, 0 10 22 0 #5C000000"));
            // The glows have zero offset, so they spread evenly on every side. The same colour at
            // rising alpha (0x2E, 0x4D, 0x5C) and blur (16, 26, 40) makes each one stronger than
            // the last.
            resources.Add("GlowSoft", BoxShadows.Parse("0 0 16 0 #2E883E95"));
            resources.Add("GlowMedium", BoxShadows.Parse("0 0 26 0 #4D883E95"));
            resources.Add("GlowStrong", BoxShadows.Parse("0 0 40 0 #5C883E95"));
        }

        /// <summary>
        /// Thickness takes left, top, right, bottom, and a single argument pads all four sides
        /// equally; the checkbox spacings set only a left gap.
        /// </summary>
        private static void AddSpacing(ResourceDictionary resources)
        {
            resources.Add("ButtonSmallPadding", new Thickness(20, 8, 20, 8));
            resources.Add("ButtonMediumPadding", new Thickness(24, 8, 24, 8));
            // Large uses the same padding as medium, (24, 8, 24, 8).
            resources.Add("ButtonLargePadding", new Thickness(24, 8, 24, 8));

            resources.Add("CheckBoxSmallSpacing", new Thickness(8, 0, 0, 0));
            resources.Add("CheckBoxMediumSpacing", new Thickness(12, 0, 0, 0));
            resources.Add("CheckBoxBorderSmallPadding", new Thickness(3));
            resources.Add("CheckBoxBorderMediumPadding", new Thickness(5));

            resources.Add("SelectionCardLargePadding", new Thickness(20, 16, 16, 16));
            resources.Add("SelectionCardSmallPadding", new Thickness(16, 8, 12, 8));
            resources.Add("SelectionCardExtraSmallTwoLinePadding", new Thickness(12, 8, 12, 8));
            resources.Add("SelectionCardExtraSmallSingleLinePadding", new Thickness(12));
            resources.Add("SelectionCardLargeCornerRadius", new CornerRadius(16));
            // The medium switch: an 18 knob in a 44 x 22 pill track, inside a 52 x 30 focus ring.
            resources.Add("ToggleSwitchMediumPadding", new Thickness(2));
            // 11 is half the 22 track height, so the ends are full semicircles; 2 padding on each
            // side of 22 leaves 18 for the knob.
            resources.Add("ToggleSwitchMediumRadius", new CornerRadius(11));
            // 15 is half the ring's 30 height; the ring adds 4 on each side of the 44 x 22 track.
            resources.Add("ToggleSwitchMediumRingRadius", new CornerRadius(15));
            // The small switch ("s"): a 12 knob in a 28 x 16 track, inside a 36 x 24 ring.
            resources.Add("ToggleSwitchSmallPadding", new Thickness(2));
            // 8 is half the 16 track height; 16 less 2 padding on each side gives the 12 knob.
            resources.Add("ToggleSwitchSmallRadius", new CornerRadius(8));
            // 12 is half the ring's 24 height, again 4 around the track on each side.
            resources.Add("ToggleSwitchSmallRingRadius", new CornerRadius(12));
            resources.Add("SelectionCardSmallCornerRadius", new CornerRadius(12));
        }
    }
}
