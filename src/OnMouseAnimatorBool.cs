/*
 * Hovering this UI element sets its own animator's mouseon bool, disables attacks and sets the
 * Control animator's inMenu bool; leaving the element sets all three back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnMouseAnimatorBool : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    Animator animator;
    Animator mouseMachine;
    Stats stats;

    void Awake() {
        animator = GetComponent<Animator>();
        stats = GameObject.Find("player").GetComponent<Stats>();
        mouseMachine = GameObject.Find("Control").GetComponent<Animator>();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        animator.SetBool("mouseon", true);
        stats.attackDisabled = true;
        mouseMachine.SetBool("inMenu", true);
    }

    public void OnPointerExit(PointerEventData eventData) {
        animator.SetBool("mouseon", false);
        stats.attackDisabled = false;
        mouseMachine.SetBool("inMenu", false);
    }
}
