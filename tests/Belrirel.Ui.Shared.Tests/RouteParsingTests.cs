/*
 * Checks the URI route handler with a test state, DrillState. TestRouteHandler registers the drill
 * endpoint and describes DrillState's two properties by hand: C# member names, schema names used
 * as query keys, and getters and setters. The tests parse a URI into state, send a name with
 * spaces and an ampersand through Serialize and back through Deserialize, and expect an unknown
 * query key to throw.
 */
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Routing.Serialization;
using Belrirel.Ui.Shared.Routing.Serialization.Metadata;

namespace Belrirel.Ui.Shared.Tests;

public class RouteParsingTests
{
    private sealed class DrillState : RouteState
    {
        public int Hands { get; set; }
        public string? Name { get; set; }
    }

    private sealed class TestRouteHandler : UriRouteHandler
    {
        public TestRouteHandler()
        {
            RegisterEndpoint<DrillState>("drill");
            // PropertySchemaName, hands or name, is the key used in the query, while
            // PropertyMemberName is the C# property. ObjectCreator gives Deserialize an empty
            // state to fill.
            RegisterRouteTypeInfo(new RouteTypeInfo
            {
                RouteType = typeof(DrillState),
                ObjectCreator = () => new DrillState(),
                Properties =
                [
                    new RoutePropertyInfo<int> { PropertyType = typeof(int), TargetType = typeof(DrillState), PropertyMemberName = "Hands", PropertySchemaName = "hands", Getter = o => ((DrillState)o).Hands, Setter = (o, v) => ((DrillState)o).Hands = v },
                    new RoutePropertyInfo<string?> { PropertyType = typeof(string), TargetType = typeof(DrillState), PropertyMemberName = "Name", PropertySchemaName = "name", Getter = o => ((DrillState)o).Name, Setter = (o, v) => ((DrillState)o).Name = v },
                ],
            });
        }
    }

    [Fact]
    public void RouteWithParametersParsesIntoItsState()
    {
        // The text hands=25 becomes the int 25 through the int property info.
        var model = new TestRouteHandler().Deserialize("belrirel://drill?hands=25&name=btn-vs-bb");

        var uriModel = Assert.IsType<UriRouteModel>(model);
        Assert.Equal("drill", uriModel.Endpoint);
        var state = Assert.IsType<DrillState>(uriModel.State);
        Assert.Equal(25, state.Hands);
        Assert.Equal("btn-vs-bb", state.Name);
    }

    [Fact]
    public void SerializedRouteReadsBackANameWithSpacesAndAmpersand()
    {
        var handler = new TestRouteHandler();
        // The space and the & must be escaped in the query; an unescaped & would break the name
        // off into a separate key.
        var route = handler.Serialize("belrirel", "drill", new DrillState { Hands = 25, Name = "BTN vs BB & SB" });

        var state = Assert.IsType<DrillState>(handler.Deserialize(route)!.State);
        Assert.Equal("BTN vs BB & SB", state.Name);
    }

    [Fact]
    public void StrictParsingRejectsAnUnknownParameter()
    {
        // extra has no property info, so it causes an exception and is not ignored.
        Assert.Throws<RouteSerializerException>(
            () => new TestRouteHandler().Deserialize("belrirel://drill?hands=25&extra=1"));
    }
}
