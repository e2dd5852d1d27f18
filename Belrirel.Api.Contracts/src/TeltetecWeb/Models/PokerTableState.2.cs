/*
 * Models a poker table snapshot for the web client. PokerTableState is the root: it holds pot
 * sizes, the players, the board cards, the available actions and the last action taken. Each
 * PokerActionOption sits in PokerTableActions.Options and names a DisplayNodeId, while
 * SelectedNodeId records one node id as a string.
 */
using System.Collections.Generic;
using Poker.Enums;

namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

public class PokerActionOption
{
    public String Label { get; set; } = "";
    
    public String ActionType { get; set; } = "";
    
    public String DisplayNodeId { get; set; } = "";
    
    /// <summary>
    /// AmountBb and PercentOfPot are both nullable, so an option can carry either size, both or
    /// neither.
    /// </summary>
    public Double? AmountBb { get; set; }
    
    public Double? PercentOfPot { get; set; }
    
    public Boolean IsAllIn { get; set; }
}

public class PokerTableActions
{
    public List<PokerActionOption> Options { get; set; } = [];
    
    /// <summary>
    /// No default, so null unless set.
    /// </summary>
    public String SelectedNodeId { get; set; }

    public Int32? RandomNumber { get; set; }
    
    public Boolean IsSubmitting { get; set; }
}

public class PokerTableBoard
{
    public List<String> Cards { get; set; } = [];
}

public class PokerTableLastAction
{
    public String PlayerId { get; set; } = "";
    
    public String Label { get; set; } = "";
    
    public String ActionType { get; set; } = "";
    
    public Double? AmountBb { get; set; }
}

public class PokerTablePlayer
{
    public String Id { get; set; } = "";
    
    public String Name { get; set; } = "";

    /// <summary>
    /// Holds both the Poker.Enums seat value and a separate Position string; nothing here keeps the
    /// two in step.
    /// </summary>
    public AbsolutePosition AbsolutePosition { get; set; }
    
    public String Position { get; set; } = "";

    public Double StackBb { get; set; }
    
    public List<String> Cards { get; set; } = [];
    
    public Double ChipsOutBb { get; set; }
    
    public Boolean IsHero { get; set; }
    
    public Boolean IsDealer { get; set; }

    public Boolean IsActing { get; set; }
    
    public Boolean HasFolded { get; set; }
    
    /// <summary>
    /// LastActionLabel and TimerProgress have no defaults and stay null unless set.
    /// </summary>
    public String LastActionLabel { get; set; }
    
    public Double? TimerProgress { get; set; }
}

public class PokerTableState
{
    /// <summary>
    /// MainPotBb and TotalPotBb are separate values; nothing here derives one from the other.
    /// </summary>
    public Double MainPotBb { get; set; }
    
    public Double TotalPotBb { get; set; }

    public List<PokerTablePlayer> Players { get; set; } = [];
    
    public PokerTableBoard Board { get; set; } = new();
    
    public PokerTableActions Actions { get; set; } = new();
    
    /// <summary>
    /// Unlike the Double amounts elsewhere in this model, BbInChips uses float.
    /// </summary>
    public float BbInChips { get; set; }
    
    /// <summary>
    /// No default, so null unless a last action is set.
    /// </summary>
    public PokerTableLastAction LastAction { get; set; }
}
