/*
 * Declares a single Create method that returns an ISimManager.
 */
namespace Belrirel.Core.Sims.Interfaces
{
    public interface ISimManagerFactory
    {
        ISimManager Create();
    }
}
