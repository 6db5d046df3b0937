/*
 * Banks any coin tagged money and not yet marked destroyed that enters this trigger while the player
 * is alive: it adds the coin's value to Stats.cash, calls RecalculateCash, marks and destroys the
 * coin and plays a random pickup sound at the collector.
 */
using UnityEngine;

public class CollectorScript : MonoBehaviour {
    
    private Stats stats;
    private AudioHandler audioHandler;

    void Awake(){
        stats = GameObject.Find("player").GetComponent<Stats>();
        audioHandler = GameObject.Find("AudioHandler").GetComponent<AudioHandler>();
    }

    private int valueAdded;
    void OnTriggerEnter(Collider other){
        if(other.gameObject.tag.Equals("money") && !stats.isDead && !other.gameObject.GetComponent<CoinScript>().destroyed)
        {
            valueAdded = other.gameObject.GetComponent<CoinScript>().value;
            stats.cash += valueAdded;
            stats.RecalculateCash();
            other.gameObject.GetComponent<CoinScript>().destroyed = true;
            Destroy(other.gameObject);
            audioHandler.PlaySound(audioHandler.pickupCoin[Random.Range(0, audioHandler.pickupCoin.Length)], transform, transform.position, 1F);
        }
    }
}
