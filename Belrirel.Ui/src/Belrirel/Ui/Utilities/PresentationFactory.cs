using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.Account;
using Belrirel.Ui.Features.Blitz;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Drills.CustomDrills;
using Belrirel.Ui.Features.Drills.LeaderboardDrills;
using Belrirel.Ui.Features.Home;
using Belrirel.Ui.Features.HomeWidgets;
using Belrirel.Ui.Features.Main;
using Belrirel.Ui.Features.Onboarding;
using Belrirel.Ui.Features.Paywall;
using Belrirel.Ui.Features.PlayerInsights;
using Belrirel.Ui.Features.PlayerInsights.Teltetec;
using Belrirel.Ui.Features.PlayerInsights.Drills;
using Belrirel.Ui.Features.PreflopTrainer;
using Belrirel.Ui.Features.Reports;
using Belrirel.Ui.Features.Settings;
using Belrirel.Ui.Features.SimBrowser;
using Belrirel.Ui.Features.SimBrowser.BoardSolve;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Shared;
using System.ComponentModel;
using Belrirel.Ui.Features.SimResolver.Wizard;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Utilities;

public partial class PresentationFactory : IPresentationFactory
{
    private readonly IServiceProvider _serviceProvider;
    private readonly Dictionary<Type, Func<Control>> _locator = new();

    public PresentationFactory(IServiceProvider provider)
    {
        _serviceProvider = provider;

        RegisterRouteViewFactories();

        RegisterViewFactory<MainViewModel, MainView>();
        RegisterViewFactory<AlertViewModel, AlertView>();
        RegisterViewFactory<PromptViewModel, PromptView>();
        RegisterViewFactory<ContentDialogViewModel, ContentDialogView>();
        RegisterViewFactory<TeltetecCompleteViewModel, TeltetecCompleteView>();
        RegisterViewFactory<CloseTeltetecViewModel, CloseTeltetecView>();
        RegisterViewFactory<TeltetecExplanationDialogViewModel, TeltetecExplanationDialogView>();
        RegisterViewFactory<FlopFilterViewModel, FlopFilterView>();
        RegisterViewFactory<SaveCustomDrillViewModel, SaveCustomDrillView>();
        RegisterViewFactory<SimResolverProfileDialogViewModel, SimResolverProfileDialogView>();
        RegisterViewFactory<SaveSolverProfileDialogViewModel, SaveSolverProfileDialogView>();
        RegisterViewFactory<SimResolverRangeDialogViewModel, SimResolverRangeDialogView>();
        RegisterViewFactory<SimPickerDialogViewModel, SimPickerDialogView>();
        RegisterViewFactory<BoardCardsDialogViewModel, BoardCardsDialogView>();
        RegisterViewFactory<SizeListDialogViewModel, SizeListDialogView>();
        RegisterViewFactory<DrillDayDetailDialogViewModel, DrillDayDetailDialogView>();
        RegisterViewFactory<PaywallViewModel, PaywallView>();
        RegisterViewFactory<ActionTreeDialogViewModel, ActionTreeDialogView>();
        RegisterViewFactory<BoardSolveDialogViewModel, BoardSolveDialogView>();
        RegisterViewFactory<SavedSizingsDialogViewModel, SavedSizingsDialogView>();
        RegisterViewFactory<FlopFilterDialogViewModel, FlopFilterDialogView>();
        RegisterViewFactory<PreflopHandsDialogViewModel, PreflopHandsDialogView>();
        RegisterViewFactory<DrillPosthandViewModel, DrillPosthandView>();
        RegisterViewFactory<AvatarPickerViewModel, AvatarPickerView>();
        RegisterViewFactory<AccountDeletionViewModel, AccountDeletionView>();
        RegisterViewFactory<DrillSummaryViewModel, DrillSummaryView>();
        RegisterViewFactory<StackSizeSelectorViewModel, StackSizeSelectorView>();
        RegisterViewFactory<OnboardingStartupViewModel, OnboardingStartupView>();
        RegisterViewFactory<CreateTeltetecHandViewModel, CreateTeltetecHandView>();
        RegisterViewFactory<AddTeltetecDecisionViewModel, AddTeltetecDecisionView>();
        RegisterViewFactory<ExportTeltetecHandViewModel, ExportTeltetecHandView>();
        RegisterViewFactory<TeltetecHandJsonViewModel, TeltetecHandJsonView>();
        RegisterViewFactory<TeltetecWidgetViewModel, TeltetecWidgetView>();
        RegisterViewFactory<BlitzWidgetViewModel, BlitzWidgetView>();
        RegisterViewFactory<PracticeWidgetViewModel, PracticeWidgetView>();
        RegisterViewFactory<LeaderboardWidgetViewModel, LeaderboardWidgetView>();
        RegisterViewFactory<PlayerInsightsWidgetViewModel, PlayerInsightsWidgetView>();
    }

    [GeneratedCode("Belrirel.Ui.Generators.PageRouteGenerator", "1.0.0.0")]
    [ExcludeFromCodeCoverage]
    private void RegisterRouteViewFactories()
    {
        RegisterViewFactory<Belrirel.Ui.Features.Teltetec.TeltetecGameViewModel, TeltetecGameView>();
        RegisterViewFactory<Belrirel.Ui.Features.Teltetec.TeltetecHomeViewModel, TeltetecHomeView>();
        RegisterViewFactory<Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsViewModel, CustomDrillsView>();
        RegisterViewFactory<Belrirel.Ui.Features.Blitz.BlitzViewModel, BlitzView>();
        RegisterViewFactory<Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsLandingViewModel, CustomDrillsLandingView>();
        RegisterViewFactory<Belrirel.Ui.Features.Drills.DrillsLandingViewModel, DrillsLandingView>();
        RegisterViewFactory<Belrirel.Ui.Features.Drills.DrillTableViewModel, DrillTableView>();
        RegisterViewFactory<Belrirel.Ui.Features.Drills.LeaderboardDrills.LeaderboardDrillsViewModel, LeaderboardDrillsView>();
        RegisterViewFactory<Belrirel.Ui.Features.Home.HomeViewModel, HomeView>();
        RegisterViewFactory<Belrirel.Ui.Features.Onboarding.OnboardingQuestionnaireViewModel, OnboardingQuestionnaireView>();
        RegisterViewFactory<Belrirel.Ui.Features.PlayerInsights.InsightsLandingViewModel, InsightsLandingView>();
        RegisterViewFactory<Belrirel.Ui.Features.Reports.AggregatedReportPageViewModel, AggregatedReportPageView>();
        RegisterViewFactory<Belrirel.Ui.Features.PlayerInsights.Drills.DrillHistoryInsightsViewModel, DrillHistoryInsightsView>();
        RegisterViewFactory<Belrirel.Ui.Features.PlayerInsights.Drills.DrillInsightsViewModel, DrillInsightsView>();
        RegisterViewFactory<Belrirel.Ui.Features.PlayerInsights.Teltetec.TeltetecHistoryInsightsViewModel, TeltetecHistoryInsightsView>();
#if PENDING_FEATURES // waits until DrillDayDetailPageView builds (README: Left out of the build)
        RegisterViewFactory<Belrirel.Ui.Features.PlayerInsights.Drills.DrillDayDetailPageViewModel, DrillDayDetailPageView>();
#endif
        RegisterViewFactory<Belrirel.Ui.Features.PreflopTrainer.PreflopTrainerViewModel, PreflopTrainerView>();
        RegisterViewFactory<Belrirel.Ui.Features.Settings.SettingsViewModel, SettingsView>();
        RegisterViewFactory<Belrirel.Ui.Features.SimBrowser.SimBrowserViewModel, SimBrowserView>();
        RegisterViewFactory<Belrirel.Ui.Features.UserLogin.LoginViewModel, LoginView>();
    }

    private void RegisterViewFactory<TViewModel, TView>() where TView : Control
    {
        _locator[typeof(TViewModel)] = () => _serviceProvider.GetRequiredService<TView>();
    }

    public TView CreateView<TView>() where  TView : class
    {
        return _serviceProvider.GetRequiredService<TView>();
    }

    public TViewModel CreateViewModel<TViewModel>()
        where TViewModel : class, INotifyPropertyChanged
    {
        return _serviceProvider.GetRequiredService<TViewModel>();
    }
    
    public Control? CreateViewFor<TViewModel>()
    {
        _locator.TryGetValue(typeof(TViewModel), out var factory);
        return factory?.Invoke();
    }
    
    public Control? CreateViewFor(INotifyPropertyChanged viewModel)
    {
        _locator.TryGetValue(viewModel.GetType(), out var factory);
        return factory?.Invoke();
    }

    public IPresentationScope ConfigurePresentationScopeFor<TViewModel>()
        where TViewModel : class, INotifyPropertyChanged
    {
        var viewScope = _serviceProvider.GetRequiredService<IPresentationScope>();
        
        var viewModel = CreateViewModel<TViewModel>();
        var view = CreateViewFor<TViewModel>();
        
        view.DataContext = viewModel;
        
        viewScope.Initialize(view, this, null, _serviceProvider);
        
        PresentationScope.SetScope(view, viewScope);

        return viewScope;
    }

    public IPresentationScope CreateNewPresentationScopeFor<TViewModel>()
        where TViewModel : class, INotifyPropertyChanged
    {
        var serviceScope = _serviceProvider.CreateScope();
        
        var presentationScope = serviceScope.ServiceProvider.GetRequiredService<IPresentationScope>();
        var presentationFactory = serviceScope.ServiceProvider.GetRequiredService<IPresentationFactory>();
        
        var view = presentationFactory.CreateViewFor<TViewModel>();
        
        presentationScope.Initialize(view, presentationFactory, serviceScope, serviceScope.ServiceProvider);
        
        PresentationScope.SetScope(view, presentationScope);

        var viewModel = presentationFactory.CreateViewModel<TViewModel>();
        
        view.DataContext = viewModel;


        return presentationScope;
    }

    public IPresentationScope CreateNewPresentationScopeWith<TViewModel>(TViewModel viewModel)
        where TViewModel : class, INotifyPropertyChanged
    {
        var serviceScope = _serviceProvider.CreateScope();
        
        var presentationScope = serviceScope.ServiceProvider.GetRequiredService<IPresentationScope>();
        
        
        var presentationFactory = serviceScope.ServiceProvider.GetRequiredService<IPresentationFactory>();
        
        var view = presentationFactory.CreateViewFor<TViewModel>();
        
        view.DataContext = viewModel;
        
        presentationScope.Initialize(view, presentationFactory, serviceScope, serviceScope.ServiceProvider);
        
        PresentationScope.SetScope(view, presentationScope);

        
        return presentationScope;
    }
}
