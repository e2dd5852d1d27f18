/*
 * Hands per preflop trainer session; each value equals its hand count.
 */
namespace Belrirel.Ui.Features.PreflopTrainer;

public enum HandCountOption
{
	Hands10 = 10,
	Hands25 = 25,
	Hands50 = 50,
	Hands100 = 100,
	/// <summary>
	/// Zero means endless, so never use this value as a count.
	/// </summary>
	Endless = 0,
}
