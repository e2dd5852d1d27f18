/*
 * The two game formats: cash or Mtt.
 */
namespace Belrirel.Core.Models;

public enum GameFormat
{
    Cash,
    Mtt
}
