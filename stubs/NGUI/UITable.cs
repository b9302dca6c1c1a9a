// Stand-in for NGUI's UITable: Reposition lays the active children out in rows of `columns` cells, top-left first, each cell as big as its widget.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cell size comes only from each child's own first widget times its scale, so nested widgets take
/// no room, unlike NGUI, which measures the bounds of all of them.
/// </summary>
public class UITable : MonoBehaviour
{
    /// <summary>Cells in a row; 0 puts every child in one row.</summary>
    public int columns;
    public Vector2 padding = Vector2.zero;

    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
                children.Add(child);
        }
        int cols = columns > 0 ? columns : Mathf.Max(children.Count, 1);
        int rows = (children.Count + cols - 1) / cols;
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < children.Count; i++)
        {
            Vector2 size = CellSize(children[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < children.Count; c++)
            {
                Transform child = children[r * cols + c];
                child.localPosition = new Vector3(x + padding.x, -(y + padding.y), child.localPosition.z);
                x += colWidth[c] + padding.x * 2f;
            }
            y += rowHeight[r] + padding.y * 2f;
        }
    }

    static Vector2 CellSize(Transform child)
    {
        UIWidget[] widgets = child.GetComponents<UIWidget>();
        if (widgets.Length == 0)
            return Vector2.zero;
        Vector3 scale = child.localScale;
        return new Vector2(widgets[0].width * scale.x, widgets[0].height * scale.y);
    }
}
