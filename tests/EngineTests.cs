using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class EngineTests
{
    static string startEngine(string folder = null)
    {
        folder = folder ?? Path.Combine(Path.GetTempPath(), "enginetests-" + Guid.NewGuid().ToString("N"));
        Engine.Init(folder);
        return folder;
    }

    [Fact]
    public void TheArResetCoroutineWaitsATenthOfASecondThenShowsTheStopButton()
    {
        startEngine();
        EasyARMgr ar = null;
        Engine.LoadScene(() => ar = new GameObject("EasyARPanel").AddComponent<EasyARMgr>());
        ar.toShow();
        float started = Time.time;

        ar.toReset();
        Assert.False(ar._SurfaceTrackerFrameFilter.enabled);

        Assert.True(Engine.RunUntil(() => ar._SurfaceTrackerFrameFilter.enabled, 5));
        Assert.True(Time.time - started >= 0.1f);
        Assert.True(ar.StopBtn.activeSelf);
        Assert.False(ar.StartBtn.activeSelf);
    }

    static NoticeManger noticePanel()
    {
        NoticeManger notice = null;
        Engine.LoadScene(() => notice = new GameObject("NoticePanel").AddComponent<NoticeManger>());
        return notice;
    }

    [Fact]
    public void ANoticeAlreadySeenIsNotShownAgainAfterARestart()
    {
        string folder = startEngine();
        noticePanel().setShow("v2|Sale today|http://shop.example/sale|Go|false");

        startEngine(folder);
        NoticeManger notice = noticePanel();
        notice.setShow("v2|Sale again|http://shop.example/sale|Go|false");
        Assert.Equal("", notice.NoticeLabel.text);
        notice.setShow("v3|New season|http://shop.example/new|Go|false");
        Assert.Equal("New season", notice.NoticeLabel.text);
    }

    [Fact]
    public void ALicencePanelLoadedFromResourcesIsGoneOnceClosed()
    {
        startEngine();
        GameObject tempUIRoot = new GameObject("tempUIRoot");
        GameObject panel = (GameObject)Object.Instantiate(Resources.Load("UI/LicensePanel"), tempUIRoot.transform);
        LicenseMgr licence = panel.GetComponent<LicenseMgr>();
        licence.toShow();

        licence.toClose();
        Engine.Frame();

        Assert.True(licence == null);
        Assert.Equal(0, tempUIRoot.transform.childCount);
    }

    [Fact]
    public void ACopiedPanelZoomsOnlyItsOwnPicture()
    {
        startEngine();
        LicenseMgr first = null;
        Engine.LoadScene(() => first = new GameObject("LicensePanel").AddComponent<LicenseMgr>());
        LicenseMgr copy = Object.Instantiate(first.gameObject).GetComponent<LicenseMgr>();

        copy.scaleBtn_Click();

        Assert.Same(copy.transform, copy.mainTex.parent);
        Assert.Equal(new Vector3(2, 2, 2), copy.mainTex.localScale);
        Assert.Equal(new Vector3(1, 1, 1), first.mainTex.localScale);
    }

    [Fact]
    public void AOneFingerDragTurnsTheModelAndAPinchGrowsIt()
    {
        startEngine();
        ScaleAndRotate model = null;
        Engine.LoadScene(() => model = new GameObject("ModelRoot").AddComponent<ScaleAndRotate>());

        Engine.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-90, 0) });
        Engine.Frame();
        Assert.Equal(90f, model.transform.eulerAngles.y, 3);

        Engine.SetTouches(new Touch { position = new Vector2(100, 100) }, new Touch { position = new Vector2(200, 100), phase = TouchPhase.Began });
        Engine.Frame();
        Engine.SetTouches(new Touch { position = new Vector2(100, 100) }, new Touch { position = new Vector2(250, 100), phase = TouchPhase.Moved });
        Engine.Frame();
        Engine.SetTouches();
        Assert.Equal(1.5f, model.transform.localScale.x, 3);
    }

    [Fact]
    public void AConfigReplyKeepsTheDefaultsOfTheFieldsItLeavesOut()
    {
        configData config = JsonUtility.FromJson<configData>(
            "{\"code\":\"0\",\"domain\":\"http://127.0.0.1:5000\",\"webip\":[\"127.0.0.1\"],\"webport\":5001}");

        Assert.Equal("http://127.0.0.1:5000", config.domain);
        Assert.Equal(new[] { "127.0.0.1" }, config.webip);
        Assert.Equal(5001, config.webport);
        Assert.Equal(1088, config.faceport);
        Assert.Equal("36", config.update_build);
        Assert.Equal("", config.url_data);
    }
}
