/*
 * Checks the lifecycle calls a page receives when the route holding it is replaced by a
 * ReplaceHistory navigation. Three navigations build the history: a root, a pushed route carrying
 * the recording page, then the replacement. The page must hear Dismissing, Released and Dismissed,
 * in that order.
 */
using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Belrirel.Ui.Shared.Routing;

namespace Belrirel.AvaloniaControls.Tests;

public class RouteContainerTests
{
    [AvaloniaFact]
    public async Task The_page_left_by_a_replace_history_navigation_is_dismissed()
    {
        var router = new RouteContainer();
        var window = new Window { Width = 400, Height = 300, Content = router };
        window.Show();
        var left = new Page();

        await router.TryDirectNavigateTo(new DirectRouteModel(new Border(), null), NavigationPlacement.ReplaceRoot);
        await router.TryDirectNavigateTo(new DirectRouteModel(new TextBlock(), left), NavigationPlacement.Push);
        var replaced = await router.TryDirectNavigateTo(new DirectRouteModel(new Button(), null), NavigationPlacement.ReplaceHistory);

        Assert.True(replaced.HasNavigated);
        Assert.Equal(["Dismissing", "Released", "Dismissed"], left.Calls);
    }

    /// <summary>
    /// Records only the three dismissal-side callbacks. Creation and presenting do nothing, and
    /// PropertyChanged never fires because its accessors are empty.
    /// </summary>
    private sealed class Page : IRouteLifecycle, INotifyPropertyChanged
    {
        public List<string> Calls { get; } = [];

        public event PropertyChangedEventHandler? PropertyChanged { add { } remove { } }

        public void OnRouteCreated(CancellationToken token = default) { }
        public ValueTask OnRouteDismissing(CancellationToken token = default) => Record("Dismissing");
        public ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default) => ValueTask.CompletedTask;
        public ValueTask OnRouteDismissed() => Record("Dismissed");
        public ValueTask OnRoutePresented(bool isFirstPresent) => ValueTask.CompletedTask;
        public ValueTask OnRouteReleased() => Record("Released");

        private ValueTask Record(string call)
        {
            Calls.Add(call);
            return ValueTask.CompletedTask;
        }
    }
}
