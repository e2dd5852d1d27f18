using System;

namespace Belrirel.Ui.Shared.Routing;

/// <summary>
/// Marker attribute for legacy main-content pages.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class LegacyMainContentPageAttribute : Attribute;
