/*
 * Empty base for route states; handlers and factories match routes by its runtime subtype.
 */
using System.Linq.Expressions;
using Belrirel.Ui.Shared.Routing.Serialization;
using Belrirel.Ui.Shared.Routing.Serialization.Metadata;

namespace Belrirel.Ui.Shared.Routing;

public class RouteState
{
}
