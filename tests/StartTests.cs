using UnityEngine;
using Xunit;

[Collection("Engine")]
public class StartTests
{
    [Fact]
    public void TheAppFetchesItsConfigShowsConsentAndListsTheCatalogueOnceAccepted()
    {
        using (AppSession app = new AppSession())
        {
            // The consent panel opens once the config has come from the server stand-in.
            Assert.True(app.Until(() => Object.FindObjectOfType<FirstYSMgr>() != null));
            Assert.Contains("[FirstYSMgr]", app.Run("show"));
            // A line the start cannot read is told, and the session goes on.
            Assert.Contains("cannot read \"call x\"", app.Run("call x"));
            string screen = app.Run("call FirstYSMgr.okBtn_OnClick", "call mainMgr.goodsBtn_OnClick", "wait 2", "show");
            Assert.DoesNotContain("[FirstYSMgr]", screen);
            Assert.Contains("ItemRootTrans/W1001/nameLabel: 圆领T恤", screen);
        }
    }
}
