// Stand-in for NGUI's UIScrollView: dragging moves the panel (its position and clipOffset together) and raises the drag callbacks; no momentum.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onStoppedMoving;
    /// <summary>Raised when a UICenterOnChild under this view starts to centre a child (this app's addition to NGUI).</summary>
    public OnDragNotification onRecenterStarted;

    bool mPressed;
    bool mDragStarted;
    bool mStopPending;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    public bool isDragging
    {
        get { return mPressed && mDragStarted; }
    }

    /// <summary>A finger goes down (true) or up (false) on the view. Letting go after a drag raises onDragFinished, recentres and then, next frame, onStoppedMoving.</summary>
    public void Press(bool pressed)
    {
        if (pressed)
        {
            mPressed = true;
            mDragStarted = false;
            return;
        }
        mPressed = false;
        if (!mDragStarted)
            return;
        mDragStarted = false;
        if (onDragFinished != null)
            onDragFinished();
        foreach (UICenterOnChild center in GetComponentsInChildren<UICenterOnChild>())
        {
            if (center.enabled)
                center.Recenter();
        }
        mStopPending = true;
    }

    /// <summary>The pressed finger moves by delta (panel units); the first move raises onDragStarted.</summary>
    public void Drag(Vector2 delta)
    {
        if (!mPressed)
            return;
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null)
                onDragStarted();
        }
        MoveRelative(new Vector3(delta.x, delta.y, 0f));
    }

    /// <summary>Moves the content back to its start: the panel's position takes the clip offset back.</summary>
    public void ResetPosition()
    {
        UIPanel p = panel;
        if (p != null)
            MoveRelative(new Vector3(p.clipOffset.x, p.clipOffset.y, 0f));
    }

    /// <summary>Brings linked scroll bars in line with the content: none are linked in the stand-in.</summary>
    public void UpdatePosition()
    {
    }

    /// <summary>Moves the panel by delta and its clip region the other way, so the content moves and the view stays.</summary>
    public void MoveRelative(Vector3 delta)
    {
        transform.localPosition = transform.localPosition + delta;
        UIPanel p = panel;
        if (p != null)
            p.clipOffset = new Vector2(p.clipOffset.x - delta.x, p.clipOffset.y - delta.y);
    }

    void LateUpdate()
    {
        if (mStopPending)
        {
            mStopPending = false;
            if (onStoppedMoving != null)
                onStoppedMoving();
        }
    }
}
