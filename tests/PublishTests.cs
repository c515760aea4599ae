/*
 * Checks that Util sends messages by publishing through the quote API handed out by Host.Quote.
 * The stub records each publish as topic, an int and the JSON payload.
 */
using I4Framework;
using System.Diagnostics;
using TCoreAPI;
using TCQuoteWrapperAPILib;
using Xunit;

/**
 * 經由 Quote 的 TopicPublish 發送訊息
 */
public class PublishTests
{
    [Fact]
    public void SystemMessageIsPublishedToTheTray()
    {
        // AppID is written into the JSON payload next to the title and the message.
        Prop.AppID = "Tests";
        TCQuoteAPIEx quoteAPI = Host.Quote();

        Util.SendSystemMessage("Title", "Message");

        Assert.Equal(new object[] { "App_SystemTrayMessage", 0, "{\"Title\":\"Title\",\"Msg\":\"Message\",\"AppID\":\"Tests\"}" }, Assert.Single(quoteAPI.Published));
    }

    [Fact]
    public void MessageToExternalExeIsPublishedOnItsProcessTopic()
    {
        TCQuoteAPIEx quoteAPI = Host.Quote();
        Process process = Process.GetCurrentProcess();

        Util.SendMessageToExternalExe(process, "{\"Cmd\":\"Show\"}");
        // A null process publishes nothing, so the single recorded entry is the first call.
        Util.SendMessageToExternalExe(null, "ignored");

        Assert.Equal(new object[] { "App_ExternalExe_" + process.Id, 0, "{\"Cmd\":\"Show\"}" }, Assert.Single(quoteAPI.Published));
    }
}
