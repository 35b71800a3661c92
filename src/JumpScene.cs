using UnityEngine;

/// <summary>
/// The cover shown while the map switches.
/// </summary>
public class JumpScene : MonoBehaviour
{
    public static JumpScene Instance;
    public GameObject cover;

    void Awake()
    {
        Instance = this;
    }

    public void Open()
    {
        cover.SetActive(true);
    }

    public void Close()
    {
        cover.SetActive(false);
    }
}
