/*
 * Checks tutorials and help, the share consent and share strip, the AR panel with its recording,
 * the admin tools' render-info file and price copy, and how long toasts stay. All of it runs
 * through AppSession commands and the "show" dump. Consented here only passes the consent panel
 * and leaves the body sliders closed. The admin-tools test reads the written render file into
 * RenderData.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Serializable with public fields, because JsonUtility.FromJson fills only fields like these.
/// </summary>
[System.Serializable]
public class RenderData
{
    public string sex;
    public int clothcount;
    /// <summary>
    /// Total renders across all sizes, while clothcount counts the cloths.
    /// </summary>
    public int count;
    /// <summary>
    /// Pipe-separated entries, the first beginning with the item number, size index and flags.
    /// </summary>
    public List<string> renderinfolist;
}

/// <summary>Tutorials and help, share, AR, the admin tools, and the toasts and dialogs, through the scene the start builds.</summary>
[Collection("Engine")]
public class Jobs15Tests
{
    static AppSession Consented()
    {
        AppSession app = new AppSession();
        Assert.True(app.Until(() => Object.FindObjectOfType<FirstYSMgr>() != null));
        app.Run("call FirstYSMgr.okBtn_OnClick");
        return app;
    }

    [Fact]
    public void TheGoodsTutorialShowsOnceAndTheMatchTutorialAtTheNextLaunch()
    {
        using (AppSession app = Consented())
        {
            Assert.Contains("[TutorialMgr]", app.Run("call mainMgr.goodsBtn_OnClick", "show"));
            Assert.True(FindObjMgr.getConstantMgr()._tutorialMgr.Goods.activeSelf);
            // The tutorial is marked as seen under a key that includes the current help version.
            Assert.Equal("true", PlayerPrefs.GetString("goodshelp" + ConstantMgr.curHelpVersion));
            // Once closed, a second goods visit does not show it again.
            Assert.DoesNotContain("[TutorialMgr]", app.Run("call TutorialMgr.ClosehelpBtn_OnClick", "call mainMgr.goodsBtn_OnClick", "show"));

            app.Launch();
            Assert.True(app.Until(() => Object.FindObjectOfType<TutorialMgr>() != null, 5));
            // At the next launch the match tutorial is shown instead, and the goods one stays
            // hidden.
            Assert.True(FindObjMgr.getConstantMgr()._tutorialMgr.Match.activeSelf);
            Assert.False(FindObjMgr.getConstantMgr()._tutorialMgr.Goods.activeSelf);
        }
    }

    [Fact]
    public void TheOlderScreensClothHelpShowsTheFirstTimeOnly()
    {
        using (AppSession app = new AppSession())
        {
            Assert.Contains("[HelpPanelManager]", app.Run("call main.Cloth_OnClick", "show"));
            HelpPanelManager help = FindObjMgr.getConstant().HelpPanel.GetComponent<HelpPanelManager>();
            Assert.True(help.Clothhelp.activeSelf);
            // The older help stores the help version under its own key; the second visit below
            // checks that it does not show again.
            Assert.Equal(Constant.curHelpVersion, PlayerPrefs.GetString("help_clothhelp"));
            app.Run("call HelpPanelManager.ClosehelpBtn_OnClick");
            Assert.False(help.Clothhelp.activeInHierarchy);

            app.Run("call main.Home_OnClick", "call main.Cloth_OnClick");
            Assert.False(help.Clothhelp.activeInHierarchy);
        }
    }

    [Fact]
    public void SharingAsksOnceThenOpensThePanelAndStartsThePlatformsAtEveryLaunch()
    {
        using (AppSession app = Consented())
        {
            string screen = app.Run("call ShareMgr.toShow", "show");
            Assert.Contains("_popTipMgr/titleLabel: 请问你是否同意使用第三方分享功能？", screen);
            Assert.DoesNotContain("[ShareMgr]", screen);
            // Until the question is answered, the panel stays closed and nothing is stored.
            Assert.False(PlayerPrefs.HasKey("sharetip"));

            screen = app.Run("call PopTipMgr.okBtn_click", "show");
            Assert.Contains("[ShareMgr]", screen);
            Assert.DoesNotContain("[PopTipMgr]", screen);
            Assert.True(PlayerPrefs.HasKey("sharetip"));
            // Agreeing stores sharetip, opens the panel and starts the platforms.
            Assert.True(FindObjMgr.getConstantMgr()._shareDemo.IsInit);
            // Choosing a platform closes the share panel.
            Assert.DoesNotContain("[ShareMgr]", app.Run("call ShareMgr.wechatBtn_click", "show"));
            // Once agreed, the panel opens at once.
            Assert.Contains("[ShareMgr]", app.Run("call ShareMgr.toShow", "show"));

            // The older screens' share strip offers every background for sharing.
            app.Run("click shareBgBtn");
            SharePanelManager strip = Object.FindObjectOfType<SharePanelManager>();
            BgItemonClick[] items = strip.Root.GetComponentsInChildren<BgItemonClick>();
            Assert.Equal(8, items.Length);
            // All eight tiles carry button index 1, and tile 7 shows BgTexture[7].
            Assert.All(items, i => Assert.Equal(1, i.BtnIdex));
            Assert.Equal(strip.BgTexture[7], items[7].curUITexture.mainTexture);

            app.Launch();
            // Because sharetip is stored, every later launch starts the platforms without asking.
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr()._shareDemo.IsInit, 5));
        }
    }

    [Fact]
    public void TheARPanelTracksResetsRecordsAndCloses()
    {
        using (AppSession app = new AppSession())
        {
            Assert.Contains("[EasyARMgr]", app.Run("call EasyARMgr.toShow", "show"));
            EasyARMgr ar = Object.FindObjectOfType<EasyARMgr>();
            Assert.True(ar._SurfaceTrackerFrameFilter.enabled);
            Assert.True(ar.StopBtn.activeSelf);
            Assert.False(ar.StartBtn.activeSelf);

            app.Run("call EasyARMgr.resetBtn_click");
            // A reset leaves tracking on.
            Assert.True(app.Until(() => ar._SurfaceTrackerFrameFilter.enabled, 1));

            string screen = app.Run("call ARVideoMgr.toShow", "call EasyARMgr.toclose", "wait 1", "show");
            Assert.Contains("[ARVideoMgr]", screen);
            Assert.DoesNotContain("[EasyARMgr]", screen);
            ARVideoMgr video = Object.FindObjectOfType<ARVideoMgr>();
            Assert.InRange(video.TimeSprite.width, 400, 560);
            // Opening the recording switches tracking off and swaps the stop button for start.
            Assert.False(ar._SurfaceTrackerFrameFilter.enabled);
            Assert.True(ar.StartBtn.activeSelf);
            // The recording's end (8 s) brings the AR panel back.
            Assert.True(app.Until(() => ar.gameObject.activeSelf));
            Assert.DoesNotContain("[ARVideoMgr]", app.Run("call ARVideoMgr.toClose", "show"));
        }
    }

    [Fact]
    public void TheAdminToolsWriteTheRenderInfoFileAndCopyTheShopsPricesIntoTheCatalogue()
    {
        using (AppSession app = new AppSession())
        {
            string data = Path.Combine(app.Data, "tool");
            AppStart.LaunchTool("getRenderInfo", app.Server.Base, data);
            string file = Path.Combine(data, "StreamingAssets", "renderdata_male.txt");
            Assert.True(app.Until(() => File.Exists(file)));
            updatePriceMgr prices = AppStart.LaunchTool("updatePriceMgr", app.Server.Base, data).GetComponent<updatePriceMgr>();
            // Waits for the price tool to reach its finish state before reading the catalogue.
            Assert.True(app.Until(() => prices.curState == updatePriceMgr.finishState));
            // The catalogue as the app lists it now carries the shop's prices.
            string reply = null;
            // Lists the male catalogue's first page through the app's own API call.
            NordedexApi.getInstance(prices).clothesData("male", 1, string.Empty, r => reply = r);
            Assert.True(app.Until(() => reply != null));
            DeClothesData catalogue = JsonUtility.FromJson<DeClothesData>(reply);
            Assert.Equal("69", catalogue.data.First(c => c.itemno == "M2001").price);
            Assert.Equal("199", catalogue.data.First(c => c.itemno == "M2002").price);

            // One render of each size of each cloth of the list.
            RenderData info = JsonUtility.FromJson<RenderData>(File.ReadAllText(file));
            Assert.Equal("male", info.sex);
            Assert.Equal(catalogue.data.Count, info.clothcount);
            // One render per size of each listed cloth.
            Assert.Equal(catalogue.data.Sum(c => c.clothesSizeList.Count), info.count);
            Assert.StartsWith("M2001_0_1|M2001|0|0|1|0|", info.renderinfolist[0]);
        }
    }

    [Fact]
    public void ASecondToastStaysForItsOwnTime()
    {
        using (AppSession app = new AppSession())
        {
            // An empty search is told, and told again a second later.
            app.Run("call mainMgr.goodsBtn_OnClick", "call GoodsMgr.searchBtn_OnClick", "call GoodsSearchMgr.submit_search", "wait 1", "call GoodsSearchMgr.submit_search", "wait 1.4");
            // The second empty search came 1 s after the first; 1.4 s later its toast is still
            // shown.
            Assert.Contains("_toastMgr/mainLabel: 请输入搜索内容", app.Run("show"));
            // One more second and the toast is gone.
            Assert.DoesNotContain("_toastMgr/mainLabel", app.Run("wait 1", "show"));
        }
    }
}
