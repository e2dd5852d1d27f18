using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;
using Belrirel.AvaloniaTheme;

[assembly: AvaloniaTestApplication(typeof(Belrirel.Ui.Quiz.Tests.TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belrirel.Ui.Quiz.Tests;

public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new DesignTheme());
        Styles.Add(new Belrirel.AvaloniaControls.IxbeToTheme());
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}

/// <summary>Ioc.Default takes one provider per process; each test points it at its own.</summary>
static class TestIoc
{
    sealed class Current : IServiceProvider
    {
        public IServiceProvider? Provider;
        public object? GetService(Type serviceType) => Provider?.GetService(serviceType);
    }

    static readonly Current _current = new();

    static TestIoc() => CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.ConfigureServices(_current);

    public static void Use(IServiceProvider provider) => _current.Provider = provider;
}
