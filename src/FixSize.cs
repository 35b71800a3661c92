using UnityEngine;

/// <summary>
/// Keeps a marker's size on screen: its scale follows the camera's size.
/// </summary>
public class FixSize : MonoBehaviour
{
    public float sizeDelta = 1;
    public float baseSize = 1024;

    void LateUpdate()
    {
        transform.localScale = Vector3.one * (sizeDelta * Camera.main.orthographicSize / baseSize);
    }
}
