using UnityEngine;

/// <summary>
/// Lunging melee enemy: near the player it locks its rotation, enables the kodiens collider and
/// moves toward the player over attackTime, then goes confused and re-paths once attackTimer passes
/// confuseTime. The collider is disabled again when the lunge ends or the enemy is hit.
/// </summary>
public class VilksEnemy : MovingEnemy {

	Vector3 attackDestination;
	float attackTime = 0.35f;
	float attackLength = 3;
	float attackTimer;

	CapsuleCollider kodiensCollider;
	Vector3 currentTarget;
	Vector3 referenceForward;
	Vector3 referenceRight;

	protected override void Awake(){
		base.Awake ();

		kodiensCollider = trans.FindChild("kodiens").GetComponent<CapsuleCollider> ();
		hurtSound = audioHandler.vilks;

	}

	protected override void Start(){
		base.Start ();
	}

	protected override void Update () {
		base.Update ();

		if(stunned && stunnedBySword){
			// Held at -0.2 while stunned by the sword, so whichever timed phase is running
			// restarts 0.2 s below zero once the stun ends.
			attackTimer = - 0.2f;
		}

	}

	protected override void DoStuff(){
		base.DoStuff ();
		
		// Start attack
		if(navAgent.remainingDistance <= 2.5f && !attacking && distanceFromPlayer <= 3 && !confused && !dead){
			attacking = true;
			attackTimer = 0;
			navAgent.updateRotation = false;
			trans.LookAt(player.position);
			kodiensCollider.enabled = true;
			navAgent.Stop ();
			// Points toward the player; length is attackLength scaled by movementSpeed / 5, so a
			// speed of 5 lunges 3 units. Moving a deltaTime/attackTime share each frame adds up to
			// that full length over 0.35 s.
			attackDestination = (trans.position - player.position).normalized * -attackLength * (movementSpeed/5);
			animator.SetBool("attacking",true);
		}
		
		// Process attack
		if(attacking){

			attackTimer += Time.deltaTime;
			navAgent.Move(attackDestination * (Time.deltaTime/attackTime));

			if(attackTimer >= attackTime){
				attacking = false;
				confused = true;
				attackTimer = 0;
				animator.SetBool("attacking",false);
				kodiensCollider.enabled = false;
				confused = true;
				confuseTimer = 0;

			}

		}

		// still stuck
		if (confused) {
			attackTimer += Time.deltaTime;
			if (attackTimer >= confuseTime) {
				navAgent.updatePosition = true; 
				navAgent.updateRotation = true; 
				navAgent.SetDestination (player.position);
			}
		}
		
	}

	protected override void Dead(){
		base.Dead ();
		Destroy (kodiensCollider.gameObject);
	}
	

	protected override void Damage(float damage, Quaternion direction){
		base.Damage (damage, direction);
		kodiensCollider.enabled = false;
	}

}
