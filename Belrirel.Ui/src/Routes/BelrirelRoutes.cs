using Belrirel.Navigation.Routing;

namespace Belrirel.Ui.Features.Routes;

[GeneratePageRoutes]
public static partial class BelrirelRoutes
{
}
