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
            Assert.True(app.Until(() => NordedexApi.getInstance().uposturl.StartsWith(app.Server.Base)));
            Assert.Contains("[FirstYSMgr]", app.Run("show"));
            string screen = app.Run("call FirstYSMgr.okBtn_OnClick", "call mainMgr.goodsBtn_OnClick", "wait 2", "show");
            Assert.DoesNotContain("[FirstYSMgr]", screen);
            Assert.Contains("ItemRootTrans/W1001/nameLabel: 圆领T恤", screen);
        }
    }
}
