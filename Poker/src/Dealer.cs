/*
 * Keeps a deck of card strings and a log of cards taken out; single cards are drawn uniformly,
 * combos by weight, and both paths go through RemoveCards.
 */
namespace Poker;
public class Dealer
{
	private List<string> _deck = PokerHelper.GetNewDeck();
	private List<string> _removedCards = new();
	public List<string> GetRemovedCards()
	{
		// The spread copy keeps callers from changing the internal log.
		return [.. _removedCards];
	}
	public string DealCard()
	{
		if (_deck.Count == 0)
			throw new Exception("No cards in deck");
		var card = _deck[PokerHelper.Rng.Next(_deck.Count)];
		RemoveCards(card);
		return card;
	}
	public List<string> DealComboFromWeightedRange(Dictionary<string, float> weightedRange)
	{
		var sum = 0.0;
		var summation = new SortedDictionary<double, string>();
		foreach (var kvp in weightedRange)
		{
			var preflopCombo = kvp.Key;
			var weight = kvp.Value;
			if (weight == 0) continue;
			var cards = PokerHelper.GetCardsFromString(preflopCombo);
			if (_deck.Contains(cards[0]) && _deck.Contains(cards[1]))
			{
				sum += weight;
				// Keys are running totals: weights 1 and 3 give keys 1 and 4, so a draw of 2.5
				// picks the second combo.
				summation[sum] = preflopCombo;
			}
		}
		// no cards left in range
		if (sum == 0) return [];
		var randomDouble = PokerHelper.Rng.NextDouble() * sum;
		randomDouble = randomDouble > sum ? sum : randomDouble;
		foreach (var kvp in summation)
		{
			var val = kvp.Key;
			var comboStr = kvp.Value;
			// Keys iterate in ascending order, so the first total at or above the draw wins.
			if (randomDouble <= val)
			{
				var cards = PokerHelper.GetCardsFromString(comboStr);
				RemoveCards(cards);
				return cards;
			}
		}
		throw new Exception("Could not draw a random card");
	}

	public void RemoveCards(List<string> cards)
	{
		ArgumentNullException.ThrowIfNull(cards);
		foreach (var card in cards)
		{
			// A card absent from the deck is still logged as removed.
			_deck.Remove(card);
			_removedCards.Add(card);
		}
	}

	public void RemoveCards(string cards)
	{
		var list = PokerHelper.GetCardsFromString(cards);
		RemoveCards(list);
	}
}
