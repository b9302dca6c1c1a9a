// Stand-in for NGUI's UIPanel: a clipping rectangle (centre and size in the panel's space) shifted by clipOffset; nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
    public int depth;
    public Vector2 clipOffset;
    /// <summary>x, y: centre; z, w: size. A size of zero stands for the whole screen.</summary>
    public Vector4 baseClipRegion;

    public Transform cachedTransform
    {
        get { return transform; }
    }

    /// <summary>Bottom-left, top-left, top-right, bottom-right corners of the clipped area in world space.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            float w = baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width;
            float h = baseClipRegion.w > 0f ? baseClipRegion.w : Screen.height;
            float cx = baseClipRegion.x + clipOffset.x;
            float cy = baseClipRegion.y + clipOffset.y;
            return new Vector3[]
            {
                transform.TransformPoint(new Vector3(cx - w / 2f, cy - h / 2f, 0f)),
                transform.TransformPoint(new Vector3(cx - w / 2f, cy + h / 2f, 0f)),
                transform.TransformPoint(new Vector3(cx + w / 2f, cy + h / 2f, 0f)),
                transform.TransformPoint(new Vector3(cx + w / 2f, cy - h / 2f, 0f)),
            };
        }
    }

    /// <summary>Rebuilds the panel's draw calls: nothing to draw in the stand-in.</summary>
    public void Refresh()
    {
    }
}
