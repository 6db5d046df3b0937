/*
 * Moves a projectile forward each frame while holding it at a set height above the terrain, and
 * casts along the path it covered that frame. A ray against collisonLayerMask ends its flight in
 * Collide. A sphere cast against enemyMask is passed to HitEnemies: a friendly missile damages
 * enemies through MovingEnemy.OnProjectileEnter, and a hostile one hurts the player or is turned
 * back by a sword trigger. After being turned back it becomes friendly and Brake slows and tips it
 * until its short lifetime runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class Missile : MonoBehaviour {
	/// <summary>
	/// Set by MovingEnemy.OnProjectileEnter once the missile is used up, so other hits from the
	/// same sphere cast don't land before the deferred Destroy runs.
	/// </summary>
	public bool destroyed;
	public bool friendly = false;
	private bool braking = false;
	public int piercesLeft;
	public float damage;
	public float timeOut = 1;
	public float speed;
	public float sphereCastRadius = 0.7f;
	public Transform prop;
	public Transform propSplit;
	private Transform trans;
	public float timeLeft;
	private float currentFloatHeight = 1;
	private RaycastHit hitInfoTerrain;
	public float missileFloatingHeight = 1;
	public LayerMask collisonLayerMask;
	public LayerMask enemyMask;
	private Ray movement;
	private float movementDistance;
	
	private RaycastHit hitInfoCollison;
	private RaycastHit[] hitInfoEnemy;
	
	/// <summary>
	/// Enemies already hit by a piercing missile, so it damages each one only once.
	/// </summary>
	public List<Transform> wolvesHit;
	private Vector3 lastPosition;
	
	private AudioHandler audioHandler;
	
	void Awake () {
		trans = transform;
		timeLeft = timeOut;
		
		audioHandler = GameObject.Find("AudioHandler").GetComponent<AudioHandler>();
		wolvesHit = new List<Transform>();
	}
	
	void Start () {
		lastPosition = trans.position;
		// The first step is a fixed 0.3 units along the missile's facing, cast the same way as in
		// Update so anything right at the spawn point is still hit.
		trans.Translate(Vector3.forward * 0.3f, Space.Self);
		movement = new Ray(lastPosition, trans.forward);
		movementDistance = Vector3.Distance(lastPosition, trans.position);
		
		if (Physics.Raycast(movement, out hitInfoCollison, movementDistance, collisonLayerMask.value)) {
			Collide();
		}
	
		hitInfoEnemy = Physics.SphereCastAll(movement, sphereCastRadius, movementDistance, enemyMask.value);
		HitEnemies();
	}
	
	void Update () {
		if (braking) {
			Brake();
		}
	
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			// Destroy is deferred, so the rest of this frame's movement and casts still run.
			Destroy(gameObject);
		}
		
		lastPosition = trans.position;
		 
		Vector3 calc = Vector3.zero;
		// Measures the height above layer 8 only, up to 5 units below the missile.
		Physics.Raycast (trans.position,  Vector3.down, out hitInfoTerrain, 5, 1 << 8);
		currentFloatHeight = hitInfoTerrain.distance;

		// Vertical correction is proportional to the height error, e.g. float height 1, measured
		// 1.5, deltaTime 0.02 gives (1 - 1.5) * 0.02 * 12 = -0.12.
		calc.y += (missileFloatingHeight - currentFloatHeight) * Time.deltaTime * 12;
		calc.x = trans.forward.x * speed * Time.deltaTime;
		calc.z = trans.forward.z * speed * Time.deltaTime;
		
		trans.Translate(calc, Space.World);
		
		// The ray points from last frame's position to the new one and is only as long as that
		// step, so objects passed between frames are still hit.
		movement = new Ray(lastPosition, (lastPosition - trans.position) * -1);
		movementDistance = Vector3.Distance(lastPosition, trans.position);
		
		if (Physics.Raycast(movement, out hitInfoCollison, movementDistance, collisonLayerMask.value)) {
			Collide();
		}
		
		hitInfoEnemy = Physics.SphereCastAll(movement, sphereCastRadius, movementDistance, enemyMask.value);
		HitEnemies();
	}
	
	private void Collide () {
		trans.position = hitInfoCollison.point;
		
		Transform propNew;
		if (hitInfoCollison.collider.gameObject.tag == "egle") {
			// Pitch is the inverse of the model's Y scale, so larger missiles sound lower.
			audioHandler.PlaySound(audioHandler.lapas[Random.Range(0, audioHandler.lapas.Length)], null, transform.position, 1 / trans.FindChild("model").localScale.y);
		}
		else {
			Transform parent = hitInfoCollison.collider.gameObject.transform;
			audioHandler.PlaySound(audioHandler.impact[Random.Range(0, audioHandler.impact.Length)], null, transform.position, 1 / trans.FindChild("model").localScale.y);
			
			propNew = (Transform)Instantiate(prop, trans.position, trans.rotation);
			propNew.parent = hitInfoCollison.collider.gameObject.transform;
			// Swaps the X and Z of the model's scale and divides by the hit object's scale, so the
			// stuck prop keeps about the model's size once parented.
			propNew.localScale = new Vector3 (
				(trans.FindChild("model").localScale.z) / (parent.localScale.z),
				(trans.FindChild("model").localScale.y) / (parent.localScale.y),
				(trans.FindChild("model").localScale.x) / (parent.localScale.x)
			);
		}
		
		Destroy(gameObject);
	}
	
	private void Brake () {
		// At speed 20 from a deflection this reaches zero after about 0.6 s, shortly before the
		// 0.7 s lifetime ends.
		speed -= Time.deltaTime * 33;
		missileFloatingHeight -= Time.deltaTime * 2;
		
		trans.Rotate(Vector3.right, Time.deltaTime * 60);
	}
	
	private void HitEnemies () {
		foreach (RaycastHit hit in hitInfoEnemy) {
			if (friendly) {
				if (hit.collider.gameObject.tag == "enemy") {
					hit.collider.GetComponent<MovingEnemy>().OnProjectileEnter(this);
				}
			}
			else {
				if (hit.collider.gameObject.name == "player") {
					hit.collider.GetComponent<PlayerControl>().OnProjectileEnter(this);
				}
				else if (hit.collider.gameObject.name == "swordTrigger" || hit.collider.gameObject.name == "swordTrigger (1)") {
					// Deflection takes the sword's rotation, turns it up to 20 degrees either way,
					// adds 45 degrees for the second trigger, then resets speed and lifetime.
					trans.rotation = hit.collider.transform.rotation;
					
					friendly = true;
					speed = 20;
					timeLeft = .7f;
					sphereCastRadius = .7f;
					
					Vector3 euler;
					euler = new Vector3(trans.rotation.eulerAngles.x, trans.rotation.eulerAngles.y + Random.Range(-20f,20f), trans.rotation.eulerAngles.z);
					
					if (hit.collider.gameObject.name == "swordTrigger (1)") {
						euler.y += 45;
					}
					
					trans.rotation = Quaternion.Euler(euler);
				
					braking = true;
					
					Transform propNew = (Transform)Instantiate(propSplit, trans.position, trans.rotation);
					propNew.localScale = new Vector3 (
						(trans.FindChild("model").localScale.z),
						(trans.FindChild("model").localScale.y),
						(trans.FindChild("model").localScale.x)
					);
					// The split prop is removed after the same 0.7 s as the deflected missile.
					Destroy(propNew.gameObject, .7f);
				}
			}
		}
	}
}
