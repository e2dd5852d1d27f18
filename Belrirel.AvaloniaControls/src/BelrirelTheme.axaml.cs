/*
 * Builds the complete look of the BelrirelTheme style collection in one static pass. Populate
 * first fills a new resource dictionary with two kinds of entry. Colors, thicknesses, shadows,
 * opacities, a corner radius and a height are stored as ready values. Brushes, gradients,
 * templates and per-control entries are stored as factories on XamlClosure_17, which run later.
 * Fonts go into a second dictionary that is merged into the first. The finished dictionary is
 * assigned to the theme's Resources, and then nine styles built from the same service provider are
 * appended in a fixed order.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Styling;

#nullable enable
namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Styles
{
  /// <summary>
  /// Fills the given theme in place and returns nothing. The service provider is used only by the
  /// nine style builders at the end, not by the resource entries. Resource keys must be unique
  /// within the dictionary, because adding a key that is already present throws. Any new entry
  /// therefore needs a name or type that does not appear below.
  /// </summary>
  private static void Populate(IServiceProvider serviceProvider, BelrirelTheme theme)
  {
    // A fresh dictionary is built and assigned only at the end, so the theme's Resources is never
    // seen half-filled while the entries are being added.
    ResourceDictionary resources = new ResourceDictionary();
    // AddDeferred stores a factory instead of a value, so the object is created only when the key
    // is first looked up. Entries that are never requested cost nothing at startup. These three
    // string-keyed entries are looked up by name.
    resources.AddDeferred("ClearButton", XamlClosure_17.Build_1);
    resources.AddDeferred("ClearToggleButton", XamlClosure_17.Build_3);
    resources.AddDeferred("ClearListBoxItem", XamlClosure_17.Build_5);
    // From here the keys are Type objects rather than strings, so a lookup by the control's type
    // finds the entry, not a lookup by name. Each control type may appear only once as a key in
    // this dictionary.
    resources.AddDeferred(typeof (RouteContainer), XamlClosure_17.Build_7);
    resources.AddDeferred(typeof (PullNavigator), XamlClosure_17.Build_9);
    resources.AddDeferred(typeof (CalendarDayButton), XamlClosure_17.Build_11);
    resources.AddDeferred(typeof (ActionButton), XamlClosure_17.Build_13);
    resources.AddDeferred(typeof (RadioActionButton), XamlClosure_17.Build_15);
    resources.AddDeferred(typeof (LoadingAnimation), XamlClosure_17.Build_16);
    resources.AddDeferred(typeof (AuthBasedButton), XamlClosure_17.Build_18);
    resources.AddDeferred(typeof (HelperText), XamlClosure_17.Build_20);
    resources.AddDeferred(typeof (SavedDrillCard), XamlClosure_17.Build_22);
    resources.AddDeferred(typeof (SegmentedButtonItem), XamlClosure_17.Build_24);
    resources.AddDeferred(typeof (ItemPicker), XamlClosure_17.Build_26);
    // The two font entries live in their own dictionary, which is merged into the main one.
    // Lookups on the main dictionary check its own keys first and then fall through to the merged
    // one. A font key added directly to resources would therefore hide the merged entry of the
    // same name.
    ResourceDictionary fonts = new ResourceDictionary();
    fonts.AddDeferred("ContentControlThemeFontFamily", XamlClosure_17.Build_28);
    fonts.AddDeferred("SpaceMono", XamlClosure_17.Build_29);
    resources.MergedDictionaries.Add(fonts);
    // Color entries are stored eagerly as Color values, while the brush registered right after
    // each one is deferred. Color.FromUInt32 reads the number as ARGB, so uint.MaxValue gives
    // opaque white. The same constant is reused for OnTertiaryColor, OnAccentColor,
    // OnWarningColor, OnSuccessColor and OnSuccessContainerColor.
    resources.Add("ForegroundColor", Color.FromUInt32(uint.MaxValue));
    resources.AddDeferred("ForegroundBrush", XamlClosure_17.Build_30);
    resources.Add("PrimaryColor", Color.FromUInt32(4290479868U));
    resources.AddDeferred("PrimaryBrush", XamlClosure_17.Build_31);
    resources.Add("OnPrimaryColor", Color.FromUInt32(4283048012U));
    resources.AddDeferred("OnPrimaryBrush", XamlClosure_17.Build_32);
    resources.Add("PrimaryContainerColor", Color.FromUInt32(4284692068U));
    resources.AddDeferred("PrimaryContainerBrush", XamlClosure_17.Build_33);
    resources.Add("OnPrimaryContainerColor", Color.FromUInt32(4294956794U));
    resources.AddDeferred("OnPrimaryContainerBrush", XamlClosure_17.Build_34);
    resources.Add("SecondaryColor", Color.FromUInt32(4292394964U));
    resources.AddDeferred("SecondaryBrush", XamlClosure_17.Build_35);
    resources.Add("OnSecondaryColor", Color.FromUInt32(4282133307U));
    resources.AddDeferred("OnSecondaryBrush", XamlClosure_17.Build_36);
    resources.Add("SecondaryContainerColor", Color.FromUInt32(4283646290U));
    resources.AddDeferred("SecondaryContainerBrush", XamlClosure_17.Build_37);
    resources.Add("OnSecondaryContainerColor", Color.FromUInt32(4294302704U));
    resources.AddDeferred("OnSecondaryContainerBrush", XamlClosure_17.Build_38);
    resources.Add("TertiaryColor", Color.FromUInt32(4280035917U));
    resources.AddDeferred("TertiaryBrush", XamlClosure_17.Build_39);
    resources.Add("OnTertiaryColor", Color.FromUInt32(uint.MaxValue));
    resources.AddDeferred("OnTertiaryBrush", XamlClosure_17.Build_40);
    resources.Add("TertiaryContainerColor", Color.FromUInt32(4280497504U));
    resources.AddDeferred("TertiaryContainerBrush", XamlClosure_17.Build_41);
    resources.Add("OnTertiaryContainerColor", Color.FromUInt32(4290627291U));
    resources.AddDeferred("OnTertiaryContainerBrush", XamlClosure_17.Build_42);
    resources.Add("ErrorColor", Color.FromUInt32(4294948011U));
    resources.AddDeferred("ErrorBrush", XamlClosure_17.Build_43);
    resources.Add("OnErrorColor", Color.FromUInt32(4294921549U));
    resources.AddDeferred("OnErrorBrush", XamlClosure_17.Build_44);
    resources.Add("ErrorContainerColor", Color.FromUInt32(4287823882U));
    resources.AddDeferred("ErrorContainerBrush", XamlClosure_17.Build_45);
    resources.Add("OnErrorContainerColor", Color.FromUInt32(4294957782U));
    resources.AddDeferred("OnErrorContainerBrush", XamlClosure_17.Build_46);
    // SurfaceDimColor and SurfaceColor are given the same number, so the two keys resolve to equal
    // colors. Changing one does not change the other.
    resources.Add("SurfaceDimColor", Color.FromUInt32(4279374354U));
    resources.AddDeferred("SurfaceDimBrush", XamlClosure_17.Build_47);
    resources.Add("SurfaceColor", Color.FromUInt32(4279374354U));
    resources.AddDeferred("SurfaceBrush", XamlClosure_17.Build_48);
    resources.Add("SurfaceBrightColor", Color.FromUInt32(4282267452U));
    resources.AddDeferred("SurfaceBrightBrush", XamlClosure_17.Build_49);
    resources.Add("SurfaceContainerLowestColor", Color.FromUInt32(4279373073U));
    resources.AddDeferred("SurfaceContainerLowestBrush", XamlClosure_17.Build_50);
    resources.Add("SurfaceContainerLowColor", Color.FromUInt32(4280228383U));
    resources.AddDeferred("SurfaceContainerLowBrush", XamlClosure_17.Build_51);
    resources.Add("SurfaceContainerColor", Color.FromUInt32(4280557091U));
    resources.AddDeferred("SurfaceContainerBrush", XamlClosure_17.Build_52);
    resources.Add("SurfaceContainerHighColor", Color.FromUInt32(4281215021U));
    resources.AddDeferred("SurfaceContainerHighBrush", XamlClosure_17.Build_53);
    resources.Add("SurfaceContainerHighestColor", Color.FromUInt32(4281938744U));
    resources.AddDeferred("SurfaceContainerHighestBrush", XamlClosure_17.Build_54);
    // OnSurfaceColor and InverseSurfaceColor use the same constant, so they are equal. Each is
    // still a separate key that must be edited on its own.
    resources.Add("OnSurfaceColor", Color.FromUInt32(4293648358U));
    resources.AddDeferred("OnSurfaceBrush", XamlClosure_17.Build_55);
    resources.Add("OnSurfaceVariantColor", Color.FromUInt32(4291871692U));
    resources.AddDeferred("OnSurfaceVariantBrush", XamlClosure_17.Build_56);
    resources.Add("OutlineColor", Color.FromUInt32(4288253334U));
    resources.AddDeferred("OutlineBrush", XamlClosure_17.Build_57);
    resources.Add("OutlineVariantColor", Color.FromUInt32(4283253836U));
    resources.AddDeferred("OutlineVariantBrush", XamlClosure_17.Build_58);
    // ShadowColor, SpadeColor and ActionColor all share one constant. ScrimColor uses a different
    // value from the shadow color.
    resources.Add("ShadowColor", Color.FromUInt32(4278190080U));
    resources.AddDeferred("ShadowBrush", XamlClosure_17.Build_59);
    resources.Add("ScrimColor", Color.FromUInt32(2147483648U));
    resources.AddDeferred("ScrimBrush", XamlClosure_17.Build_60);
    resources.Add("InverseSurfaceColor", Color.FromUInt32(4293648358U));
    resources.AddDeferred("InverseSurfaceBrush", XamlClosure_17.Build_61);
    resources.Add("InverseOnSurfaceColor", Color.FromUInt32(4281675316U));
    resources.AddDeferred("InverseOnSurfaceBrush", XamlClosure_17.Build_62);
    resources.Add("InversePrimaryColor", Color.FromUInt32(4286402173U));
    resources.AddDeferred("InversePrimaryBrush", XamlClosure_17.Build_63);
    // AccentColor, AccentContainerColor and OnAccentContainerColor are set to the same number.
    // Text using the OnAccentContainer pair over the AccentContainer pair therefore gets the same
    // color as its background unless these values are changed.
    resources.Add("AccentColor", Color.FromUInt32(4294918273U));
    resources.AddDeferred("AccentBrush", XamlClosure_17.Build_64);
    resources.Add("OnAccentColor", Color.FromUInt32(uint.MaxValue));
    resources.AddDeferred("OnAccentBrush", XamlClosure_17.Build_65);
    resources.Add("AccentContainerColor", Color.FromUInt32(4294918273U));
    resources.AddDeferred("AccentContainerBrush", XamlClosure_17.Build_66);
    resources.Add("OnAccentContainerColor", Color.FromUInt32(4294918273U));
    resources.AddDeferred("OnAccentContainerBrush", XamlClosure_17.Build_67);
    // WarningColor and ActivePlayer share a constant. WarningContainerColor has its own value, and
    // there is no OnWarningContainerColor entry.
    resources.Add("WarningColor", Color.FromUInt32(4294951175U));
    resources.AddDeferred("WarningBrush", XamlClosure_17.Build_68);
    resources.Add("OnWarningColor", Color.FromUInt32(uint.MaxValue));
    resources.AddDeferred("OnWarningBrush", XamlClosure_17.Build_69);
    resources.Add("WarningContainerColor", Color.FromUInt32(4294947584U));
    resources.AddDeferred("WarningContainerBrush", XamlClosure_17.Build_70);
    // SuccessColor, SuccessContainerColor and CashGameColor all use one constant. MttColor,
    // further down, reuses the PrimaryContainerColor value.
    resources.Add("SuccessColor", Color.FromUInt32(4283215696U));
    resources.AddDeferred("SuccessBrush", XamlClosure_17.Build_71);
    resources.Add("OnSuccessColor", Color.FromUInt32(uint.MaxValue));
    resources.AddDeferred("OnSuccessBrush", XamlClosure_17.Build_72);
    resources.Add("SuccessContainerColor", Color.FromUInt32(4283215696U));
    resources.AddDeferred("SuccessContainerBrush", XamlClosure_17.Build_73);
    resources.Add("OnSuccessContainerColor", Color.FromUInt32(uint.MaxValue));
    resources.AddDeferred("OnSuccessContainerBrush", XamlClosure_17.Build_74);
    // These gradient, stroke and card brush entries have no matching Color entry. Everything about
    // them comes from their factories, which run on first use.
    resources.AddDeferred("BelrirelLinear", XamlClosure_17.Build_75);
    resources.AddDeferred("PodGradient", XamlClosure_17.Build_76);
    resources.AddDeferred("PodBorderGradient", XamlClosure_17.Build_77);
    resources.AddDeferred("SpadeStroke", XamlClosure_17.Build_78);
    resources.AddDeferred("CardLgBrushSpade", XamlClosure_17.Build_79);
    resources.AddDeferred("SpadeStroke2", XamlClosure_17.Build_80);
    resources.AddDeferred("CardLgBrushSpade2", XamlClosure_17.Build_81);
    resources.AddDeferred("HeartStroke", XamlClosure_17.Build_82);
    resources.AddDeferred("CardLgBrushHeart", XamlClosure_17.Build_83);
    resources.AddDeferred("HeartStroke2", XamlClosure_17.Build_84);
    resources.AddDeferred("CardLgBrushHeart2", XamlClosure_17.Build_85);
    resources.AddDeferred("ClubStroke", XamlClosure_17.Build_86);
    resources.AddDeferred("CardLgBrushClub", XamlClosure_17.Build_87);
    resources.AddDeferred("ClubStroke2", XamlClosure_17.Build_88);
    resources.AddDeferred("CardLgBrushClub2", XamlClosure_17.Build_89);
    resources.AddDeferred("DiamondStroke", XamlClosure_17.Build_90);
    resources.AddDeferred("CardLgBrushDiamond", XamlClosure_17.Build_91);
    resources.AddDeferred("DiamondStroke2", XamlClosure_17.Build_92);
    resources.AddDeferred("CardLgBrushDiamond2", XamlClosure_17.Build_93);
    resources.Add("SpadeColor", Color.FromUInt32(4278190080U));
    resources.AddDeferred("SpadeBrush", XamlClosure_17.Build_94);
    resources.Add("HeartColor", Color.FromUInt32(4287301889U));
    resources.AddDeferred("HeartBrush", XamlClosure_17.Build_95);
    resources.Add("DiamondColor", Color.FromUInt32(4280826564U));
    resources.AddDeferred("DiamondBrush", XamlClosure_17.Build_96);
    resources.Add("ClubColor", Color.FromUInt32(4278954537U));
    resources.AddDeferred("ClubBrush", XamlClosure_17.Build_97);
    resources.Add("ActionColor", Color.FromUInt32(4278190080U));
    resources.AddDeferred("ActionButtonBrush", XamlClosure_17.Build_98);
    // The Color key here is ActivePlayer and its brush key is ActivePlayerBorderBrush. In the same
    // way, ActionColor pairs with ActionButtonBrush, so the brush names do not always follow the
    // Color names.
    resources.Add("ActivePlayer", Color.FromUInt32(4294951175U));
    resources.AddDeferred("ActivePlayerBorderBrush", XamlClosure_17.Build_99);
    resources.Add("CashGameColor", Color.FromUInt32(4283215696U));
    resources.AddDeferred("CashGameBrush", XamlClosure_17.Build_100);
    resources.Add("MttColor", Color.FromUInt32(4284692068U));
    resources.AddDeferred("MttBrush", XamlClosure_17.Build_101);
    resources.Add("SpinColor", Color.FromUInt32(4294912554U));
    resources.AddDeferred("SpinBrush", XamlClosure_17.Build_102);
    resources.Add("SngColor", Color.FromUInt32(4288423856U));
    resources.AddDeferred("SngBrush", XamlClosure_17.Build_103);
    // Thickness takes left, top, right and bottom in that order. Four equal values give 16 units
    // of padding on every side.
    resources.Add("PageHeaderPadding", new Thickness(16.0, 16.0, 16.0, 16.0));
    resources.AddDeferred(typeof (PageHeader), XamlClosure_17.Build_104);
    // Both header spacing entries are all zeros, so they add no margin or padding until they are
    // changed.
    resources.Add("InlineHeaderMargin", new Thickness(0.0, 0.0, 0.0, 0.0));
    resources.Add("StickyHeaderPadding", new Thickness(0.0, 0.0, 0.0, 0.0));
    resources.AddDeferred(typeof (ScrollableContentPage), XamlClosure_17.Build_106);
    // BoxShadows.Parse reads the string in the order X offset, Y offset, blur, spread, color. Here
    // that means a black shadow shifted 5 right and 5 down, blurred over 15 and spread by 5.
    // BusyContainerShadow below parses the same string.
    resources.Add("SheetBoxShadow", BoxShadows.Parse("5 5 15 5 Black"));
    resources.AddDeferred("SheetSkrimBackground", XamlClosure_17.Build_108);
    // Opacity values are stored as plain doubles, where 0.8 and 0.85 lie between 0 for invisible
    // and 1 for opaque. A consumer that looks these keys up expects a double, not a brush.
    resources.Add("SkrimOpacity", 0.8);
    resources.AddDeferred(typeof (Sheet), XamlClosure_17.Build_109);
    resources.AddDeferred("DialogHostSkrimBackground", XamlClosure_17.Build_111);
    resources.Add("DialogHostSkrimOpacity", 0.85);
    resources.AddDeferred(typeof (DialogHost), XamlClosure_17.Build_112);
    // A single-value CornerRadius rounds all four corners by 16.
    resources.Add("DialogCornerRadius", new CornerRadius(16.0));
    resources.AddDeferred(typeof (DialogFrame), XamlClosure_17.Build_114);
    resources.AddDeferred("CalendarDayTemplate", XamlClosure_17.Build_116);
    // Stored as a double, 250.0, for use as a minimum height. It sits between the calendar
    // template and the Calendar type entry.
    resources.Add("OpenCalendarCellsMinHeight", 250.0);
    resources.AddDeferred(typeof (Calendar), XamlClosure_17.Build_118);
    resources.AddDeferred("MiniCalendar", XamlClosure_17.Build_121);
    resources.AddDeferred("BusyContainerOverlay", XamlClosure_17.Build_124);
    resources.AddDeferred("BusyContainerBackground", XamlClosure_17.Build_125);
    resources.Add("BusyContainerShadow", BoxShadows.Parse("5 5 15 5 Black"));
    // The busy container gets 40 units of padding on every side, in contrast to the 24 used for
    // dialog content below.
    resources.Add("BusyContainerPadding", new Thickness(40.0, 40.0, 40.0, 40.0));
    resources.AddDeferred(typeof (BusyContainer), XamlClosure_17.Build_126);
    resources.AddDeferred(typeof (BusyIndicator), XamlClosure_17.Build_129);
    resources.AddDeferred("BelrirelBusyBrush", XamlClosure_17.Build_131);
    resources.AddDeferred("BusyIndicatorSpinner", XamlClosure_17.Build_132);
    resources.AddDeferred("SpinnerSvg", XamlClosure_17.Build_134);
    resources.AddDeferred(typeof (Spinner), XamlClosure_17.Build_135);
    resources.AddDeferred(typeof (SegmentedButton), XamlClosure_17.Build_137);
    resources.AddDeferred("SegmentedButtonItemTheme", XamlClosure_17.Build_139);
    resources.AddDeferred("DefaultTouchItemTemplate", XamlClosure_17.Build_140);
    resources.AddDeferred("DefaultMouseItemTemplate", XamlClosure_17.Build_142);
    resources.AddDeferred(typeof (AdaptivePicker), XamlClosure_17.Build_144);
    resources.AddDeferred(typeof (Carousel), XamlClosure_17.Build_147);
    resources.AddDeferred("CarouselIndicatorDotListBoxItem", XamlClosure_17.Build_150);
    resources.Add("DialogContentPadding", new Thickness(24.0, 24.0, 24.0, 24.0));
    resources.AddDeferred(typeof (DialogContent), XamlClosure_17.Build_152);
    resources.AddDeferred("CaptionButtonBackground", XamlClosure_17.Build_154);
    resources.AddDeferred("CaptionButtonBorderBrush", XamlClosure_17.Build_155);
    // Assigning Resources replaces any dictionary the theme held before, rather than adding to it.
    theme.Resources = resources;
    // The styles are appended after Resources is set, one per builder and in numbering order. Each
    // builder gets the same service provider. Their position in the collection matches the order
    // of these calls.
    theme.Add(BuildStyle1(serviceProvider));
    theme.Add(BuildStyle2(serviceProvider));
    theme.Add(BuildStyle3(serviceProvider));
    theme.Add(BuildStyle4(serviceProvider));
    theme.Add(BuildStyle5(serviceProvider));
    theme.Add(BuildStyle6(serviceProvider));
    theme.Add(BuildStyle7(serviceProvider));
    theme.Add(BuildStyle8(serviceProvider));
    // Add appends, so calling Populate twice on one theme would leave eighteen styles in the
    // collection.
    theme.Add(BuildStyle9(serviceProvider));
  }
}
