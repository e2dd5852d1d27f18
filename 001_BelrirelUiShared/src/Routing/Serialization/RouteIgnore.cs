namespace Belrirel.Ui.Shared.Routing.Serialization
{
    /// <summary>
    /// Controls when a route member is left out of serialization.
    /// </summary>
    public enum RouteIgnore
    {
        Never,

        Always,

        /// <summary>
        /// Leaves the member out only when its value is null.
        /// </summary>
        WhenNull
    }
}
