namespace Belrirel.Core.Sims.Interfaces;

/// <summary>
/// Gives each caller its own new ISimManager.
/// </summary>
public interface ISimManagerFactory
{
    /// <summary>
    /// Creates a new sim manager.
    /// </summary>
    ISimManager Create();
}
