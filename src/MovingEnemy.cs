/*
 * Base behaviour for an enemy that chases the player with a NavMeshAgent. Each frame while it is
 * alive it marks the player's stats as under attack. When not stunned or dead it runs DoStuff,
 * which steers toward the player. A sword trigger or Missile.OnProjectileEnter calls Damage, which
 * rolls the damage, may stun the enemy with a knockback, and updates its health bar. Update then
 * plays out the stun, and once health reaches zero, Dead pays out coins and XP and starts the sink
 * and removal.
 */
using UnityEngine;

public class MovingEnemy : MonoBehaviour {
	public float maxHealth;
	protected float health;
	
	public Transform particleHurt;
	
	protected Camera2 mainCameraScript;
		
	protected Animator animator;
	
	protected AudioHandler audioHandler;
	
	protected Transform trans;
	protected Transform player;
	
	protected Stats stats;
	
	public float xpPerKill = 10;
	
	protected float distanceFromPlayer;
	
	protected bool attacking;
	protected bool confused;
	public float confuseTime = .4f;
	protected float confuseTimer;
	
	protected UnityEngine.NavMeshAgent navAgent;
	
	// reaction rate
	private float navAgentUpdateTime = .2f;
	private float navAgentUpdateTimer;
	
	public float attackDamage = 20;
	public float movementSpeed = 5f;
	public float angularSpeed = 360f;
	
	protected float currentSteer;
	/// <summary>
	/// Rotation from the last frame, used to work out how fast the enemy is turning for the steer
	/// parameter.
	/// </summary>
	protected Quaternion lastAngle;
	
	public bool stubborn = false;
	public bool resistsArrows = false;
	
	protected bool stunned = false;
	/// <summary>
	/// True when the last hit came from the sword and false for missiles; it decides stun strength
	/// and what happens when the stun ends.
	/// </summary>
	protected bool stunnedBySword = false;
	protected float stunDuration;
	protected float currentStunDuration;
	protected Vector3 stunMove;
	
	protected bool dead;
	
	
	protected float deathSinkTimeOut = 3f;
	protected float deathSinkSpeed = .3f;
	protected float deathSinkingTimeOut = .3f;
	public int minCoins = 1;
	public int maxCoins = 2;
	
	public Transform coin;
	
	public Transform healthbar;
	private EnemyHealthBar healthbarScript;
	protected AudioClip[] hurtSound;
	public float hurtSoundPitch = .7f;
	
	
	private float soundTimer;
	
	protected virtual void Awake () {
		animator = gameObject.GetComponent<Animator>();
		mainCameraScript = GameObject.Find("Main Camera").GetComponent<Camera2>();
		
		trans = gameObject.transform;
		
		player = GameObject.Find("player").transform;
		stats = player.GetComponent<Stats>();
		
		audioHandler = GameObject.Find("AudioHandler").GetComponent<AudioHandler>();
		
		navAgent = gameObject.GetComponent<UnityEngine.NavMeshAgent>();
		
		// The healthbar field holds a prefab until here and the spawned instance after, so it must
		// be assigned in the inspector.
		healthbar = (Transform)Instantiate(healthbar, trans.position, Quaternion.identity);
		healthbarScript = healthbar.GetComponent<EnemyHealthBar>();
		healthbarScript.target = trans;
	}
	
	protected virtual void Start () {
		currentSteer = 0;
		
		health = maxHealth;
		navAgent.speed = movementSpeed;
		navAgent.angularSpeed = angularSpeed;
	}
	
	protected virtual void Update () {
		if (!dead) {
			stats.underAttack = true;
		}
		navAgentUpdateTimer += Time.deltaTime;
		soundTimer += Time.deltaTime;
		
		if (!stunned && !dead) {
			DoStuff();
		}
		else {
			if (stunned) {
				navAgent.Move(stunMove * Time.deltaTime * 2);
				// When the stun ends, a sword hit leaves the enemy confused so it turns toward the
				// player first, while any other hit sends it straight back to chasing.
				if (currentStunDuration >= stunDuration) {
					stunned = false;
					animator.SetBool("hit", false);
					if (stunnedBySword) {
						confused = true;
						confuseTimer = 0;
						
					}
					else {
						navAgent.SetDestination(player.position);
						navAgent.updateRotation = true;
						navAgent.enabled = false;
						navAgent.enabled = true;
						animator.SetBool("moving", true);
					}
					
					if (dead) {
						navAgent.enabled = false;
					}
				}
				
				// Knockback dies away at rate 7 while it is applied at twice its value per second.
				stunMove = Vector3.Lerp(stunMove, Vector3.zero, Time.deltaTime * 7);
				currentStunDuration += Time.deltaTime;
			}
			
			if (dead) {
				deathSinkingTimeOut -= Time.deltaTime;
				// The body waits 0.3 s before it starts to sink, and is removed 3 s after death.
				if (deathSinkingTimeOut <= 0) {
					trans.Translate(0, -deathSinkSpeed * Time.deltaTime, 0);
				}
				
				deathSinkTimeOut -= Time.deltaTime;
				if (deathSinkTimeOut <= 0) {
					Destroy(gameObject);
				}
			}
		}
		
		if (health <= 0 & !dead) {
			Dead();
		}
	}
	
	protected virtual void DoStuff () {
		distanceFromPlayer = Vector3.Distance(trans.position, player.position);
		
		// when released when too close, have to angerout first
		if (confused) {
			confuseTimer += Time.deltaTime;
			trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(player.position - trans.position), (angularSpeed / 2) * Time.deltaTime);
			
			if (confuseTimer > confuseTime) {
				animator.SetBool("moving", true);
				confused = false;
				navAgent.SetDestination(player.position);
				navAgent.updateRotation = true;
				navAgent.updatePosition = true;
				
				navAgent.enabled = false;
				navAgent.enabled = true;
			}
		}
		
		// wait until attack has to stop before cancelling movement
		if (!attacking && !confused && navAgentUpdateTimer > navAgentUpdateTime) {
			navAgent.destination = player.position;
			navAgentUpdateTimer = 0;
		}

		if (Time.deltaTime > 0) {
			// Yaw change per frame divided by deltaTime and 360 gives turns per second, e.g. 3.6
			// degrees in 0.02 s is 180 degrees per second, or 0.5, smoothed at rate 10 per second.
			currentSteer = Mathf.Lerp(currentSteer, Mathf.DeltaAngle(lastAngle.eulerAngles.y , trans.rotation.eulerAngles.y) / Time.deltaTime / 360, Time.deltaTime * 10);
			
			animator.SetFloat("steer", currentSteer);
		}
	
		if (trans.rotation != lastAngle) {
			lastAngle = trans.rotation;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.name == "swordTrigger") {
			stunnedBySword = true;
			// The vector from the sword's parent to the enemy becomes the knockback direction,
			// pushing the enemy away from the attacker.
			Vector3 sPos = other.gameObject.transform.parent.position;
			sPos = trans.position - sPos;
			if (!stubborn) {
				trans.LookAt(other.gameObject.transform.parent.position + new Vector3(0, 0, .7f));
			}
			
			Damage(stats.currentDamage, Quaternion.LookRotation(sPos));
			mainCameraScript.Shake(.15f, 10, .45f);
		}
	}
	public void OnProjectileEnter (Missile other) {
		if (other.destroyed) {
			return;
		}
		
		// A missile that pierces skips enemies it has already hit.
		for (int i = 0; i < other.wolvesHit.Count; i++) {
			if (other.wolvesHit[i] == trans) {
				return;
			}
		}
		
		stunnedBySword = false;
		Damage(other.damage, other.gameObject.transform.rotation);
		// Each enemy hit uses one pierce; with none left, the missile is flagged and destroyed.
		if (other.piercesLeft > 0) {
			other.piercesLeft--;
			other.wolvesHit.Add(trans);
		}
		else {
			other.destroyed = true;
			Destroy(other.gameObject);
		}
		
		if (!stubborn) {
			trans.LookAt(player.position);
		}
		mainCameraScript.Shake(.15f, 10, .3f);
	}
	
	protected virtual void Dead () {
		// Random.Range on ints leaves out the upper bound, hence the +1.
		int rand = Random.Range(minCoins, maxCoins + 1);
		
		// The bound rand % 6 is worked out again each pass while rand goes down and i goes up. For
		// example, rand 2 spawns one coin at its prefab value and leaves rand 1. The last block
		// then spawns a coin worth 1.
		for (int i = 0; i < rand % 6; rand--, i++) {
			Instantiate(coin, trans.position + Vector3.up, Quaternion.identity);
		}
		
		if (rand > 12) {
			for (int i = 0; i < 2; i++) {
				Transform thisCoin = (Transform)Instantiate(coin, trans.position + Vector3.up, Quaternion.identity);
				thisCoin.GetComponent<CoinScript>().value = 6;
				rand -= 6;
			}
		}
		
		
		if (rand > 0) {
			Transform thisCoin = (Transform)Instantiate(coin, trans.position + Vector3.up, Quaternion.identity);
			thisCoin.GetComponent<CoinScript>().value = rand;
		}
		
		dead = true;
		
		stats.enemiesSlain++;
		GameObject.Find("UIHandler").GetComponent<UIHandler>().UpdateEnemiesSlain();
		
		
		navAgent.Stop();
		
		stats.charTotalXP += xpPerKill;
		stats.RecalculateXP();
		
		attacking = false;
		confused = false;
		
		// Turning off the collider stops further sword or missile hits on the corpse.
		gameObject.GetComponent<BoxCollider>().enabled = false;
		
		trans.FindChild("MapBlip").gameObject.SetActive(false);
		
		animator.SetTrigger("dead");
		Destroy(healthbar.gameObject, .5f);
		
		foreach (Transform child in gameObject.transform) {
			child.gameObject.layer = 0;
		}
	}
	
	protected virtual void Damage (float damage, Quaternion direction) {
		bool crit = false;
		bool badcrit = false;
		
		// Damage is scaled by a random factor from 0.8 to 1.2.
		damage *= 1 + Random.Range(-.2f, .2f);
		
		// A crit can only roll on a hit that would not kill. A second roll at the same chance
		// doubles it again, making four times the damage.
		if (Random.Range(0f,1f) < stats.currentCritChance && damage < health) {
			damage *= 2;
			crit = true;
			if (Random.Range(0f, 1f) < stats.currentCritChance) {
				damage *= 2;
				badcrit = true;
			}
		}
		
		health -= damage;
		PlayHurt();
		
		// Sword hits always stagger the enemy, and missile hits stagger it unless resistsArrows is
		// set.
		if ( (!resistsArrows && !stunnedBySword) || stunnedBySword) {
			animator.SetBool("hit", true);
			
			// Stun lasts 0.2 s plus a fifth of the fraction of max health taken, held between 0.2
			// and 0.4. For example, 50 damage on 100 max health gives 0.3 s.
			stunDuration = .2f + damage / maxHealth * .2f;
			stunDuration = Mathf.Clamp(stunDuration, .2f, .4f);
			
			currentStunDuration = 0;
			// Knockback points along the hit direction with length twice the stun duration, and is
			// five times stronger from the sword.
			stunMove = direction * Vector3.forward * stunDuration * 2;
			if (stunnedBySword) {
				stunMove *= 5;
			}
			navAgent.Stop();
			stunned = true;
			attacking = false;
			confused = false;
			animator.SetBool("attacking", false);
		}
		
		Transform particleHurtNew = (Transform)Instantiate(particleHurt, trans.position, Quaternion.identity);
		particleHurtNew.Translate(0, .5f, 0);
		Destroy(particleHurtNew.gameObject, .5f);
		
		healthbarScript.UpdateBar(health, maxHealth, damage, crit, badcrit);
	}
	
	private void PlayHurt () {
		// Hurt sounds play at most once every 0.6 s, however often the enemy is hit.
		if (soundTimer > .6f) {
			audioHandler.PlaySound(hurtSound[Random.Range(0, hurtSound.Length)], null, trans.position, hurtSoundPitch);
			
			soundTimer = 0;
		}
	}
	
	public void Step () {
		audioHandler.PlaySound(audioHandler.step, trans, trans.position, 1);
	}
}
