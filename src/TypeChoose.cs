using UnityEngine;

/// <summary>
/// The item type tabs: lists the chosen type's items in the current map's areas.
/// </summary>
public class TypeChoose : MonoBehaviour
{
    public static TypeChoose Instance;
    public MonoType monoType;

    void Awake()
    {
        Instance = this;
    }

    public void Choose(int type)
    {
        monoType = (MonoType)type;
        ReClicked();
    }

    public void ReClicked()
    {
        GameController.Instance.ShowItems(MonoController.Instance.MonoType_typeId[monoType], false);
    }

    public void ReMapClicked()
    {
        ReClicked();
        GameController.Instance.ReSelectSaved(false);
    }
}
