using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The open popups, newest last; camera input stays off while any is open.
/// </summary>
public class PopTipsManager : MonoBehaviour
{
    public static PopTipsManager Instance;
    public List<GameObject> PopupList = new List<GameObject>();
    public bool canEsc = true;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A popup closed: with none left, camera input comes back.
    /// </summary>
    public void Cancle()
    {
        if (PopupList.Count == 0)
        {
            Camera.main.GetComponent<cameraController>().SetCanDo(true);
        }
    }
}
