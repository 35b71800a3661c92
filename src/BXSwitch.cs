using UnityEngine;

/// <summary>
/// The chest type tabs: lists the chosen chest type's items in the current map's areas.
/// </summary>
public class BXSwitch : MonoBehaviour
{
    public static BXSwitch Instance;
    public BxType bxType;

    void Awake()
    {
        Instance = this;
    }

    public void Choose(int type)
    {
        bxType = (BxType)type;
        ReClick();
    }

    public void ReClick()
    {
        GameController.Instance.ShowItems(MonoController.Instance.BxType_typeId[bxType], true);
    }

    public void ReMapClick()
    {
        ReClick();
        GameController.Instance.ReSelectSaved(true);
    }
}
