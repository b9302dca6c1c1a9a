using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class Jobs11Tests
{
    readonly ITestOutputHelper log;
    public Jobs11Tests(ITestOutputHelper log) { this.log = log; }

    [Fact]
    public void Scratch()
    {
        using (AppSession app = new AppSession())
        {
            app.Until(() => Object.FindObjectOfType<FirstYSMgr>() != null);
            log.WriteLine(app.Run("call FirstYSMgr.okBtn_OnClick", "call mainMgr.meBtn_OnClick", "call SetLoginMgr.toregisterBtn_Click", "show"));
            foreach (RegisterYSMgr x in Engine.RootObjects().SelectMany(g => g.GetComponentsInChildren<RegisterYSMgr>(true))) log.WriteLine("all: " + x.name + " " + x.gameObject.activeSelf + " " + (x.transform.parent == null ? "-" : x.transform.parent.name));
            RegisterYSMgr r = Object.FindObjectOfType<RegisterYSMgr>();
            log.WriteLine(r == null ? "null" : r.gameObject.name + " active " + r.gameObject.activeInHierarchy + " self " + r.gameObject.activeSelf);
            for (Transform t = r.transform; t != null; t = t.parent) log.WriteLine(t.name + " " + t.gameObject.activeSelf);
        }
    }
}
