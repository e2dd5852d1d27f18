/*
 * Fills a Styles instance with a resource dictionary and ten styles when Initialize is called on
 * it. Initialize builds one XAML context for that instance, then adds entries to a new
 * ResourceDictionary. Plain values such as colors, thicknesses, corner radii, box shadows and
 * doubles are stored at once. The other entries are stored as factories, which Deferred makes from
 * static builder methods. Every factory captures that same context, so the context must stay
 * usable after Initialize returns. Font entries sit in a second dictionary merged into the first,
 * and once the dictionary is attached as Resources the styles are built and appended in order.
 */
namespace Belrirel.AvaloniaControls;

using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;

public partial class IxbeToTheme : Styles
{
    /// <summary>
    /// Turns a pointer to a static builder into the Func form that ResourceDictionary.AddDeferred
    /// accepts. The pointer is handed to XamlIlRuntimeHelpers.DeferredTransformationFactoryV3 as a
    /// native-sized integer together with provider. Every call in this file passes the shared
    /// context as provider. The method is unsafe because it takes a function pointer. Only static
    /// methods can be addressed this way, so every builder given to it must be static.
    /// </summary>
    private static unsafe System.Func<System.IServiceProvider, object> Deferred(delegate*<System.IServiceProvider, object> builder, System.IServiceProvider provider)
        => XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)builder, provider);

    /// <summary>
    /// Static, and works on rootInstance rather than on this. It always creates a new dictionary
    /// and assigns it to Resources. Style entries are appended, not replaced, so a second call on
    /// the same instance would add the ten styles again.
    /// </summary>
    static unsafe void Initialize(System.IServiceProvider provider, Belrirel.AvaloniaControls.IxbeToTheme rootInstance)
    {
        // The context holds the outer provider, the namespace info object and the resource URI of
        // the matching markup. Both RootObject and IntermediateRoot are set to rootInstance, so
        // the instance being filled is the root that the context reports to every builder.
        var context = new CompiledAvaloniaXaml.XamlIlContext.Context<Belrirel.AvaloniaControls.IxbeToTheme>(provider, new object[] { CompiledAvaloniaXaml.Xaml.NamespaceInfo.Singleton }, "avares://Belrirel.AvaloniaControls/IxbeToTheme.axaml")
        {RootObject = rootInstance, IntermediateRoot = rootInstance};
        Belrirel.AvaloniaControls.IxbeToTheme target = rootInstance;
        // Pushed first and popped last, so the parent stack returns to the state it had before
        // Initialize. Each PushParent below must meet a PopParent in reverse order.
        context.PushParent(target);
        Avalonia.Controls.ResourceDictionary resources = new Avalonia.Controls.ResourceDictionary();
        // Resources stays above target on the parent stack while all entries are added. It is
        // popped before the styles are built.
        context.PushParent(resources);
        // Count is 0 on a new dictionary, so this reserves room for 180 entries. Adding more
        // entries still works; the reserve only spares the dictionary from regrowing.
        resources.EnsureCapacity(resources.Count + 180);
        // Entries keyed by a Type rather than a string. Avalonia looks up a control's default
        // theme under the control's type, so these keys must name the control types themselves.
        // Like every AddDeferred entry, the builder runs only when the key is first looked up, not
        // while Initialize runs.
        resources.AddDeferred(typeof(ClearToggleButton), Deferred(&XamlBuilders.Build_1, context));
        resources.AddDeferred(typeof(RouteContainer), Deferred(&XamlBuilders.Build_3, context));
        resources.AddDeferred(typeof(PullNavigator), Deferred(&XamlBuilders.Build_5, context));
        resources.AddDeferred(typeof(CalendarDayButton), Deferred(&XamlBuilders.Build_7, context));
        resources.AddDeferred(typeof(TeltetecLifetimeStatsHeader), Deferred(&XamlBuilders.Build_9, context));
        resources.AddDeferred(typeof(TeltetecCalendarDayButton), Deferred(&XamlBuilders.Build_11, context));
        resources.AddDeferred(typeof(TeltetecMonthSelector), Deferred(&XamlBuilders.Build_13, context));
        resources.AddDeferred(typeof(ActionButton), Deferred(&XamlBuilders.Build_15, context));
        resources.AddDeferred(typeof(DrillActionButton), Deferred(&XamlBuilders.Build_17, context));
        resources.AddDeferred(typeof(LastDecisionReadout), Deferred(&XamlBuilders.Build_19, context));
        resources.AddDeferred(typeof(RadioActionButton), Deferred(&XamlBuilders.Build_21, context));
        resources.AddDeferred(typeof(LoadingAnimation), Deferred(&XamlBuilders.Build_22, context));
        resources.AddDeferred(typeof(HelperText), Deferred(&XamlBuilders.Build_24, context));
        resources.AddDeferred(typeof(ItemPicker), Deferred(&XamlBuilders.Build_26, context));
        resources.AddDeferred(typeof(Toast), Deferred(&XamlBuilders.Build_28, context));
        resources.AddDeferred(typeof(ProgressTracker), Deferred(&XamlBuilders.Build_30, context));
        resources.AddDeferred(typeof(AccessBadge), Deferred(&XamlBuilders.Build_32, context));

        // Only a reference to the list is taken here. Lookups in resources check its own keys
        // before any merged dictionary, so a string key added to resources under a font name would
        // hide the font entry.
        IList<Avalonia.Controls.IResourceProvider> mergedDictionaries = resources.MergedDictionaries;
        Avalonia.Controls.ResourceDictionary fonts = new Avalonia.Controls.ResourceDictionary();
        // Count is 0 here too, giving a capacity of 2 for the two font entries that follow.
        fonts.EnsureCapacity(fonts.Count + 2);
        // The font keys live only in the merged dictionary, yet a lookup through resources still
        // finds them.
        fonts.AddDeferred("ContentControlThemeFontFamily", Deferred(&XamlBuilders.Build_34, context));
        fonts.AddDeferred("SpaceMono", Deferred(&XamlBuilders.Build_35, context));
        // Merged after both of its entries are in place.
        mergedDictionaries.Add(fonts);
        // From here each Color is stored as a ready value, and the next line adds a deferred Brush
        // under the matching name. FromUInt32 reads its argument as packed alpha, red, green and
        // blue bytes. The dictionary's Add does not overwrite, so adding a key that is already
        // present fails.
        resources.Add("ForegroundColor", Avalonia.Media.Color.FromUInt32(4294967295u));
        // Brush factories run on first lookup. An error inside a brush builder therefore shows up
        // at that lookup, not during Initialize.
        resources.AddDeferred("ForegroundBrush", Deferred(&XamlBuilders.Build_36, context));
        resources.Add("PrimaryColor", Avalonia.Media.Color.FromUInt32(4290479868u));
        resources.AddDeferred("PrimaryBrush", Deferred(&XamlBuilders.Build_37, context));
        resources.Add("OnPrimaryColor", Avalonia.Media.Color.FromUInt32(4283048012u));
        resources.AddDeferred("OnPrimaryBrush", Deferred(&XamlBuilders.Build_38, context));
        resources.Add("PrimaryContainerColor", Avalonia.Media.Color.FromUInt32(4284692068u));
        resources.AddDeferred("PrimaryContainerBrush", Deferred(&XamlBuilders.Build_39, context));
        resources.Add("OnPrimaryContainerColor", Avalonia.Media.Color.FromUInt32(4294956794u));
        resources.AddDeferred("OnPrimaryContainerBrush", Deferred(&XamlBuilders.Build_40, context));
        resources.Add("SecondaryColor", Avalonia.Media.Color.FromUInt32(4292394964u));
        resources.AddDeferred("SecondaryBrush", Deferred(&XamlBuilders.Build_41, context));
        resources.Add("OnSecondaryColor", Avalonia.Media.Color.FromUInt32(4282133307u));
        resources.AddDeferred("OnSecondaryBrush", Deferred(&XamlBuilders.Build_42, context));
        resources.Add("SecondaryContainerColor", Avalonia.Media.Color.FromUInt32(4283646290u));
        resources.AddDeferred("SecondaryContainerBrush", Deferred(&XamlBuilders.Build_43, context));
        resources.Add("OnSecondaryContainerColor", Avalonia.Media.Color.FromUInt32(4294302704u));
        resources.AddDeferred("OnSecondaryContainerBrush", Deferred(&XamlBuilders.Build_44, context));
        resources.Add("TertiaryColor", Avalonia.Media.Color.FromUInt32(4280035917u));
        resources.AddDeferred("TertiaryBrush", Deferred(&XamlBuilders.Build_45, context));
        resources.Add("OnTertiaryColor", Avalonia.Media.Color.FromUInt32(4294967295u));
        resources.AddDeferred("OnTertiaryBrush", Deferred(&XamlBuilders.Build_46, context));
        resources.Add("TertiaryContainerColor", Avalonia.Media.Color.FromUInt32(4280497504u));
        resources.AddDeferred("TertiaryContainerBrush", Deferred(&XamlBuilders.Build_47, context));
        resources.Add("OnTertiaryContainerColor", Avalonia.Media.Color.FromUInt32(4290627291u));
        resources.AddDeferred("OnTertiaryContainerBrush", Deferred(&XamlBuilders.Build_48, context));
        resources.Add("ErrorColor", Avalonia.Media.Color.FromUInt32(4294948011u));
        resources.AddDeferred("ErrorBrush", Deferred(&XamlBuilders.Build_49, context));
        resources.Add("OnErrorColor", Avalonia.Media.Color.FromUInt32(4294921549u));
        resources.AddDeferred("OnErrorBrush", Deferred(&XamlBuilders.Build_50, context));
        resources.Add("ErrorContainerColor", Avalonia.Media.Color.FromUInt32(4287823882u));
        resources.AddDeferred("ErrorContainerBrush", Deferred(&XamlBuilders.Build_51, context));
        resources.Add("OnErrorContainerColor", Avalonia.Media.Color.FromUInt32(4294957782u));
        resources.AddDeferred("OnErrorContainerBrush", Deferred(&XamlBuilders.Build_52, context));
        resources.Add("SurfaceDimColor", Avalonia.Media.Color.FromUInt32(4279374354u));
        resources.AddDeferred("SurfaceDimBrush", Deferred(&XamlBuilders.Build_53, context));
        // SurfaceColor gets the same number as SurfaceDimColor. They are separate entries, so
        // changing one leaves the other as it is.
        resources.Add("SurfaceColor", Avalonia.Media.Color.FromUInt32(4279374354u));
        resources.AddDeferred("SurfaceBrush", Deferred(&XamlBuilders.Build_54, context));
        resources.Add("SurfaceBrightColor", Avalonia.Media.Color.FromUInt32(4282267452u));
        resources.AddDeferred("SurfaceBrightBrush", Deferred(&XamlBuilders.Build_55, context));
        resources.Add("SurfaceContainerLowestColor", Avalonia.Media.Color.FromUInt32(4279373073u));
        resources.AddDeferred("SurfaceContainerLowestBrush", Deferred(&XamlBuilders.Build_56, context));
        resources.Add("SurfaceContainerLowColor", Avalonia.Media.Color.FromUInt32(4280228383u));
        resources.AddDeferred("SurfaceContainerLowBrush", Deferred(&XamlBuilders.Build_57, context));
        resources.Add("SurfaceContainerColor", Avalonia.Media.Color.FromUInt32(4280557091u));
        resources.AddDeferred("SurfaceContainerBrush", Deferred(&XamlBuilders.Build_58, context));
        resources.Add("SurfaceContainerHighColor", Avalonia.Media.Color.FromUInt32(4281215021u));
        resources.AddDeferred("SurfaceContainerHighBrush", Deferred(&XamlBuilders.Build_59, context));
        resources.Add("SurfaceContainerHighestColor", Avalonia.Media.Color.FromUInt32(4281938744u));
        resources.AddDeferred("SurfaceContainerHighestBrush", Deferred(&XamlBuilders.Build_60, context));
        resources.Add("OnSurfaceColor", Avalonia.Media.Color.FromUInt32(4293648358u));
        resources.AddDeferred("OnSurfaceBrush", Deferred(&XamlBuilders.Build_61, context));
        resources.Add("OnSurfaceVariantColor", Avalonia.Media.Color.FromUInt32(4291871692u));
        resources.AddDeferred("OnSurfaceVariantBrush", Deferred(&XamlBuilders.Build_62, context));
        resources.Add("OutlineColor", Avalonia.Media.Color.FromUInt32(4288253334u));
        resources.AddDeferred("OutlineBrush", Deferred(&XamlBuilders.Build_63, context));
        resources.Add("OutlineVariantColor", Avalonia.Media.Color.FromUInt32(4283253836u));
        resources.AddDeferred("OutlineVariantBrush", Deferred(&XamlBuilders.Build_64, context));
        resources.Add("ShadowColor", Avalonia.Media.Color.FromUInt32(4278190080u));
        resources.AddDeferred("ShadowBrush", Deferred(&XamlBuilders.Build_65, context));
        resources.Add("ScrimColor", Avalonia.Media.Color.FromUInt32(2147483648u));
        resources.AddDeferred("ScrimBrush", Deferred(&XamlBuilders.Build_66, context));
        resources.Add("InverseSurfaceColor", Avalonia.Media.Color.FromUInt32(4293648358u));
        resources.AddDeferred("InverseSurfaceBrush", Deferred(&XamlBuilders.Build_67, context));
        resources.Add("InverseOnSurfaceColor", Avalonia.Media.Color.FromUInt32(4281675316u));
        resources.AddDeferred("InverseOnSurfaceBrush", Deferred(&XamlBuilders.Build_68, context));
        resources.Add("InversePrimaryColor", Avalonia.Media.Color.FromUInt32(4286402173u));
        resources.AddDeferred("InversePrimaryBrush", Deferred(&XamlBuilders.Build_69, context));
        resources.Add("AccentColor", Avalonia.Media.Color.FromUInt32(4294918273u));
        resources.AddDeferred("AccentBrush", Deferred(&XamlBuilders.Build_70, context));
        resources.Add("OnAccentColor", Avalonia.Media.Color.FromUInt32(4294967295u));
        resources.AddDeferred("OnAccentBrush", Deferred(&XamlBuilders.Build_71, context));
        // AccentContainerColor and OnAccentContainerColor repeat AccentColor's number as
        // independent values. Editing AccentColor does not carry over to them.
        resources.Add("AccentContainerColor", Avalonia.Media.Color.FromUInt32(4294918273u));
        resources.AddDeferred("AccentContainerBrush", Deferred(&XamlBuilders.Build_72, context));
        resources.Add("OnAccentContainerColor", Avalonia.Media.Color.FromUInt32(4294918273u));
        resources.AddDeferred("OnAccentContainerBrush", Deferred(&XamlBuilders.Build_73, context));
        resources.Add("WarningColor", Avalonia.Media.Color.FromUInt32(4294951175u));
        resources.AddDeferred("WarningBrush", Deferred(&XamlBuilders.Build_74, context));
        resources.Add("OnWarningColor", Avalonia.Media.Color.FromUInt32(4294967295u));
        resources.AddDeferred("OnWarningBrush", Deferred(&XamlBuilders.Build_75, context));
        resources.Add("WarningContainerColor", Avalonia.Media.Color.FromUInt32(4294947584u));
        resources.AddDeferred("WarningContainerBrush", Deferred(&XamlBuilders.Build_76, context));
        resources.Add("SuccessColor", Avalonia.Media.Color.FromUInt32(4283215696u));
        resources.AddDeferred("SuccessBrush", Deferred(&XamlBuilders.Build_77, context));
        resources.Add("OnSuccessColor", Avalonia.Media.Color.FromUInt32(4294967295u));
        resources.AddDeferred("OnSuccessBrush", Deferred(&XamlBuilders.Build_78, context));
        // SuccessContainerColor repeats SuccessColor's number, and OnSuccessContainerColor repeats
        // OnSuccessColor's. Each pair is again stored as separate values.
        resources.Add("SuccessContainerColor", Avalonia.Media.Color.FromUInt32(4283215696u));
        resources.AddDeferred("SuccessContainerBrush", Deferred(&XamlBuilders.Build_79, context));
        resources.Add("OnSuccessContainerColor", Avalonia.Media.Color.FromUInt32(4294967295u));
        resources.AddDeferred("OnSuccessContainerBrush", Deferred(&XamlBuilders.Build_80, context));
        // From here to the last card stroke, entries are deferred only, with no Color value stored
        // beside them.
        resources.AddDeferred("BelrirelLinear", Deferred(&XamlBuilders.Build_81, context));
        resources.AddDeferred("PodGradient", Deferred(&XamlBuilders.Build_82, context));
        resources.AddDeferred("PodBorderGradient", Deferred(&XamlBuilders.Build_83, context));
        resources.AddDeferred("SpadeStroke", Deferred(&XamlBuilders.Build_84, context));
        resources.AddDeferred("CardLgBrushSpade", Deferred(&XamlBuilders.Build_85, context));
        resources.AddDeferred("SpadeStroke2", Deferred(&XamlBuilders.Build_86, context));
        resources.AddDeferred("CardLgBrushSpade2", Deferred(&XamlBuilders.Build_87, context));
        resources.AddDeferred("HeartStroke", Deferred(&XamlBuilders.Build_88, context));
        resources.AddDeferred("CardLgBrushHeart", Deferred(&XamlBuilders.Build_89, context));
        resources.AddDeferred("HeartStroke2", Deferred(&XamlBuilders.Build_90, context));
        resources.AddDeferred("CardLgBrushHeart2", Deferred(&XamlBuilders.Build_91, context));
        resources.AddDeferred("ClubStroke", Deferred(&XamlBuilders.Build_92, context));
        resources.AddDeferred("CardLgBrushClub", Deferred(&XamlBuilders.Build_93, context));
        resources.AddDeferred("ClubStroke2", Deferred(&XamlBuilders.Build_94, context));
        resources.AddDeferred("CardLgBrushClub2", Deferred(&XamlBuilders.Build_95, context));
        resources.AddDeferred("DiamondStroke", Deferred(&XamlBuilders.Build_96, context));
        resources.AddDeferred("CardLgBrushDiamond", Deferred(&XamlBuilders.Build_97, context));
        resources.AddDeferred("DiamondStroke2", Deferred(&XamlBuilders.Build_98, context));
        resources.AddDeferred("CardLgBrushDiamond2", Deferred(&XamlBuilders.Build_99, context));
        // These two break the naming of the pairs above. ActionColor pairs with ActionButtonBrush
        // and ActivePlayer with ActivePlayerBorderBrush, so a key built as ActionBrush or
        // ActivePlayerBrush would find nothing.
        resources.Add("ActionColor", Avalonia.Media.Color.FromUInt32(4278190080u));
        resources.AddDeferred("ActionButtonBrush", Deferred(&XamlBuilders.Build_100, context));
        resources.Add("ActivePlayer", Avalonia.Media.Color.FromUInt32(4294951175u));
        resources.AddDeferred("ActivePlayerBorderBrush", Deferred(&XamlBuilders.Build_101, context));

        // Thickness takes left, top, right, bottom. All four are 16 here, giving an even inset.
        resources.Add("PageHeaderPadding", new Avalonia.Thickness(16d, 16d, 16d, 16d));
        resources.AddDeferred(typeof(PageHeader), Deferred(&XamlBuilders.Build_102, context));
        // Both header spacings are zero Thickness values, but they are still stored as named keys.
        resources.Add("InlineHeaderMargin", new Avalonia.Thickness(0d, 0d, 0d, 0d));
        resources.Add("StickyHeaderPadding", new Avalonia.Thickness(0d, 0d, 0d, 0d));
        resources.AddDeferred(typeof(ScrollableContentPage), Deferred(&XamlBuilders.Build_104, context));
        // BoxShadows.Parse reads offset x, offset y, blur, spread and color in that order. Here
        // the shadow sits 5 right and 5 down, blurs over 15 and spreads 5 in black. The text is
        // parsed during Initialize, so text it cannot parse makes Initialize itself fail.
        resources.Add("SheetBoxShadow", Avalonia.Media.BoxShadows.Parse("5 5 15 5 Black"));
        resources.AddDeferred("SheetSkrimBackground", Deferred(&XamlBuilders.Build_106, context));
        // Opacity values are doubles: 0.8 for the sheet scrim, and 0.85 and 0.6 for the dialog
        // host below.
        resources.Add("SkrimOpacity", 0.8);
        resources.AddDeferred(typeof(Sheet), Deferred(&XamlBuilders.Build_107, context));
        resources.AddDeferred("DialogHostSkrimBackground", Deferred(&XamlBuilders.Build_109, context));
        resources.Add("DialogHostSkrimOpacity", 0.85);

        resources.Add("DialogHostOverlaySkrimOpacity", 0.6);
        resources.AddDeferred(typeof(DialogHost), Deferred(&XamlBuilders.Build_110, context));
        // CornerRadius takes top-left, top-right, bottom-right, bottom-left. All four are 16, so
        // every corner is rounded alike.
        resources.Add("DialogCornerRadius", new Avalonia.CornerRadius(16d, 16d, 16d, 16d));
        resources.AddDeferred(typeof(DialogFrame), Deferred(&XamlBuilders.Build_112, context));
        resources.AddDeferred("CalendarDayTemplate", Deferred(&XamlBuilders.Build_114, context));
        // The d suffix makes the stored value a boxed double, not an int, as with
        // DialogDrawerWidth and CaptionButtonWidth below.
        resources.Add("OpenCalendarCellsMinHeight", 250d);
        resources.AddDeferred(typeof(Calendar), Deferred(&XamlBuilders.Build_116, context));
        resources.AddDeferred("MiniCalendar", Deferred(&XamlBuilders.Build_119, context));
        resources.AddDeferred("TeltetecCalendarDayTemplate", Deferred(&XamlBuilders.Build_122, context));
        resources.AddDeferred(typeof(TeltetecCalendar), Deferred(&XamlBuilders.Build_124, context));
        resources.AddDeferred("BusyContainerOverlay", Deferred(&XamlBuilders.Build_127, context));
        resources.AddDeferred("BusyContainerBackground", Deferred(&XamlBuilders.Build_128, context));

        // Parsed again from the same text as SheetBoxShadow, so the two keys hold separate values
        // that compare equal.
        resources.Add("BusyContainerShadow", Avalonia.Media.BoxShadows.Parse("5 5 15 5 Black"));
        // An even inset of 40 on all four sides.
        resources.Add("BusyContainerPadding", new Avalonia.Thickness(40d, 40d, 40d, 40d));
        resources.AddDeferred(typeof(BusyContainer), Deferred(&XamlBuilders.Build_129, context));
        resources.AddDeferred(typeof(BusyIndicator), Deferred(&XamlBuilders.Build_132, context));
        resources.AddDeferred("BelrirelBusyBrush", Deferred(&XamlBuilders.Build_134, context));
        resources.AddDeferred("BusyIndicatorSpinner", Deferred(&XamlBuilders.Build_135, context));

        resources.AddDeferred("SpinnerSvg", Deferred(&XamlBuilders.Build_137, context));
        resources.AddDeferred(typeof(Spinner), Deferred(&XamlBuilders.Build_138, context));

        resources.AddDeferred("BrushSizeListSelection", Deferred(&XamlBuilders.Build_140, context));
        resources.AddDeferred("BrushSizeMarkActive", Deferred(&XamlBuilders.Build_141, context));
        resources.AddDeferred("SizeMarkOptionTheme", Deferred(&XamlBuilders.Build_142, context));
        resources.AddDeferred(typeof(SizeListField), Deferred(&XamlBuilders.Build_143, context));

        resources.AddDeferred("DefaultTouchItemTemplate", Deferred(&XamlBuilders.Build_146, context));
        resources.AddDeferred("DefaultMouseItemTemplate", Deferred(&XamlBuilders.Build_148, context));
        resources.AddDeferred(typeof(AdaptivePicker), Deferred(&XamlBuilders.Build_150, context));
        resources.AddDeferred(typeof(Carousel), Deferred(&XamlBuilders.Build_153, context));

        resources.AddDeferred("CarouselIndicatorDotListBoxItem", Deferred(&XamlBuilders.Build_156, context));
        resources.Add("DialogContentPadding", new Avalonia.Thickness(24d, 24d, 24d, 24d));

        resources.Add("DialogDrawerWidth", 400d);
        // With top-left, top-right, bottom-right, bottom-left order, 16, 16, 0, 0 rounds the two
        // top corners and leaves the bottom corners square.
        resources.Add("DialogPanelCornerRadius", new Avalonia.CornerRadius(16d, 16d, 0d, 0d));
        resources.AddDeferred(typeof(DialogContent), Deferred(&XamlBuilders.Build_158, context));

        resources.Add("CaptionButtonWidth", 45d);
        resources.AddDeferred("FluentDrawnCaptionButton", Deferred(&XamlBuilders.Build_160, context));
        // Keyed by a type from Avalonia itself, written fully qualified, rather than by a type
        // from this library.
        resources.AddDeferred(typeof(Avalonia.Controls.Chrome.WindowDrawnDecorations), Deferred(&XamlBuilders.Build_162, context));

        resources.AddDeferred("TallWindowDrawnDecorations", Deferred(&XamlBuilders.Build_164, context));
        resources.AddDeferred("CaptionButtonBackground", Deferred(&XamlBuilders.Build_165, context));
        resources.AddDeferred("CaptionButtonBorderBrush", Deferred(&XamlBuilders.Build_166, context));
        // Pops resources, the last parent pushed, so target is the top parent again while the
        // styles below are built.
        context.PopParent();
        // Attached only once it is full. Assigning Resources replaces any dictionary the instance
        // held before.
        target.Resources = resources;
        // Each style builder gets a new root service provider made from the shared context. Each
        // result is cast to IStyle before Add, so a builder returning any other type fails the
        // cast when this line runs. The styles are appended in number order after Resources is
        // set.
        target.Add((IStyle)CompiledAvaloniaXaml.Xaml.BuildStyle1(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
        target.Add((IStyle)CompiledAvaloniaXaml.Xaml.BuildStyle2(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
        target.Add((IStyle)CompiledAvaloniaXaml.Xaml.BuildStyle3(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
        target.Add((IStyle)CompiledAvaloniaXaml.Xaml.BuildStyle4(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
        target.Add((IStyle)CompiledAvaloniaXaml.Xaml.BuildStyle5(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
        target.Add((IStyle)CompiledAvaloniaXaml.Xaml.BuildStyle6(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
        target.Add((IStyle)CompiledAvaloniaXaml.Xaml.BuildStyle7(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
        target.Add((IStyle)CompiledAvaloniaXaml.Xaml.BuildStyle8(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
        target.Add((IStyle)CompiledAvaloniaXaml.Xaml.BuildStyle9(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));
        target.Add((IStyle)CompiledAvaloniaXaml.Xaml.BuildStyle10(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(context)));

        // Pops target, matching the first push.
        context.PopParent();
        // Runs last, after every resource and style is in place. Once a name scope is completed,
        // it accepts no further name registrations.
        context.AvaloniaNameScope.Complete();
    }
}
