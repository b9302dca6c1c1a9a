using UnityEngine;

/// <summary>
/// The weather strip above the outfit grid; it has room only in the two-column layout.
/// </summary>
public class WeatherShow : MonoBehaviour
{
    public void Show(bool isshow)
    {
        this.gameObject.SetActive(isshow);
    }
}
