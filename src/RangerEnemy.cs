/*
 * Ranged enemy that, once the player is within shotDistance, the object named oneRing is within
 * oneRingRadius and a raycast finds a clear line of sight, halts, turns toward the player and
 * fires one missile during a timed attack. Progress through an attack is attackTimer divided by
 * attackTime, which sets when the bow sound plays and when the missile spawns. Afterwards it
 * enters the confused state and re-paths to the player once attackTimer passes confuseTime.
 */
using UnityEngine;

public class RangerEnemy : MovingEnemy {

	public float shotDistance = 10;
	/// <summary>
	/// Once-per-attack gates: didSound is cleared when an attack starts, didDamage when it ends or
	/// the enemy is hit.
	/// </summary>
	bool didDamage = false;
	bool didSound = false;
	public float soundStart = 0.3f;
	public float chopDamage = 0.7f;
	public float attackTime = 0.7f;
	float attackTimer;
	float moveTime = 0.8f;
	/// <summary>
	/// Starts above moveTime (2 &gt; 0.8), so the first shot needs no wait.
	/// </summary>
	float moveTimer = 2;

	public bool oneRingPresent = true;
	public float oneRingRadius = 20;
	public LayerMask layersToCheck;
	RaycastHit hitInfo;
	public Transform missile;
	Transform oneRing;
	/// <summary>
	/// Stays 0 when oneRingPresent is false, so the ring-radius test then passes whenever
	/// oneRingRadius is positive.
	/// </summary>
	float distanceToOneRing;

	protected override void Awake(){
		base.Awake ();

		hurtSound = audioHandler.goblinHurt;
		animator.SetFloat ("rand", Random.Range (-0.2f,1.2f));

		if(oneRingPresent){
			oneRing = GameObject.Find ("oneRing").transform;
		}

	}

	protected override void Update () {
		base.Update ();
	}

	protected override void Dead(){
		base.Dead ();
		Destroy (trans.FindChild("SlowCol").gameObject);
		Destroy (trans.FindChild("Armature").FindChild("Pelvis").FindChild("Stomach").FindChild("arrow").gameObject);
		Destroy (trans.FindChild("Armature").FindChild("Pelvis").FindChild("Stomach").FindChild("arrow2").gameObject);
	}

	protected override void DoStuff(){
		base.DoStuff ();

		moveTimer += Time.deltaTime;

		if(oneRingPresent){
			distanceToOneRing = Vector3.Distance (oneRing.position, trans.position);
		}
			
		// CanSeePlayer comes last in the condition, so the raycast runs only when every cheaper
		// test already passed.
		if(!attacking && distanceFromPlayer <= shotDistance && !confused && !dead && distanceToOneRing < oneRingRadius && moveTimer > moveTime && CanSeePlayer ()){
			
			attacking = true;
			attackTimer = 0;
			navAgent.updateRotation = false;
			navAgent.Stop ();
			animator.SetBool ("moving",false);
			// Turn by yaw only: LookAt may tilt the body, so the old x and z angles are put back.
			Quaternion oldRot = trans.rotation;
			trans.LookAt(player.position);
			trans.rotation = Quaternion.Euler(new Vector3(oldRot.eulerAngles.x,trans.rotation.eulerAngles.y,oldRot.eulerAngles.z));
			didSound = false;
			animator.SetBool("attacking",true);
			animator.SetFloat ("rand", Random.Range (0f,1f));

		}

		if(attacking){
			
			Quaternion oldRot = trans.rotation;
			trans.LookAt(player.position);
			trans.rotation = Quaternion.Euler(new Vector3(oldRot.eulerAngles.x,trans.rotation.eulerAngles.y,oldRot.eulerAngles.z));

			// With the defaults (0.3 and 0.7 of a 0.7 s attack), the bow sound plays at 0.21 s and
			// the missile spawns at 0.49 s.
			if(attackTimer/attackTime >= soundStart && !didSound){
				audioHandler.PlaySound (audioHandler.goblinBow[Random.Range(0,audioHandler.goblinBow.Length)], trans, trans.position, 1.2f);
				didSound = true;
			}
			
			if(attackTimer/attackTime >= chopDamage && !didDamage){
				// Spawned one unit up, then pushed 0.5 forward along its own facing so it starts
				// ahead of the body.
				Transform missileTrans = (Transform)Instantiate (missile, trans.position + Vector3.up, trans.rotation);
				missileTrans.Translate(Vector3.forward * 0.5f,Space.Self);
				Missile missileScript = missileTrans.GetComponent<Missile> ();
				missileScript.damage = attackDamage;
				missileScript.piercesLeft = 0;
				missileScript.speed = 9;
				missileScript.missileFloatingHeight = 1f;
				missileScript.piercesLeft = 0;
				missileScript.timeLeft = 3;
				missileScript.sphereCastRadius = 0.2f;
				missileTrans.FindChild ("tracer").GetComponent<TrailRenderer> ().material.SetColor ("_TintColor", new Color (1, 0, 0, 0.4f));
				missileTrans.FindChild ("tracer").GetComponent<TrailRenderer> ().startWidth = 0.1f;
				missileTrans.FindChild ("tracer").GetComponent<TrailRenderer> ().time = 0.5f;
				missileTrans.gameObject.name = "enemyArrow";
				didDamage = true;
			}

			attackTimer += Time.deltaTime;
			
			if(attackTimer >= attackTime){
				attacking = false;
				confused = true;
				didDamage = false;
				attackTimer = 0;
				animator.SetBool("attacking",false);
				confused = true;
				confuseTimer = 0;

				// Beyond 5 units, resetting moveTimer adds a moveTime wait before the next shot.
				if(distanceFromPlayer > 5){
					moveTimer = 0;
				}

			}
			
		}

		// still stuck
		if (confused) {
			// attackTimer was zeroed when the attack ended and now times the confused phase.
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
		didDamage = false;
		animator.SetBool ("moving", false);
	}



	bool CanSeePlayer(){
		Ray ray = new Ray (trans.position + Vector3.up,(player.position+Vector3.up) - (trans.position + Vector3.up));
		Physics.Raycast (ray, out hitInfo, Mathf.Infinity, layersToCheck);

		// A ray that hits nothing in layersToCheck counts as a clear view; a hit counts only if
		// its object is named player.
		if(hitInfo.collider == null){
			return true;
		} else if(hitInfo.collider.gameObject.name == "player"){
			return true;			
		} else {
			return false;
		}

	}

}
