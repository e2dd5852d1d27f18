/*
 * Creates SimManager instances that all share the one ICloudSimService given to the factory, and
 * records each one. Dispose only empties that record: it neither disposes nor notifies the
 * managers, which stay usable by whoever holds them.
 */
using System;
using System.Collections.Generic;
using Belrirel.Core.Sims.Interfaces;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Factory for creating <see cref="ISimManager"/> instances.
/// </summary>
public class SimManagerFactory : ISimManagerFactory, IDisposable
{
    private readonly ICloudSimService _cloudSimService;
    /// <summary>
    /// Each manager returned by Create is appended here and kept until Dispose clears the list.
    /// </summary>
    private readonly List<ISimManager> _activeManagers;

    public SimManagerFactory(ICloudSimService cloudSimService)
    {
        _cloudSimService = cloudSimService;
        _activeManagers = new List<ISimManager>();
    }

    /// <summary>
    /// Create a new <see cref="ISimManager"/> instance.
    /// </summary>
    public ISimManager Create()
    {
        var manager = new SimManager(_cloudSimService);
        _activeManagers.Add(manager);
        return manager;
    }

    public void Dispose()
    {
        _activeManagers.Clear();
        GC.SuppressFinalize(this);
    }
}
