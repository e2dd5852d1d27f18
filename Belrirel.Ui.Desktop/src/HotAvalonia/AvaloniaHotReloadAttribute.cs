using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace HotAvalonia
{
    /// <summary>
    /// An optional annotation you can add to fields.
    /// </summary>
    /// <remarks>
    /// If the HOTAVALONIA_ENABLE symbol isn't defined then the whole attribute is commented out.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Field)]
    [Conditional("HOTAVALONIA_ENABLE")]
    [ExcludeFromCodeCoverage]
    internal sealed class AvaloniaHotReloadAttribute : Attribute
    {
        /// <summary>
        /// Through Conditional, uses of this attribute are kept only where HOTAVALONIA_ENABLE is
        /// defined.
        /// </summary>
        public AvaloniaHotReloadAttribute() { }
    }
}
