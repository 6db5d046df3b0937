/*
 * Tracks when the object named player is inside this trigger, using the Control animator's
 * insideSmithTrigger bool and stats.inShop.
 */
using UnityEngine;

public class NotifyMouseMachine : MonoBehaviour {

    /// <summary>
    /// Static so SetMenu and UnsetMenu work without an instance; those need at least one Awake to
    /// have run first.
    /// </summary>
    static Animator mouseMachine;
    static Stats stats;

    void Awake() {
        stats = GameObject.Find("player").GetComponent<Stats>();
        mouseMachine = GameObject.Find("Control").GetComponent<Animator>();
    }

    void OnTriggerEnter(Collider other) {
        if (!other.gameObject.name.Equals("player")) return;

        mouseMachine.SetBool("insideSmithTrigger", true);
        stats.inShop = true;
    }

    void OnTriggerExit(Collider other) {
        if (!other.gameObject.name.Equals("player")) return;

        mouseMachine.SetBool("insideSmithTrigger", false);
        stats.inShop = false;
    }

    public static void SetMenu() {
        mouseMachine.SetBool("inMenu", true);
    }

    public static void UnsetMenu() {
        mouseMachine.SetBool("inMenu", false);
    }
}
