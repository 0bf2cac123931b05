// J31: the match report nests the players' and the actions' own summaries in their order.
using PuppySharedData;
using Xunit;

/// <summary>
/// Builds a match with two players and one action, one defense action and one message action. It
/// then checks that the ToString report starts with the match id and player summaries and lists the
/// three action sections in that order.
/// </summary>
public class MatchReportTests
{
    [Fact]
    public void MatchPrintsPlayersThenActionsDefensesAndMessagesInOrder()
    {
        var match = new Match { Id = 7, Player1 = new PuppyUser { Username = "ana" }, Player2 = new PuppyUser { Username = "bo" } };
        match.Actions.Add(new Action { ActionId = 1, PlayerId = 2, ActionType = 3, Character = "Kassandra" });
        match.DefenseActions.Add(new DefenseAction { DefenseActionId = 4, TurnId = 5, DefenseAmount = 6.5f, PlayerId = 2 });
        match.MessageActions.Add(new MessageAction { MessageActionId = 8, PlayerId = 1, Message = "hi", Received = true });

        string report = match.ToString();

        // The players print Id 0 because the test never sets their ids.
        Assert.StartsWith("Id: 7\n, Player1: Id: 0, Username: ana,", report);
        Assert.Contains("Player2: Id: 0, Username: bo,", report);
        int actions = report.IndexOf("Actions: \nActionId: 1\n, Character: Kassandra\n, PlayerId: 2\n, ActionType: 3 ");
        // This section labels its id "DefenseId", and the float 6.5 prints as "6.5".
        int defenses = report.IndexOf("Defense Actions \n\nDefenseId: 4\n, TurnId: 5\n, DefenseAmount: 6.5\n, PlayerId: 2\n");
        int messages = report.IndexOf("MessageActions \n\nMessageActionId: 8\n, PlayerId: 1\n, Message: hi\n, Received: True\n");
        // A missing section gives IndexOf -1 and fails the ordering checks, and the full report is
        // shown as the failure message.
        Assert.True(actions > 0 && defenses > actions && messages > defenses, report);
    }
}
