using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform;
using System.Reflection;
using Avalonia.Styling;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace HotAvalonia
{
    /// <summary>
    /// Both UseHotReload overloads return the builder unchanged, so the resolver is ignored and
    /// chained calls keep working. EnableHotReload and DisableHotReload carry Conditional, so
    /// without HOTAVALONIA_ENABLE the compiler drops each call, along with the evaluation of its
    /// arguments. The appFilePath default is filled with the caller's source path by
    /// CallerFilePath.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class AvaloniaHotReloadExtensions
    {
        /// <summary>
        /// Adds isolated loading of your Avalonia views into the application.
        /// Inject this call prior to setting up the lifetimes
        /// </summary>
        /// <remarks>
        /// If HOTAVALONIA_ENABLE isn't defined then the call does nothing
        /// </remarks>
        [DebuggerStepThrough]
        public static AppBuilder UseHotReload(this AppBuilder builder)
            => builder;

        /// <summary>
        /// Adds isolated loading of your Avalonia views into the application.
        /// Inject this call prior to setting up the lifetimes
        /// </summary>
        /// <remarks>
        /// If HOTAVALONIA_ENABLE isn't defined then the call does nothing
        /// </remarks>
        [DebuggerStepThrough]
        public static AppBuilder UseHotReload(this AppBuilder builder, Func<Assembly, string> projectPathResolver)
            => builder;

        /// <summary>
        /// Must me called after IoC setup to start the view reloading loop
        /// </summary>
        /// <remarks>
        /// If HOTAVALONIA_ENABLE isn't defined then the call does nothing
        /// </remarks>
        [Conditional("HOTAVALONIA_ENABLE")]
        [DebuggerStepThrough]
        public static void EnableHotReload(this Application app, [CallerFilePath] string appFilePath = null!)
        {
        }

        /// <summary>
        /// Must me called after IoC setup to start the view reloading loop
        /// </summary>
        /// <remarks>
        /// If HOTAVALONIA_ENABLE isn't defined then the call does nothing
        /// </remarks>
        [Conditional("HOTAVALONIA_ENABLE")]
        [DebuggerStepThrough]
        public static void EnableHotReload(this Application app, Func<Assembly, string> projectPathResolver)
        {
        }

        /// <summary>
        /// Explicitly shuts down the hot-reload service
        /// </summary>
        /// <remarks>
        /// If HOTAVALONIA_ENABLE isn't defined then the call does nothing
        /// </remarks>
        [Conditional("HOTAVALONIA_ENABLE")]
        [DebuggerStepThrough]
        public static void DisableHotReload(this Application app)
        {
        }
    }
}
