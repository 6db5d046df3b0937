/*
 * Whenever the animator enters this state, the cursor switches to the attack texture.
 */
using UnityEngine;

public class MouseAttack : StateMachineBehaviour {

    public Texture2D attack;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Cursor.SetCursor(attack, new Vector2(16, 15), CursorMode.Auto);
    }
}
