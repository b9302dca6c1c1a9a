// Stand-in for NGUI's UICenterOnChild: centring a child moves the scroll view's panel at once; onFinished runs on the next frame, as NGUI's spring ends.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnFinished();

    /// <summary>Called when a centring ends; the value at the time centring starts is the one called, as in NGUI.</summary>
    public OnFinished onFinished;

    GameObject mCenteredObject;
    OnFinished mPending;
    bool mFinishPending;

    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    void OnEnable()
    {
        Recenter();
    }

    /// <summary>Centres the active child nearest to the middle of the panel.</summary>
    public void Recenter()
    {
        UIScrollView view = GetComponentInParent<UIScrollView>();
        if (view == null || view.panel == null)
            return;
        Vector3[] corners = view.panel.worldCorners;
        Vector3 middle = (corners[0] + corners[2]) * 0.5f;
        Transform closest = null;
        float best = float.MaxValue;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeInHierarchy)
                continue;
            float d = Vector3.Distance(child.position, middle);
            if (d < best)
            {
                best = d;
                closest = child;
            }
        }
        if (closest != null)
            CenterOn(closest);
    }

    /// <summary>Makes target the centred object; under a scroll view, the panel moves to bring it to the middle.</summary>
    public void CenterOn(Transform target)
    {
        if (target == null)
            return;
        mCenteredObject = target.gameObject;
        UIScrollView view = GetComponentInParent<UIScrollView>();
        if (view != null && view.panel != null)
        {
            if (view.onRecenterStarted != null)
                view.onRecenterStarted();
            Transform panelTrans = view.panel.cachedTransform;
            Vector3[] corners = view.panel.worldCorners;
            Vector3 middle = (corners[0] + corners[2]) * 0.5f;
            Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(middle);
            offset.z = 0f;
            view.MoveRelative(-offset);
        }
        mPending = onFinished;
        mFinishPending = true;
    }

    void Update()
    {
        if (mFinishPending)
        {
            mFinishPending = false;
            OnFinished done = mPending;
            mPending = null;
            if (done != null)
                done();
        }
    }
}
