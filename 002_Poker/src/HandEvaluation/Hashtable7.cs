namespace Poker.HandEvaluation;

public partial class Hashtable7 {
}
