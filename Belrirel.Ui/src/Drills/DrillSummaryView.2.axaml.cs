/*
 * Builds the drill summary view's whole control tree in code, with no markup loaded. The tree has
 * a header, a scrolling body and a footer. The body holds a verdict ring, stat cards, an
 * action-rating list, and either a blunder card or a no-blunder card. The header, body and footer
 * panels are stored in SummaryHeader, SummaryBody and SummaryFooter, and the card frame shows them
 * only through ContentControls bound to those properties. Text and commands use compiled bindings
 * to DrillSummaryViewModel. Accent and alert colors come from the view's own brush properties.
 * Responsive extensions swap sizes, classes and wording between the small layout and the default
 * one.
 */
using System;
using System.Linq.Expressions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillSummaryView : UserControl
{
    /// <summary>
    /// All building happens between BeginInit and EndInit. The name scope is attached and completed
    /// only after EndInit.
    /// </summary>
    private static void InitializeComponent(IServiceProvider serviceProvider, DrillSummaryView rootInstance)
    {
        rootInstance.BeginInit();
        rootInstance.Name = "root";
        var nameScope = new NameScope();
        nameScope.Register("root", rootInstance);

        rootInstance.Styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("SessionStat"),
            new Setter(Visual.OpacityProperty, 0.7)));
        rootInstance.Styles.Add(CreateStyle(x => x.OfType<Border>().Class("alert-card"),
            new Setter(Decorator.PaddingProperty, new Thickness(16)),
            new Setter(Border.CornerRadiusProperty, new CornerRadius(16)),
            new Setter(Border.BorderThicknessProperty, new Thickness(2)),
            new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch)));
        rootInstance.Styles.Add(CreateStyle(x => x.OfType<Border>().Class("blunder-chip"),
            new Setter(Decorator.PaddingProperty, new Thickness(8, 4, 8, 4)),
            new Setter(Border.CornerRadiusProperty, new CornerRadius(8)),
            new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left)));
        rootInstance.Styles.Add(CreateStyle(x => x.OfType<Border>().Class("blunder-chip").Child().OfType<TextBlock>(),
            new Setter(TextBlock.ForegroundProperty, FindStaticResource("BrushGreyscale900")),
            new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
            new Setter(TextBlock.FontSizeProperty, 14d)));

        // Header
        var header = new DockPanel();
        rootInstance.SummaryHeader = header;

        var closeButton = new CloseButton { VerticalAlignment = VerticalAlignment.Top };
        closeButton.Classes.Add("xs");
        closeButton.Bind(Button.CommandProperty, ViewModelBinding(vm => vm.ExitCommand));
        DockPanel.SetDock(closeButton, Dock.Right);
        closeButton.ZIndex = 1;
        header.Children.Add(closeButton);

        var titleStack = new StackPanel();
        BindSizeClass(titleStack, "small", true, serviceProvider);
        var titleStackStyle = CreateStyle(x => x.OfType<StackPanel>(),
            new Setter(StackPanel.OrientationProperty, Orientation.Horizontal),
            new Setter(StackPanel.SpacingProperty, 12d));
        titleStackStyle.Add(CreateStyle(x => x.Nesting().Class("small"),
            new Setter(StackPanel.OrientationProperty, Orientation.Vertical),
            new Setter(StackPanel.SpacingProperty, 2d)));
        titleStack.Styles.Add(titleStackStyle);
        header.Children.Add(titleStack);

        var title = new TextBlock();
        BindSizeClass(title, "h4", false, serviceProvider);
        BindSizeClass(title, "h5", true, serviceProvider);
        title.Foreground = FindBrush("BrushGreyscale050");
        title.Inlines!.Add("Drill Summary");
        titleStack.Children.Add(title);

        var subtitle = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        BindSizeClass(subtitle, "label-s", false, serviceProvider);
        BindSizeClass(subtitle, "label-xs", true, serviceProvider);
        subtitle.Foreground = FindBrush("BrushGreyscale300");
        subtitle.Inlines!.Add(BoundRun(ViewModelBinding(vm => vm.DrillName)));
        subtitle.Inlines.Add(" ");
        subtitle.Inlines.Add(new Run("·"));
        subtitle.Inlines.Add(" ");
        subtitle.Inlines.Add(BoundRun(ConvertedBinding(vm => vm.HandsTrained, BelrirelConverters.Pluralize, "hand")));
        titleStack.Children.Add(subtitle);

        // Body
        var body = new ScrollViewer();
        rootInstance.SummaryBody = body;
        body.Bind(TemplatedControl.PaddingProperty, new ResponsiveThicknessExtension
        {
            Default = new Thickness(24, 16, 24, 16),
            Small = new Thickness(16, 12, 16, 12)
        }.ProvideValue(serviceProvider));

        var bodyStack = new StackPanel { Spacing = 14 };
        body.Content = bodyStack;

        // Verdict
        var verdictPanel = new DockPanel();
        bodyStack.Children.Add(verdictPanel);

        var accuracyRing = new ProgressRing { Margin = new Thickness(0, 0, 26, 0) };
        BindSizeClass(accuracyRing, "l", false, serviceProvider);
        BindSizeClass(accuracyRing, "m", true, serviceProvider);
        DockPanel.SetDock(accuracyRing, Dock.Left);
        accuracyRing.Bind(ProgressRing.ProgressProperty, ViewModelBinding(vm => vm.AccuracyProgress));
        accuracyRing.Bind(ProgressRing.StrokeProperty, rootInstance.GetObservable(VerdictAccentBrushProperty));
        accuracyRing.Bind(ProgressRing.TextProperty, FormattedBinding(vm => vm.AccuracyPercentage, "{0:F0}"));
        verdictPanel.Children.Add(accuracyRing);

        var verdictText = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Spacing = 6 };
        verdictPanel.Children.Add(verdictText);

        var verdictTitle = new TextBlock();
        BindSizeClass(verdictTitle, "h3", false, serviceProvider);
        BindSizeClass(verdictTitle, "h4", true, serviceProvider);
        verdictTitle.Bind(TextBlock.ForegroundProperty, rootInstance.GetObservable(VerdictAccentBrushProperty));
        verdictTitle.Bind(TextBlock.TextProperty, ViewModelBinding(vm => vm.VerdictTitle));
        verdictTitle.TextWrapping = TextWrapping.Wrap;
        verdictText.Children.Add(verdictTitle);

        var whyLine = new TextBlock();
        BindSizeClass(whyLine, "body-small", false, serviceProvider);
        BindSizeClass(whyLine, "label-s", true, serviceProvider);
        whyLine.Foreground = FindBrush("BrushGreyscale200");
        whyLine.Bind(TextBlock.TextProperty, ViewModelBinding(vm => vm.SummaryWhyLine));
        whyLine.TextWrapping = TextWrapping.Wrap;
        verdictText.Children.Add(whyLine);

        // Stats
        var statsGrid = new UniformGrid { ColumnSpacing = 8, RowSpacing = 8 };
        var columnsBinding = new MultiBinding { Converter = DrillSummaryConverters.StatColumns };
        columnsBinding.Bindings.Add(ViewModelBinding(vm => vm.HasPoints));
        columnsBinding.Bindings.Add(SelfSizeBinding());
        statsGrid.Bind(UniformGrid.ColumnsProperty, columnsBinding);
        bodyStack.Children.Add(statsGrid);

        var goodPlaysStack = new StackPanel { Spacing = 4 };
        statsGrid.Children.Add(StatCard(goodPlaysStack));
        goodPlaysStack.Children.Add(StatLabel("Good+ plays"));
        var goodPlaysValue = StatValue(serviceProvider);
        goodPlaysValue.Inlines!.Add(BoundRun(ViewModelBinding(vm => vm.GoodPlays)));
        goodPlaysValue.Inlines.Add(" ");
        var decisionsRun = UnitRun();
        decisionsRun.Bind(Run.TextProperty, FormattedBinding(vm => vm.TotalDecisions, "/{0}"));
        goodPlaysValue.Inlines.Add(decisionsRun);
        goodPlaysStack.Children.Add(goodPlaysValue);
        var accuracyWide = new TextBlock();
        accuracyWide.Classes.Add("label-xs");
        accuracyWide.Foreground = FindBrush("BrushOrange500");
        accuracyWide.Bind(Visual.IsVisibleProperty, SizeCondition(false, serviceProvider));
        accuracyWide.Bind(TextBlock.TextProperty, FormattedBinding(vm => vm.AccuracyPercentage, "{0:F0}% accuracy"));
        goodPlaysStack.Children.Add(accuracyWide);
        var accuracyNarrow = new TextBlock();
        accuracyNarrow.Classes.Add("label-xs");
        accuracyNarrow.Foreground = FindBrush("BrushOrange500");
        accuracyNarrow.Bind(Visual.IsVisibleProperty, SizeCondition(true, serviceProvider));
        accuracyNarrow.Bind(TextBlock.TextProperty, FormattedBinding(vm => vm.AccuracyPercentage, "{0:F0}% acc."));
        goodPlaysStack.Children.Add(accuracyNarrow);

        var streakStack = new StackPanel { Spacing = 4 };
        statsGrid.Children.Add(StatCard(streakStack));
        var streakLabel = StatLabel(null);
        streakLabel.Bind(TextBlock.TextProperty, new ResponsiveStringExtension
        {
            Default = "Best streak",
            Small = "Streak"
        }.ProvideValue(serviceProvider));
        streakStack.Children.Add(streakLabel);
        var streakValue = StatValue(serviceProvider);
        streakValue.Inlines!.Add(BoundRun(ViewModelBinding(vm => vm.BestStreak)));
        streakValue.Inlines.Add(" ");
        var streakUnit = UnitRun();
        streakUnit.Bind(Run.TextProperty, ConvertedBinding(vm => vm.BestStreak, BelrirelConverters.PluralizeWord, "play"));
        streakValue.Inlines.Add(streakUnit);
        streakStack.Children.Add(streakValue);

        var evLostStack = new StackPanel { Spacing = 4 };
        statsGrid.Children.Add(StatCard(evLostStack));
        evLostStack.Children.Add(StatLabel("EV lost"));
        var evLostValue = StatValue(serviceProvider);
        evLostValue.Inlines!.Add(BoundRun(ViewModelBinding(vm => vm.EvLost)));
        evLostValue.Inlines.Add(" ");
        var bigBlindsRun = UnitRun();
        bigBlindsRun.Text = "bb";
        evLostValue.Inlines.Add(bigBlindsRun);
        evLostStack.Children.Add(evLostValue);
        var acrossWide = StatLabel(null);
        acrossWide.Bind(Visual.IsVisibleProperty, SizeCondition(false, serviceProvider));
        acrossWide.TextWrapping = TextWrapping.Wrap;
        acrossWide.Inlines!.Add(new Run("across"));
        acrossWide.Inlines.Add(" ");
        acrossWide.Inlines.Add(BoundRun(ConvertedBinding(vm => vm.HandsTrained, BelrirelConverters.Pluralize, "hand")));
        evLostStack.Children.Add(acrossWide);
        var acrossNarrow = StatLabel(null);
        acrossNarrow.Bind(Visual.IsVisibleProperty, SizeCondition(true, serviceProvider));
        acrossNarrow.Bind(TextBlock.TextProperty, ConvertedBinding(vm => vm.HandsTrained, BelrirelConverters.Pluralize, "hand"));
        acrossNarrow.TextWrapping = TextWrapping.Wrap;
        evLostStack.Children.Add(acrossNarrow);

        var pointsStack = new StackPanel { Spacing = 4 };
        var pointsCard = StatCard(pointsStack);
        pointsCard.Bind(Visual.IsVisibleProperty, ViewModelBinding(vm => vm.HasPoints));
        statsGrid.Children.Add(pointsCard);
        pointsStack.Children.Add(StatLabel("Points"));
        var pointsValue = StatValue(serviceProvider);
        pointsValue.Bind(TextBlock.TextProperty, ViewModelBinding(vm => vm.PointsEarned));
        pointsStack.Children.Add(pointsValue);
        var pointsCaption = StatLabel(null);
        pointsCaption.Bind(TextBlock.TextProperty, new ResponsiveStringExtension
        {
            Default = "earned this session",
            Small = "earned"
        }.ProvideValue(serviceProvider));
        pointsStack.Children.Add(pointsCaption);

        // Action ratings
        var ratingsSection = new StackPanel { Spacing = 11 };
        bodyStack.Children.Add(ratingsSection);

        var ratingsHeading = new DockPanel { LastChildFill = false };
        ratingsSection.Children.Add(ratingsHeading);
        var chartIcon = new Avalonia.Svg.Skia.Svg(serviceProvider)
        {
            Width = 16,
            Height = 16,
            Margin = new Thickness(0, 0, 9, 0),
            VerticalAlignment = VerticalAlignment.Center
        };
        DockPanel.SetDock(chartIcon, Dock.Left);
        chartIcon.Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/interface-content-chart.svg";
        ratingsHeading.Children.Add(chartIcon);
        var ratingsTitle = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        BindSizeClass(ratingsTitle, "h5", true, serviceProvider);
        BindSizeClass(ratingsTitle, "h6", false, serviceProvider);
        DockPanel.SetDock(ratingsTitle, Dock.Left);
        ratingsTitle.Foreground = FindBrush("BrushGreyscale050");
        ratingsTitle.Text = "Action ratings";
        ratingsHeading.Children.Add(ratingsTitle);
        var decisionsCount = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        decisionsCount.Classes.Add("label-xs");
        DockPanel.SetDock(decisionsCount, Dock.Right);
        decisionsCount.Foreground = FindBrush("BrushGreyscale300");
        decisionsCount.Bind(TextBlock.TextProperty, ConvertedBinding(vm => vm.TotalDecisions, BelrirelConverters.Pluralize, "decision"));
        ratingsHeading.Children.Add(decisionsCount);

        var ratingsCard = new Border
        {
            Padding = new Thickness(18, 6, 18, 6),
            Background = FindBrush("BrushGreyscale700"),
            CornerRadius = new CornerRadius(12)
        };
        ratingsSection.Children.Add(ratingsCard);
        var ratingsList = new ItemsControl();
        ratingsCard.Child = ratingsList;
        var ratingsBinding = new MultiBinding { Converter = DrillSummaryConverters.ColumnMajor };
        ratingsBinding.Bindings.Add(ViewModelBinding(vm => vm.RatingTallies));
        ratingsBinding.Bindings.Add(SelfSizeBinding());
        ratingsList.Bind(ItemsControl.ItemsSourceProperty, ratingsBinding);
        ratingsList.ItemsPanel = new FuncTemplate<Panel?>(() => (Panel)SummaryTemplates.BuildRatingsPanel(serviceProvider));
        ratingsList.ItemTemplate = new FuncDataTemplate<DrillRatingTallyViewModel>(
            (_, _) => (Control)SummaryTemplates.BuildRatingTally(serviceProvider));

        // Biggest blunder
        var blunderCard = AlertCard(rootInstance);
        blunderCard.Bind(Visual.IsVisibleProperty, ViewModelBinding(vm => vm.HasBlunder));
        bodyStack.Children.Add(blunderCard);

        var blunderContent = new StackPanel { Spacing = 8 };
        blunderCard.Child = blunderContent;

        var blunderHeading = new DockPanel { HorizontalSpacing = 12, VerticalSpacing = 4 };
        blunderContent.Children.Add(blunderHeading);
        blunderHeading.Children.Add(AlertIcon(serviceProvider, rootInstance, "avares://Belrirel.AvaloniaTheme/Assets/Icons/alert-warning-circle.svg"));
        var blunderTitle = new TextBlock();
        BindSizeClass(blunderTitle, "h5", true, serviceProvider);
        BindSizeClass(blunderTitle, "h6", false, serviceProvider);
        DockPanel.SetDock(blunderTitle, Dock.Top);
        blunderTitle.Bind(TextBlock.ForegroundProperty, rootInstance.GetObservable(BlunderTitleBrushProperty));
        blunderTitle.Text = "Your biggest blunder";
        blunderHeading.Children.Add(blunderTitle);
        var blunderText = new TextBlock();
        blunderText.Bind(TextBlock.ForegroundProperty, rootInstance.GetObservable(BlunderBodyBrushProperty));
        blunderText.Text = "One decision cost you the most EV this session.";
        blunderText.TextWrapping = TextWrapping.Wrap;
        blunderHeading.Children.Add(blunderText);

        var blunderDetails = new StackPanel();
        blunderDetails.Bind(StackPanel.OrientationProperty, new ResponsiveOrientationExtension
        {
            Default = Orientation.Horizontal,
            Small = Orientation.Vertical
        }.ProvideValue(serviceProvider));
        blunderDetails.Bind(StackPanel.SpacingProperty, new ResponsiveDoubleExtension
        {
            Default = 24d,
            Small = 14d
        }.ProvideValue(serviceProvider));
        blunderContent.Children.Add(blunderDetails);

        var cardsRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 20 };
        blunderDetails.Children.Add(cardsRow);

        var handStack = new StackPanel { Spacing = 6 };
        handStack.Children.Add(BlunderLabel(rootInstance, "Hand"));
        handStack.Children.Add(CardsPresenter(ViewModelBinding(vm => vm.BlunderHand)));
        cardsRow.Children.Add(handStack);

        var boardStack = new StackPanel();
        boardStack.Bind(Visual.IsVisibleProperty, ViewModelBinding(vm => !vm.BlunderIsPreflop));
        boardStack.Spacing = 6;
        boardStack.Children.Add(BlunderLabel(rootInstance, "Board"));
        boardStack.Children.Add(CardsPresenter(ViewModelBinding(vm => vm.BlunderBoard)));
        cardsRow.Children.Add(boardStack);

        var actionsRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 16 };
        blunderDetails.Children.Add(actionsRow);

        var playedStack = new StackPanel { Spacing = 5 };
        playedStack.Children.Add(BlunderLabel(rootInstance, "Played"));
        playedStack.Children.Add(BlunderChip(ViewModelBinding(vm => vm.BlunderPlayedColor), ViewModelBinding(vm => vm.BlunderPlayedAction)));
        actionsRow.Children.Add(playedStack);

        var arrowIcon = new SingleToneSvg(serviceProvider)
        {
            Width = 16,
            Height = 16,
            Margin = new Thickness(0, 20, 0, 0),
            VerticalAlignment = VerticalAlignment.Top
        };
        arrowIcon.Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrow-head-right.svg";
        arrowIcon.Bind(SingleToneSvg.StrokeProperty, rootInstance.GetObservable(BlunderAccentBrushProperty));
        actionsRow.Children.Add(arrowIcon);

        var bestStack = new StackPanel { Spacing = 5 };
        bestStack.Children.Add(BlunderLabel(rootInstance, "Best"));
        bestStack.Children.Add(BlunderChip(ViewModelBinding(vm => vm.BlunderBestColor), ViewModelBinding(vm => vm.BlunderBestAction)));
        actionsRow.Children.Add(bestStack);

        var costStack = new StackPanel { Spacing = 5 };
        costStack.Children.Add(BlunderLabel(rootInstance, "Cost"));
        var costValue = new TextBlock();
        costValue.Classes.Add("h5");
        costValue.Bind(TextBlock.ForegroundProperty, rootInstance.GetObservable(BlunderTitleBrushProperty));
        costValue.Bind(TextBlock.TextProperty, ViewModelBinding(vm => vm.BlunderCost));
        costStack.Children.Add(costValue);
        actionsRow.Children.Add(costStack);

        var reviewButton = new BorderlessButton { HorizontalAlignment = HorizontalAlignment.Right };
        reviewButton.Classes.Add("s");
        reviewButton.Classes.Add("neutral");
        reviewButton.Bind(Button.CommandProperty, ViewModelBinding(vm => vm.ReviewBlunderCommand));
        reviewButton.Content = new TextBlock
        {
            Text = "Review This Hand",
            TextDecorations = TextDecorations.Underline
        };
        blunderContent.Children.Add(reviewButton);

        // No blunders
        var cleanCard = AlertCard(rootInstance);
        cleanCard.Bind(Visual.IsVisibleProperty, ViewModelBinding(vm => !vm.HasBlunder));
        bodyStack.Children.Add(cleanCard);

        var cleanContent = new DockPanel { HorizontalSpacing = 12 };
        cleanCard.Child = cleanContent;
        cleanContent.Children.Add(AlertIcon(serviceProvider, rootInstance, "avares://Belrirel.AvaloniaTheme/Assets/Icons/info.svg"));
        var cleanText = new StackPanel { Spacing = 4 };
        cleanContent.Children.Add(cleanText);
        var cleanTitle = new TextBlock();
        BindSizeClass(cleanTitle, "h5", true, serviceProvider);
        BindSizeClass(cleanTitle, "h6", false, serviceProvider);
        cleanTitle.Bind(TextBlock.ForegroundProperty, rootInstance.GetObservable(BlunderTitleBrushProperty));
        cleanTitle.Text = "No blunders.";
        cleanText.Children.Add(cleanTitle);
        var cleanMessage = new TextBlock();
        cleanMessage.Bind(TextBlock.ForegroundProperty, rootInstance.GetObservable(BlunderBodyBrushProperty));
        cleanMessage.Text = "Clean session. Keep doing what you're doing.";
        cleanMessage.TextWrapping = TextWrapping.Wrap;
        cleanText.Children.Add(cleanMessage);

        // Footer
        var footer = new StackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            Orientation = Orientation.Horizontal,
            Spacing = 12
        };
        rootInstance.SummaryFooter = footer;

        var exitButton = new SolidButton();
        exitButton.Classes.Add("secondary");
        exitButton.Classes.Add("m");
        exitButton.Bind(Button.CommandProperty, ViewModelBinding(vm => vm.ExitCommand));
        exitButton.Content = "Exit Drill";
        footer.Children.Add(exitButton);

        var playAgainButton = new SolidButton();
        playAgainButton.Classes.Add("primary");
        playAgainButton.Classes.Add("m");
        playAgainButton.Bind(Button.CommandProperty, ViewModelBinding(vm => vm.PlayAgainCommand));
        var playAgainContent = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        playAgainContent.Children.Add(new TextBlock { Text = "Play Again" });
        var playAgainIcon = new SingleToneSvg(serviceProvider) { Width = 16, Height = 16 };
        playAgainIcon.InheritForeground = true;
        playAgainIcon.Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrow-right.svg";
        playAgainContent.Children.Add(playAgainIcon);
        playAgainButton.Content = playAgainContent;
        footer.Children.Add(playAgainButton);

        // Card frame
        var frame = new Border();
        rootInstance.Content = frame;
        frame.Bind(Layoutable.MaxWidthProperty, new ResponsiveDoubleExtension
        {
            Default = 960d,
            Small = 100000d
        }.ProvideValue(serviceProvider));
        frame.Bind(Layoutable.MarginProperty, new ResponsiveThicknessExtension
        {
            Default = new Thickness(24),
            Small = new Thickness(0)
        }.ProvideValue(serviceProvider));
        frame.HorizontalAlignment = HorizontalAlignment.Stretch;
        frame.Bind(Layoutable.VerticalAlignmentProperty, new ResponsiveVerticalAlignmentExtension
        {
            Default = VerticalAlignment.Center,
            Small = VerticalAlignment.Stretch
        }.ProvideValue(serviceProvider));
        frame.Classes.Add("card");
        frame.Classes.Add("card-lined");
        frame.Classes.Add("dp1");
        frame.Bind(Border.CornerRadiusProperty, new ResponsiveCornerRadiusExtension
        {
            Default = new CornerRadius(20),
            Small = new CornerRadius(0)
        }.ProvideValue(serviceProvider));

        var frameLayout = new DockPanel();
        frame.Child = frameLayout;

        var headerHost = new ContentControl();
        headerHost.Bind(Layoutable.MarginProperty, new ResponsiveThicknessExtension
        {
            Default = new Thickness(24, 20, 24, 20),
            Small = new Thickness(16, 12, 16, 12)
        }.ProvideValue(serviceProvider));
        headerHost.Bind(ContentControl.ContentProperty, rootInstance.GetObservable(SummaryHeaderProperty));
        DockPanel.SetDock(headerHost, Dock.Top);
        frameLayout.Children.Add(headerHost);

        var divider = new Border { Height = 1, Background = FindBrush("BrushGreyscale700") };
        DockPanel.SetDock(divider, Dock.Top);
        frameLayout.Children.Add(divider);

        var footerHost = new ContentControl();
        footerHost.Bind(Layoutable.MarginProperty, new ResponsiveThicknessExtension
        {
            Default = new Thickness(24, 8, 24, 16),
            Small = new Thickness(16, 12, 16, 12)
        }.ProvideValue(serviceProvider));
        footerHost.Bind(ContentControl.ContentProperty, rootInstance.GetObservable(SummaryFooterProperty));
        DockPanel.SetDock(footerHost, Dock.Bottom);
        frameLayout.Children.Add(footerHost);

        var bodyHost = new ContentControl();
        bodyHost.Bind(ContentControl.ContentProperty, rootInstance.GetObservable(SummaryBodyProperty));
        frameLayout.Children.Add(bodyHost);

        rootInstance.EndInit();
        NameScope.SetNameScope(rootInstance, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// Setters are added in the order they are passed, so a later setter for the same property
    /// appears after an earlier one.
    /// </summary>
    private static Style CreateStyle(Func<Selector?, Selector> selector, params SetterBase[] setters)
    {
        var style = new Style(selector);
        foreach (var setter in setters)
        {
            style.Add(setter);
        }
        return style;
    }

    /// <summary>
    /// Looks up keys on Application.Current rather than the view's tree. It gives null if there is
    /// no current application or no such key. The value is read once, so a later resource change is
    /// not followed.
    /// </summary>
    private static object? FindStaticResource(string key) => Application.Current?.FindResource(key);

    /// <summary>
    /// A resource that is not an IBrush gives null instead of throwing.
    /// </summary>
    private static IBrush? FindBrush(string key) => FindStaticResource(key) as IBrush;

    private static CompiledBinding ViewModelBinding<T>(Expression<Func<DrillSummaryViewModel, T>> path)
        => CompiledBinding.Create(path);

    private static CompiledBinding ConvertedBinding<T>(Expression<Func<DrillSummaryViewModel, T>> path, IValueConverter converter, string parameter)
    {
        var binding = ViewModelBinding(path);
        binding.Converter = converter;
        binding.ConverterParameter = parameter;
        return binding;
    }

    /// <summary>
    /// For example, "{0:F0}" shows 72.6 as "73", and "/{0}" shows 20 as "/20".
    /// </summary>
    private static CompiledBinding FormattedBinding<T>(Expression<Func<DrillSummaryViewModel, T>> path, string format)
    {
        var binding = ViewModelBinding(path);
        binding.StringFormat = format;
        return binding;
    }

    /// <summary>
    /// Points at ResponsiveSizing.Size on the bound control itself. The multi-binding converters
    /// therefore get the element's own size next to the view-model value.
    /// </summary>
    private static CompiledBinding SelfSizeBinding() => new()
    {
        Path = new CompiledBindingPathBuilder()
            .Self()
            .Property(ResponsiveSizing.SizeProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
            .Build()
    };

    private static BindingBase SizeCondition(bool whenSmall, IServiceProvider serviceProvider)
    {
        // whenSmall true picks the small-size condition, and false picks its opposite.
        IsResponsiveSizeBaseExtension extension = whenSmall ? new IsSmallSizeExtension() : new IsNotSmallSizeExtension();
        return extension.ProvideValue(serviceProvider);
    }

    /// <summary>
    /// Callers pair two calls with opposite flags, for example "h4" for default and "h5" for small.
    /// The element then switches class as its size changes.
    /// </summary>
    private static void BindSizeClass(StyledElement target, string className, bool whenSmall, IServiceProvider serviceProvider)
        => target.BindClass(className, SizeCondition(whenSmall, serviceProvider), null);

    private static Run BoundRun(BindingBase binding)
    {
        var run = new Run();
        run.Bind(Run.TextProperty, binding);
        return run;
    }

    /// <summary>
    /// A smaller, lighter run for units such as "bb" or "/20" that follow a value.
    /// </summary>
    private static Run UnitRun() => new()
    {
        FontSize = 12,
        FontWeight = FontWeight.Medium,
        Foreground = FindBrush("BrushGreyscale300")
    };

    private static Border StatCard(StackPanel content) => new()
    {
        Padding = new Thickness(14, 12, 14, 12),
        Background = FindBrush("BrushGreyscale700"),
        CornerRadius = new CornerRadius(12),
        Child = content
    };

    /// <summary>
    /// Null leaves Text unset, so the caller can bind Text or add inlines instead.
    /// </summary>
    private static TextBlock StatLabel(string? text)
    {
        var label = new TextBlock();
        label.Classes.Add("label-xs");
        label.Foreground = FindBrush("BrushGreyscale300");
        if (text != null)
        {
            label.Text = text;
        }
        return label;
    }

    /// <summary>
    /// Uses h2 in the small layout and h3 otherwise.
    /// </summary>
    private static TextBlock StatValue(IServiceProvider serviceProvider)
    {
        var value = new TextBlock();
        BindSizeClass(value, "h2", true, serviceProvider);
        BindSizeClass(value, "h3", false, serviceProvider);
        value.Foreground = FindBrush("BrushGreyscale050");
        return value;
    }

    /// <summary>
    /// Padding, corners and stretch come from the "alert-card" style. Colors follow the view's
    /// blunder brushes, so the blunder card and the no-blunder card look the same.
    /// </summary>
    private static Border AlertCard(DrillSummaryView root)
    {
        var card = new Border();
        card.Bind(Border.BackgroundProperty, root.GetObservable(BlunderBackgroundBrushProperty));
        card.Bind(Border.BorderBrushProperty, root.GetObservable(BlunderBorderBrushProperty));
        card.Classes.Add("alert-card");
        return card;
    }

    private static SingleToneSvg AlertIcon(IServiceProvider serviceProvider, DrillSummaryView root, string path)
    {
        var icon = new SingleToneSvg(serviceProvider)
        {
            Width = 20,
            Height = 20,
            VerticalAlignment = VerticalAlignment.Top
        };
        // Docks left so that inside a DockPanel the icon sits before the text beside it.
        DockPanel.SetDock(icon, Dock.Left);
        icon.Path = path;
        icon.Bind(SingleToneSvg.StrokeProperty, root.GetObservable(BlunderAccentBrushProperty));
        return icon;
    }

    private static TextBlock BlunderLabel(DrillSummaryView root, string text)
    {
        var label = new TextBlock();
        label.Classes.Add("label-xs");
        label.Bind(TextBlock.ForegroundProperty, root.GetObservable(BlunderBodyBrushProperty));
        label.Text = text;
        return label;
    }

    private static PokerCardPresenter CardsPresenter(BindingBase cards)
    {
        var presenter = new PokerCardPresenter { ItemSpacing = 5 };
        presenter.Bind(PokerCardPresenter.CardsProperty, cards);
        presenter.PokerCardSize = PokerCardSize.Small;
        return presenter;
    }

    private static Border BlunderChip(CompiledBinding color, BindingBase action)
    {
        var chip = new Border();
        // Sets the converter on the caller's binding, which turns the hex color string into the
        // chip background. The chip text gets its look from the "blunder-chip" child style.
        color.Converter = BelrirelConverters.HexStringToBrush;
        chip.Bind(Border.BackgroundProperty, color);
        chip.Classes.Add("blunder-chip");
        var text = new TextBlock();
        text.Bind(TextBlock.TextProperty, action);
        chip.Child = text;
        return chip;
    }
}
