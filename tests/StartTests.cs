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
            // A line the start cannot read (an argument that does not convert too) is told, and the session goes on.
            string told = app.Run("call x", "call SetMgr.initsetbysex 99999999999", "call Constant.ShowToastPanel hi 1");
            Assert.Equal(3, told.Split("cannot read \"call ").Length - 1);
            string screen = app.Run("call FirstYSMgr.okBtn_OnClick", "call mainMgr.goodsBtn_OnClick", "replies", "show");
            Assert.DoesNotContain("[FirstYSMgr]", screen);
            Assert.Contains("ItemRootTrans/W1001/nameLabel: 圆领T恤", screen);
        }
    }
}
