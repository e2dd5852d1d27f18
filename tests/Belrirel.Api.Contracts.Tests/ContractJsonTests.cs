using System.Text.Json;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Core.Drills;
using Belrirel.Core.Scoring;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Tests;

public class ContractJsonTests
{
    [Fact]
    public void DrillHandsSubmissionRoundTripsUnderCamelCaseNames()
    {
        var handId = Guid.NewGuid();
        var request = new SubmitDrillHandsRequest
        {
            Hands =
            [
                new SubmitDrillHandRequest
                {
                    ClientHandId = handId,
                    HeroPosition = AbsolutePosition.BTN,
                    Street = Street.Turn,
                    HandScore = 87.5m,
                    Decisions = [new SubmitDrillHandDecisionRequest { NodeId = "r:0:c", ActionRating = DecisionRating.Best, DecisionOrder = 2 }],
                },
            ],
        };

        var json = JsonSerializer.Serialize(request, BelrirelApiJsonContext.Default.SubmitDrillHandsRequest);
        using var doc = JsonDocument.Parse(json);
        var hand = doc.RootElement.GetProperty("hands")[0];
        Assert.Equal(handId, hand.GetProperty("clientHandId").GetGuid());
        Assert.Equal("r:0:c", hand.GetProperty("decisions")[0].GetProperty("nodeId").GetString());
        Assert.False(hand.TryGetProperty("ClientHandId", out _));

        var back = JsonSerializer.Deserialize(json, BelrirelApiJsonContext.Default.SubmitDrillHandsRequest)!;
        var decision = Assert.Single(Assert.Single(back.Hands).Decisions);
        Assert.Equal(Street.Turn, back.Hands[0].Street);
        Assert.Equal(87.5m, back.Hands[0].HandScore);
        Assert.Equal(DecisionRating.Best, decision.ActionRating);
        Assert.Equal(2, decision.DecisionOrder);
    }

    [Fact]
    public void DrillConfigurationChangesPageRoundTripsAndFillsDefaultsForOmittedFields()
    {
        var page = new ChangesPage<DrillConfigurationDto>
        {
            NextCursor = "c2",
            HasMore = true,
            Items = [new DrillConfigurationDto { Name = "BTN vs BB", EndPoint = DrillEndPoint.HandEnd, IsDeleted = true }],
        };

        var json = JsonSerializer.Serialize(page, BelrirelApiJsonContext.Default.ChangesPageDrillConfigurationDto);
        using var doc = JsonDocument.Parse(json);
        Assert.Equal("c2", doc.RootElement.GetProperty("nextCursor").GetString());
        Assert.True(doc.RootElement.GetProperty("hasMore").GetBoolean());
        Assert.Equal("r:0", doc.RootElement.GetProperty("items")[0].GetProperty("forcedNodeId").GetString());

        var back = JsonSerializer.Deserialize(json, BelrirelApiJsonContext.Default.ChangesPageDrillConfigurationDto)!;
        var item = Assert.Single(back.Items);
        Assert.Equal(("BTN vs BB", DrillEndPoint.HandEnd, true), (item.Name, item.EndPoint, item.IsDeleted));

        var sparse = JsonSerializer.Deserialize("""{"hasMore":false,"items":[{"name":"x"}]}""", BelrirelApiJsonContext.Default.ChangesPageDrillConfigurationDto)!;
        Assert.Null(sparse.NextCursor);
        Assert.Equal("r:0", sparse.Items[0].ForcedNodeId);
        Assert.Empty(sparse.Items[0].PokerSimIds);
    }
}
