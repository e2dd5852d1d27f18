/*
 * Method marker whose uses are kept in compiled code only when the HOTAVALONIA_ENABLE symbol is
 * defined.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace HotAvalonia
{
    [ExcludeFromCodeCoverage]
    [Conditional("HOTAVALONIA_ENABLE")]
    [AttributeUsage(AttributeTargets.Method)]
    sealed class AvaloniaHotReloadAttribute: Attribute
    {
    }
}
