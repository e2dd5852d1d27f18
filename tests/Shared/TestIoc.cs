// Shared by the headless test projects that build the program's services.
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
