/*
 * Drives a dropped coin stack: on spawn it is nudged aside and tossed with a random impulse, then
 * each frame it turns toward the player and, while the player is alive and within
 * attractionDistance, is pushed toward them. When oneRingPresent is set it is also pulled back
 * toward the object named oneRing once it is farther than oneRingRadius. Coins whose Joiner
 * triggers touch merge, with the larger value absorbing the other, and UpdateSize swaps the mesh,
 * the map blip and the Gravity scale to match. A coin neither attracted nor merged for deathTime
 * seconds is destroyed; CollectorScript handles collection.
 */
using UnityEngine;

public class CoinScript : MonoBehaviour {
    private Stats stats;
    private Rigidbody rigidb;
    private Transform player;

    public int value = 1;                                               // the value of this particular coin bag
    public float attractionDistance = 5;                                // the distance on which it gets attracted to the player
    public float deathTime = 30;                                        // time to live
    public bool destroyed;                                              // are we marked as destroyed by a coin or the collector?
    private float deathTimer;                                           // time since last attraction or merge
    private float distance;                                             // distance to player
    private Transform trans;                                            // transform that this script is attacked to
    public bool oneRingPresent = true;                                  // the ONE RING is here
    public float oneRingRadius = 10f;                                   // the radius between which ONE RING keeps us
    private Transform oneRing;                                          // the ONE RING is here
    private float distanceFromRing;                                     // the distance to ONE RING

    public MeshFilter coin_bag;                                         // coin bag mesh
    public Material coin_bag_material;                                  // coin bag material, because we need normal maps
    public MeshFilter coin_chest;                                       // coin chest mesh
    public Material coin_chest_material;                                // coin chest material

    void Awake()
    {
        rigidb = GetComponent<Rigidbody>();                             // caching
        player = GameObject.Find("player").GetComponent<Transform>();   // caching the player
        trans = transform;                                              // caching
        stats = GameObject.Find("player").GetComponent<Stats>();        // caching
        // With oneRingPresent set, an object named oneRing must exist or Awake fails.
        if(oneRingPresent) oneRing = GameObject.Find("oneRing").transform;
    }

    void Start(){
        Vector2 addition = new Vector2(Random.Range(-1f,1f),Random.Range(-1f,1f));    // random start direction
        trans.Translate(addition.x, 0, addition.y);                                   // avoid spawning inside one another when dropped
        rigidb.AddForce(new Vector3(addition.x, 0.5f, addition.y) * 700);             // make the coin jump
        GetComponentInChildren<Animator>().Play("coin", 0, Random.Range(0.0f,1.0f)); // make the coin spin
        UpdateSize();
    }

    // Update is called once per frame
    void Update()
    {
        deathTimer += Time.deltaTime;
        distance = Vector3.Distance(trans.position, player.position);
        trans.LookAt(player);
        // The force grows as the coin nears. With attractionDistance 5 it is doubled at distance
        // 2.5 and five times as strong at distance 1.
        if(distance < attractionDistance && !stats.isDead){
            // Resetting the timer means a coin near a living player does not expire.
            deathTimer = 0;
            rigidb.AddForce(transform.forward * Time.deltaTime * (attractionDistance/distance) * 1500);
        }
        if(deathTimer >= deathTime){
            Destroy(gameObject);
        }
        if(oneRingPresent){
            distanceFromRing = Vector3.Distance(trans.position, oneRing.position);
            if(distanceFromRing > oneRingRadius){
                // The direction is normalized, so the pull back toward oneRing has the same
                // strength however far the coin strays.
                rigidb.AddForce((oneRing.position - trans.position).normalized * Time.deltaTime * 1500f);
            }
        }
    }

    // collision detection
    void OnTriggerEnter(Collider other)
    {
        if(destroyed) return;
        // The IsChildOf check skips this coin's own Joiner child.
        if(other.gameObject.name.Equals("Joiner") && !other.gameObject.transform.IsChildOf(trans)) // checking if a coin bag is merging with this one
        {
            CoinScript other_cs = other.transform.parent.gameObject.GetComponent<CoinScript>();
            // Only the coin with equal or greater value absorbs. With equal values both coins
            // pass, and whichever callback runs first marks the other destroyed, so the second
            // callback returns.
            if(other_cs.destroyed || value < other_cs.value) return;
            value += other_cs.value;
            UpdateSize();
            deathTimer = 0;
            // This is set before Destroy because Unity removes the object only at the end of the
            // frame, so its own trigger callbacks may still fire.
            other_cs.destroyed = true;
            Destroy(other.transform.parent.gameObject);
        }
    }

    private void UpdateSize(){
        // The thresholds are checked in order, so above 100 the chest replaces the bag set just
        // before. A value of 5 or less keeps the prefab's look.
        if(value > 5){
            trans.FindChild("naudina").GetComponent<MeshFilter>().mesh = coin_bag.sharedMesh;
            trans.FindChild("naudina").GetComponent<MeshRenderer>().material = coin_bag_material;
            transform.FindChild("MapBlip").localScale = new Vector3(2.5f, 2.5f, 2.5f);
        }
        if(value > 100){
            trans.FindChild("naudina").GetComponent<MeshFilter>().mesh = coin_chest.sharedMesh;
            trans.FindChild("naudina").GetComponent<MeshRenderer>().material = coin_chest_material;
            trans.FindChild("MapBlip").localScale = new Vector3(5f, 5f, 5f);
        }
        // The Gravity x-scale is log2 of the value: 1 gives 0, 8 gives 3 and 128 gives 7.
        trans.FindChild("Gravity").localScale = new Vector3(Mathf.Log(value, 2), 0, 0);
    }

    // COLLECTION
    void OnTriggerStay(Collider other)
    {
        if(other.gameObject.name.Equals("Gravity") && !other.gameObject.transform.IsChildOf(trans)){
            // The force scales with the separation vector itself, so a Gravity source farther
            // inside the trigger pulls harder.
            rigidb.AddForce((other.transform.position - trans.position) * Time.deltaTime * 120);
        }
    }
}
