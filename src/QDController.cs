using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// The islands' current states, by island key (such as "0-3").
/// </summary>
public class QDController : SerializedMonoBehaviour
{
    public static QDController Instance;
    public Dictionary<string, string> currnetQDState = new Dictionary<string, string>();

    void Awake()
    {
        Instance = this;
    }
}
