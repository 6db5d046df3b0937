/*
 * Runs a timed series of enemy waves. Each frame it counts down toward the next wave, updates the
 * localized countdown label and the button that skips the wait, and spawns a growing batch of
 * enemies at child spawn points once the timer passes timeBetweenWaves. The countdown only
 * advances while the player's Stats flag underAtackInTheLastSecond is false. NextWave pushes the
 * timer past the limit, so the following Update spawns the wave. After waveCap waves a thank-you
 * message is shown once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

public class WaveSpawner : MonoBehaviour {
    public float timeBetweenWaves = 60f;
    private float timeSinceLastWave = 0f;
	private float secondsLeft = 60f;
    public int currentWave;
    public Transform[] enemies;
    /// <summary>
    /// Spawn points, filled in Start from this object's direct children; waves pick among them by
    /// index.
    /// </summary>
    private List<Transform> pods = new List<Transform>();
    public Stats playerStats;
    private TimeSpan timeSpanLeft;
    private Text secondsUIText;
    /// <summary>
    /// Used two ways: the button is disabled when fewer than this many seconds remain before a
    /// wave, and it stays disabled until this long after a wave starts.
    /// </summary>
    private float nextWaveTimeOut = 3f;
    /// <summary>
    /// Starts above nextWaveTimeOut so the button can become interactable before any wave has
    /// spawned.
    /// </summary>
    private float timeSinceWaveStart = 10f;
    private int waveCap = 10;
    private Button bringItButton;
    private bool thankYouWasShown = false;
    public Transform exclamation;
    /// <summary>
    /// Pod indices that already got an exclamation in the current wave; rebuilt for each wave so
    /// every pod used gets exactly one marker.
    /// </summary>
    private List<int> exclaimedPods;

    private LanguageManager languageManager;
	
	void Start() {
		playerStats = GameObject.Find("player").GetComponent<Stats>();
        secondsUIText = GameObject.Find("TimeTillNextWave").GetComponent<Text>();
        foreach (Transform t in this.transform) {
            pods.Add(t);
        }
        languageManager = LanguageManager.Instance;
        bringItButton = GameObject.Find("bringItButton").GetComponent<Button>();
	}

    void Update() {
        secondsLeft = timeBetweenWaves - timeSinceLastWave;
        timeSpanLeft = TimeSpan.FromSeconds(secondsLeft);
        // This text stays while under attack; otherwise it is overwritten further down with the
        // next wave number and its countdown.
        secondsUIText.text = languageManager.GetTextValue("nakamais_uzbrukums") + "  " + (this.currentWave) + "";
        timeSinceWaveStart += Time.deltaTime;

        if (secondsLeft < nextWaveTimeOut && bringItButton.interactable) {
            bringItButton.interactable = false;
        }
        if (timeSinceWaveStart > nextWaveTimeOut && secondsLeft >= nextWaveTimeOut && !bringItButton.interactable && !playerStats.underAtackInTheLastSecond && currentWave < waveCap) {
            bringItButton.interactable = true;
        }

        // The countdown is frozen during an attack, so the next wave only comes after a quiet
        // stretch.
        if (playerStats.underAtackInTheLastSecond == false) {
            if (currentWave < waveCap) {
                timeSinceLastWave += Time.deltaTime;
                secondsUIText.text = languageManager.GetTextValue("nakamais_uzbrukums") + "  " + (this.currentWave + 1) + languageManager.GetTextValue("pec") + string.Format("{0:D2}:{1:D2}", timeSpanLeft.Minutes, timeSpanLeft.Seconds);
            } else {
                secondsUIText.text = string.Empty;
                if (bringItButton.interactable)
                    bringItButton.interactable = false;
                if (!thankYouWasShown) {
                    GameObject.Find("Canvas").transform.FindChild("ThankYouText").gameObject.SetActive(true);
                    GameObject.Find("Canvas").transform.FindChild("ThankYouCloseButton").gameObject.SetActive(true);
                    thankYouWasShown = true;
                }
            }
        }
        // Checked even during an attack, but the timer can only pass the limit by advancing while
        // calm or through NextWave.
        if (timeSinceLastWave > timeBetweenWaves) {
            playerStats.underAtackInTheLastSecond = true;
            playerStats.timeSinceUnderAttack = 0f;
            currentWave++;
            timeSinceWaveStart = 0f;
            bringItButton.interactable = false;
            int instantiatedCount = 0;
            int selectedTypeOfEnemy = 0;
            int selectedPod = UnityEngine.Random.Range(0, pods.Count);
            // A triangular number plus the wave: wave 1 gives 2*1/2+1 = 2 enemies and wave 3 gives
            // 4*3/2+3 = 9. Since (w+1)*w is always even, the division is exact.
            int maxCount = (currentWave + 1)*currentWave/2 + currentWave;
            exclaimedPods = new List<int>();

            for (int i = 0; i < maxCount; i++) {
                instantiatedCount++;

                Transform t = (Transform)Instantiate(enemies[selectedTypeOfEnemy], pods[selectedPod].position, Quaternion.identity);
                // The first enemy spawned at each pod gets an exclamation that points at it.
                if (!exclaimedPods.Contains(selectedPod)) {
                    exclaimedPods.Add(selectedPod);
                    Transform exclam = (Transform)Instantiate(exclamation, pods[selectedPod].position, Quaternion.identity);
                    exclam.gameObject.GetComponent<pointToTarget>().target = t;
                }
                // After every fifth enemy the pod is re-rolled and may repeat, and the enemy type
                // steps through indices 0, 1, 2. For example, 9 enemies spawn as 5 of type 0 and
                // then 4 of type 1.
                if (instantiatedCount > 4) {
                    selectedPod = UnityEngine.Random.Range(0, pods.Count);
                    instantiatedCount = 0;
                    selectedTypeOfEnemy++;
                    if (selectedTypeOfEnemy > 2) {
                        selectedTypeOfEnemy = 0;
                    }
                }
            }
            timeSinceLastWave = 0f;

            GameObject.Find("underAttack").GetComponent<Animation>().Play();
        }
    }
    public void NextWave() {
        if (currentWave < waveCap && !playerStats.underAtackInTheLastSecond) {
            // Raises the timer to timeBetweenWaves + 0.1. For example, 20 becomes 20 + (60 - 20 +
            // 0.1) = 60.1, so the check in the next Update passes and the wave spawns.
            timeSinceLastWave += (timeBetweenWaves - timeSinceLastWave + 0.1f);
        }
    }
	
}
