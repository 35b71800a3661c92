using UnityEngine;
using TMPro;

public class POIVisible : MonoBehaviour {

    /// <summary>
    /// Set in Awake to the most recently awakened instance, so other code can reach this toggle
    /// without a reference.
    /// </summary>
    public static POIVisible Instance;

    public bool isVisible = true;

    public ButtonTrigger buttonTrigger;

    private TranslationText text;

    void Awake() {
        Instance = this;
        text = GetComponentInChildren<TranslationText>();
    }

    // Start is called before the first frame update
    void Start() {
        // The inspector default is applied first; a differing saved preference is then applied
        // through Switch, which updates the label, button and game state together.
        text.ReSetText(isVisible ? "显示标记" : "隐藏标记") ;
        GameController.Instance.SwitchPOIVisible(isVisible);

        // On first run the default is stored; afterwards the saved value wins.
        if (!PlayerPref.HasKey("poiVisible")) {
            PlayerPref.SetBool("poiVisible", isVisible);
        } else {
            if (PlayerPref.GetBool("poiVisible") != isVisible) {
                Switch();
            }
        }
    }

    public void Switch() {
        // Each call flips visibility and keeps the label, button, saved preference and game state
        // in step.
        isVisible = !isVisible;
        text.ReSetText(isVisible ? "显示标记" : "隐藏标记");
        buttonTrigger.Change();
        PlayerPref.SetBool("poiVisible", isVisible);
        GameController.Instance.SwitchPOIVisible(isVisible);
    }

}
