using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The older screens' main, driven through its buttons as the scene wires them (initListener:
/// every button's tap goes to clickHandler, which routes by the button's name).
/// </summary>
[Collection("Engine")]
public class MainTests
{
    /// <summary>
    /// The scene's "Main Camera" with Global, Constant and main. The scene names the buttons
    /// clickHandler knows, gives the model its body meshes and the baskets their root per sex, and
    /// holds no worn garment (main makes those); the help overlays count as seen. Global's catalogue download goes to a closed port of
    /// this machine.
    /// </summary>
    static main startMain()
    {
        Engine.Init(Path.Combine(Path.GetTempPath(), "maintests-" + Guid.NewGuid().ToString("N")));
        Constant.ClothDataURL = Constant.MatchDataURL = "http://127.0.0.1:9/";
        foreach (string help in new[] { "homehelp", "clothhelp", "bodyhelp", "match1help" })
        {
            Global.savehelpdata(help);
        }
        main m = null;
        Engine.LoadScene(() =>
        {
            GameObject cam = new GameObject("Main Camera");
            cam.AddComponent<Global>();
            cam.AddComponent<Constant>();
            m = cam.AddComponent<main>();
        });
        m.HomeButton.name = "HomeBtn";
        m.matchBtn.name = "MatchBtn";
        m.AddClothButton.name = "AddCloth";
        m.clothwww = m.cube_ku = m.clothCoat = m.clothCoatCopy = m.clothCoatMask = null;
        Constant constant = m.GetComponent<Constant>();
        constant.CreateBasketItemObj.GetComponent<CreateBasketItem>().BasketRoot = sexRoots(constant.CreateBasketItemObj);
        constant.CreateBasketViewObj.GetComponent<ClothBasketShow>().BasketViewRoot = sexRoots(constant.CreateBasketViewObj);
        giveBody(m.Doll);
        Engine.Frame();
        giveBody(m.Doll);
        return m;
    }

    static Transform[] sexRoots(GameObject owner)
    {
        Transform[] roots = { new GameObject("female").transform, new GameObject("male").transform };
        roots[0].SetParent(owner.transform);
        roots[1].SetParent(owner.transform);
        return roots;
    }

    static void giveBody(GameObject doll)
    {
        doll.GetComponent<ModelRoot>().MainBody.AddComponent<SkinnedMeshRenderer>().material = new Material(Shader.Find("Unlit/DoubleTexture"));
        doll.GetComponent<ModelRoot>().MainBody_new.AddComponent<SkinnedMeshRenderer>().material = new Material(Shader.Find("Unlit/DoubleTexture"));
    }

    [Fact]
    public void TheTabButtonsWalkMainThroughItsScreens()
    {
        main m = startMain();
        Assert.Equal(main.MatchState, m.curMainState);
        Assert.True(m.MatchPanel.activeSelf);
        Assert.False(m.Doll.activeSelf);

        UICamera.Click(m.HomeButton);
        Assert.Equal(main.HomeState, m.curMainState);
        Assert.True(m.HomePanel.activeSelf);
        Assert.False(m.MatchPanel.activeSelf);
        Assert.True(m.Doll.activeSelf);
        Assert.NotEqual(0f, m.BasketPanel.transform.localPosition.y);

        UICamera.Click(m.basketBtn);
        Assert.Equal(0f, m.BasketPanel.transform.localPosition.y);
        UICamera.Click(m.basketbackBtn);
        Assert.NotEqual(0f, m.BasketPanel.transform.localPosition.y);

        UICamera.Click(m.bodyBtn);
        Assert.Equal(main.BodyState, m.curMainState);
        Assert.True(m.BodyPanel.activeSelf);
        Assert.True(m.Doll.activeSelf);
        UICamera.Click(m.bodyBtn);
        Assert.Equal(main.HomeState, m.curMainState);
        Assert.False(m.BodyPanel.activeSelf);

        GameObject femaleModel = m.Doll;
        UICamera.Click(m.SexButton);
        Assert.Equal(1, GlobalData.SEX);
        Assert.Equal(1, PlayerPrefs.GetInt("sexhistory"));
        Assert.True(femaleModel == null);
        Assert.True(m.Doll.activeSelf);
        Assert.Equal(main.HomeState, m.curMainState);

        UICamera.Click(m.AddClothButton);
        Assert.Equal(main.ClothState, m.curMainState);
        Assert.True(m.ClothPanel.activeSelf);
        Assert.False(m.HomePanel.activeSelf);
        Assert.False(m.Doll.activeSelf);

        UICamera.Click(m.matchBtn);
        Assert.Equal(main.MatchState, m.curMainState);
        Assert.False(m.ClothPanel.activeSelf);
        Assert.True(m.MatchPanel.activeSelf);

        UICamera.Click(m.SetBtn);
        Assert.Equal(main.SetState, m.curMainState);
        Assert.True(m.SetPanel.activeSelf);
        Assert.False(m.MatchPanel.activeSelf);
    }

    [Fact]
    public void AnOutfitQueuedOnTheOutfitScreenIsDressedAtHomeAndDroppedOnAnyOtherScreen()
    {
        main m = startMain();
        MatchManager matches = FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>();
        matches.curRenderClassList.Add(new UsedItemClss(new GameObject("cloth"), "00"));
        UICamera.Click(m.SetBtn);
        Assert.Empty(matches.curRenderClassList);
        Assert.Equal(1, Global.mainState);

        m = startMain();
        matches = FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>();
        matches.curRenderClassList.Add(new UsedItemClss(new GameObject("cloth"), "00"));
        UICamera.Click(m.HomeButton);
        Assert.Single(matches.curRenderClassList);
        Assert.Equal(4, Global.mainState);
    }
}
