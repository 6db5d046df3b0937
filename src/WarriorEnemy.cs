using UnityEngine;

/// <summary>
/// Melee enemy that chops when the player is within chopDistance and its facing is within 45
/// degrees of the player. During the attack it moves to exactly chopDistance from the player, shows
/// the sword trail and plays a swing sound inside the chop window, then enables the kodiens
/// collider until the attack ends, after which it goes confused and later re-paths.
/// </summary>
public class WarriorEnemy : MovingEnemy {

	public float chopDistance = 1.3f;
	bool didDamage = false;
	bool didSound = false;
	public float chopStart = 0.3f;
	public float chopEnd = 0.8f;
	public float chopDamage = 0.7f;
	Vector3 attackDestination;
	float attackTime = 0.7f;
	CapsuleCollider kodiensCollider;
	float attackTimer;
	TrailRenderer swordTrail;

	protected override void Awake(){
		base.Awake ();

		hurtSound = audioHandler.goblinHurt;
		kodiensCollider = trans.FindChild("kodiens").GetComponent<CapsuleCollider> ();
		swordTrail = trans.FindChild("Armature").FindChild("Pelvis").FindChild("Stomach").FindChild("Chest").FindChild("Shoulder.R").FindChild("UpperArm.R").FindChild("LowerArm.R").FindChild("Hand.R").FindChild("SwordTrail").GetComponent<TrailRenderer> ();
		swordTrail.enabled = false;
		animator.SetFloat ("rand", Random.Range (-0.2f,1.2f));

	}

	protected override void Update () {
		// Switched off at the start of every Update, so the trail shows only on frames where the
		// chop window turns it back on.
		swordTrail.enabled = false;
		base.Update ();

	}

	protected override void Dead(){
		base.Dead ();
		Destroy (kodiensCollider.gameObject);
		Destroy (trans.FindChild("SlowCol").gameObject);
	}

	protected override void DoStuff(){
		base.DoStuff ();
			
		if(!attacking && distanceFromPlayer <= chopDistance && !confused && !dead){
			
			if(Quaternion.Angle (trans.rotation, Quaternion.LookRotation ( (player.position - trans.position).normalized)) < 45 ){
				attacking = true;
				attackTimer = 0;
				navAgent.updateRotation = false;
				navAgent.Stop ();
				animator.SetBool ("moving",false);
				Quaternion oldRot = trans.rotation;
				trans.LookAt(player.position);
				trans.rotation = Quaternion.Euler(new Vector3(oldRot.eulerAngles.x,trans.rotation.eulerAngles.y,oldRot.eulerAngles.z));
				didSound = false;
				// Offset that places the enemy chopDistance from the player: at distance 1.0 it
				// backs off 0.3 units, and at 1.3 it stays put.
				attackDestination = (trans.position - player.position).normalized * chopDistance - (trans.position - player.position);
				animator.SetBool("attacking",true);
				animator.SetFloat ("rand", Random.Range (0f,1f));
			}


		}

		if(attacking){
			
			// With attackTime 0.7, the trail and sound run from 0.21 s to 0.56 s and the collider
			// turns on at 0.49 s.
			if(attackTimer/attackTime >= chopStart && attackTimer/attackTime <= chopEnd){
				swordTrail.enabled = true;
				if(!didSound){
					audioHandler.PlaySound (audioHandler.goblinSwing[Random.Range(0,audioHandler.goblinSwing.Length)], trans, trans.position,0.7f);
					didSound = true;
				}
			}
			
			if(attackTimer/attackTime >= chopDamage && !didDamage){
				kodiensCollider.enabled = true;
				didDamage = true;
			}
			
			attackTimer += Time.deltaTime;
			navAgent.Move(attackDestination * (Time.deltaTime/attackTime));
			
			if(attackTimer >= attackTime){
				attacking = false;
				confused = true;
				didDamage = false;
				kodiensCollider.enabled = false;
				attackTimer = 0;
				animator.SetBool("attacking",false);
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

	protected override void Damage(float damage, Quaternion direction){
		base.Damage (damage, direction);
		kodiensCollider.enabled = false;
		didDamage = false;
		animator.SetBool ("moving", false);
	}
}
