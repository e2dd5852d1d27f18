/*
 * Reports the outcome of one answered Blitz hand: rating, correct action, accuracy, EV loss,
 * points and whether a life was lost.
 */
using System.Text.Json.Serialization;
using Belrirel.Core.Scoring;

namespace Belrirel.Api.Contracts.Blitz.Models;

public class BlitzVerdict
{
    public Int32 HandIndex { get; set; }
    /// <summary>
    /// JsonStringEnumConverter writes the rating as its member name, not a number.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))] 
    public DecisionRating Rating { get; set; }
    public String CorrectActionKey { get; set; } = "";
    public String CorrectActionLabel { get; set; } = "";
    public Double Accuracy { get; set; }
    public Double EvLossBb { get; set; }
    public Int32 Points { get; set; }
    public Boolean LostLife { get; set; }
}
