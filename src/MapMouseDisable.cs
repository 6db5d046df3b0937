/*
 * While the pointer is over this UI element, attacks are disabled and the Control animator's
 * inMenu bool is set; both revert on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapMouseDisable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    Stats stats;
    Animator mouseMachine;

    void Awake() {
        stats = GameObject.Find("player").GetComponent<Stats>();
        mouseMachine = GameObject.Find("Control").GetComponent<Animator>();
    }

    /// <summary>
    /// Parameterless overloads forward to the handlers with null, which neither handler reads.
    /// </summary>
    public void OnPointerEnter() {
        OnPointerEnter(null);
    }

    public void OnPointerExit() {
        OnPointerExit(null);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        stats.attackDisabled = true;
        mouseMachine.SetBool("inMenu", true);
    }

    public void OnPointerExit(PointerEventData eventData) {
        stats.attackDisabled = false;
        mouseMachine.SetBool("inMenu", false);
    }
}
