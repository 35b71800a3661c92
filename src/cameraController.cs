using DG.Tweening;
using UnityEngine;

public class cameraController : MonoBehaviour
{
    /// <summary>
    /// Camera input on or off (off while a popup is open).
    /// </summary>
    public bool canDo = true;

    public void SetCanDo(bool b)
    {
        canDo = b;
    }

    /// <summary>
    /// Tweens the camera's size and its x, y to the given ones.
    /// </summary>
    public void ChangeFOVAndPosition(float size, Vector3 position, float sizeTime, float moveTime)
    {
        Camera cam = GetComponent<Camera>();
        DOTween.To(() => cam.orthographicSize, s => cam.orthographicSize = s, size, sizeTime);
        DOTween.To(() => transform.position.x, x => transform.position = new Vector3(x, transform.position.y, transform.position.z), position.x, moveTime);
        DOTween.To(() => transform.position.y, y => transform.position = new Vector3(transform.position.x, y, transform.position.z), position.y, moveTime);
    }
}
