/*
 * Panels are built directly on a fresh Engine, with a fresh folder or a reused one for a restart,
 * and then driven by calls, frames and fake touches.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Panel rules the start's taps do not reach: a notice seen once, a licence panel closed, the model's own
/// drag and pinch (ScaleAndRotate, which the code attaches to nothing).</summary>
[Collection("Engine")]
public class PanelTests
{
    /// <summary>
    /// A reused folder keeps the earlier run's stored values, which is how the notice test
    /// restarts.
    /// </summary>
    static string startEngine(string folder = null)
    {
        folder = folder ?? Path.Combine(Path.GetTempPath(), "paneltests-" + Guid.NewGuid().ToString("N"));
        Engine.Init(folder);
        return folder;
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
        // The '|'-separated fields here start with a version, then the text, a link and a button
        // label. This first run marks "v2" as seen in the folder.
        noticePanel().setShow("v2|Sale today|http://shop.example/sale|Go|false");

        // Restarting with the same folder keeps the record of v2, so a repeat of v2 leaves the
        // label empty while the new v3 is shown.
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
        // Unity destroys objects at the end of a frame, so one frame must pass before the panel is
        // gone.
        Engine.Frame();

        // Unity's overloaded == reports a destroyed object as null, while the C# reference itself
        // stays non-null, which is why Assert.Null is not used.
        Assert.True(licence == null);
        Assert.Equal(0, tempUIRoot.transform.childCount);
    }

    [Fact]
    public void AOneFingerDragTurnsTheModelAndAPinchGrowsIt()
    {
        startEngine();
        ScaleAndRotate model = null;
        Engine.LoadScene(() => model = new GameObject("ModelRoot").AddComponent<ScaleAndRotate>());

        // A one-finger move of -90 pixels along x gives a y angle of 90, so the turn is the
        // opposite of the x delta, one degree per pixel.
        Engine.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-90, 0) });
        Engine.Frame();
        Assert.Equal(90f, model.transform.eulerAngles.y, 3);

        // The pinch starts with the fingers 100 apart. They then move to 150 apart, and 150 / 100
        // gives a scale of 1.5.
        Engine.SetTouches(new Touch { position = new Vector2(100, 100) }, new Touch { position = new Vector2(200, 100), phase = TouchPhase.Began });
        Engine.Frame();
        Engine.SetTouches(new Touch { position = new Vector2(100, 100) }, new Touch { position = new Vector2(250, 100), phase = TouchPhase.Moved });
        Engine.Frame();
        // Touches are cleared so no later frame sees this pinch.
        Engine.SetTouches();
        Assert.Equal(1.5f, model.transform.localScale.x, 3);
    }
}
