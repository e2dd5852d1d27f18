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
        WhenNull,

        /// <summary>
        /// Leaves the member out of the URI it writes; it is still read from a URI.
        /// </summary>
        WhenSerializing,

        /// <summary>
        /// Writes the member into the URI but never restores it from one.
        /// </summary>
        WhenDeserializing
    }
}
