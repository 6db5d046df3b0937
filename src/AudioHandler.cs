/*
 * Plays one-shot effects by spawning copies of the soundEffect prefab that remove themselves when
 * their clip ends, and runs a random metal1 playlist. Update drives the music: musicRequired
 * starts a song while musicStopped is set, clearing it fades the song out until musicStopped is
 * set again, and a finished clip lets the next frame start another song.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioHandler : MonoBehaviour
{
    public static AudioHandler instance = null;

    private bool musicStopped = true;
    /// <summary>
    /// Seconds a full fade takes, since each second moves volume by musicVolume / fadeDuration,
    /// e.g. 0.7 / 5 = 0.14.
    /// </summary>
    private float fadeDuration = 5F;
    public float musicVolume = 0.7F;

    public Transform soundEffect;

	public AudioClip[] loks;
	public AudioClip[] zobens;
    public AudioClip[] roll;
    public AudioClip[] step;
    public AudioClip[] stepWet;
    public AudioClip[] impact;
    public AudioClip[] lapas;
	public AudioClip[] cirtiens;
    public AudioClip[] vilks;

    public AudioClip[] goblinHurt;
    public AudioClip[] goblinSwing;
    public AudioClip[] goblinBow;

    public AudioClip[] wieldCloth;
    public AudioClip[] wieldBow;
    public AudioClip[] wieldMetal;

    public AudioClip[] pickupCoin;
    public AudioClip[] coinMany;

    public AudioClip[] map;
    public AudioClip[] lakta;
    public AudioClip empty;
    public AudioClip newWave;
    public AudioClip[] balss1;
    public AudioClip levelUp;
    public AudioClip[] metal1;
    public AudioSource musicSource;
    private bool fading = false;
    private bool fadingUp = false;

    public bool musicRequired = false;
    public bool cutMusicOut = false;

    /// <summary>
    /// Starts at 0, so with more than one clip the first pick never lands on index 0.
    /// </summary>
    private int lastSong = 0;

    private Slider sfxSlider;

    void Awake ()
    {
        instance = this;

        sfxSlider = GameObject.Find("sfxSlider").GetComponent<Slider>();
	}

    public void PlaySound(AudioClip sound, Transform parent, Vector3 position, float pitch)
    {
        
        Transform newSound = (Transform)Instantiate(soundEffect, position, Quaternion.identity);
        if (parent != null)
        {
            newSound.parent = parent;
        }
        AudioSource newSource = newSound.gameObject.GetComponent<AudioSource>();

        newSource.clip = sound;
        newSource.volume = sfxSlider.value;
        newSource.pitch = pitch;
        newSource.Play();

        // Lifetime is divided by pitch because pitch changes playback speed: a 3 s clip at pitch 2
        // is removed after 1.5 s.
        Destroy(newSound.gameObject, sound.length/pitch);
    }

    public void PlaySound(AudioClip[] sound, Transform parent, Vector3 position, float pitch)
    {
        // Int Random.Range excludes its upper bound, so every index can be picked.
        PlaySound(sound[Random.Range(0, sound.Length)], parent, position, pitch);
    }

    void PlayMusic(AudioClip sound)
    {
        if (musicSource != null)
        {
            Destroy(musicSource.gameObject);
        }

        Transform newSound = (Transform)Instantiate(soundEffect, GameObject.Find("Main Camera").transform.position, Quaternion.identity);
        // Parented to the camera so the music follows it, with only one music object alive at a
        // time.
        newSound.parent = GameObject.Find("Main Camera").transform;
        AudioSource newSource = newSound.gameObject.GetComponent<AudioSource>();
        newSource.clip = sound;
        newSource.loop = false;
        newSource.volume = musicVolume;
        newSource.Play();

        musicSource = newSource;
    }

    void FadeMusic(bool toUp)
    {
        fading = true;
        fadingUp = toUp;
    }

    void Update()
    {
        if (musicRequired && musicStopped)
        {
            int nextSong = Random.Range(0, metal1.Length);
            // Rerolls until the pick differs from the last song; the length check stops a
            // single-clip list from looping forever.
            while(nextSong == lastSong && metal1.Length > 1)
            {
                nextSong = Random.Range(0, metal1.Length);
            }

            lastSong = nextSong;

            PlayMusic(metal1[nextSong]);
            musicStopped = false;
        }

        if (musicStopped == false && musicRequired == false)
        {
            FadeMusic(false);
        }

        // Starts a fade back up when the volume sits below musicVolume, e.g. when musicRequired is
        // set again during a fade-out.
        if (musicStopped == false && musicRequired == true && musicSource.volume < musicVolume)
        {
            FadeMusic(true);
        }

        if (fading)
        {
            float fadeStep = musicVolume / fadeDuration;
            if (fadingUp)
            {
                musicSource.volume = musicSource.volume + Time.deltaTime * fadeStep;
                if (musicSource.volume > musicVolume)
                {
                    fading = false;
                    musicSource.volume = musicVolume;
                }
            }
            else
            {
                musicSource.volume = musicSource.volume - Time.deltaTime * fadeStep;
                // Ending at a small threshold finishes the fade; musicStopped then lets a new song
                // start if music is wanted again.
                if (musicSource.volume < 0.001)
                {
                    fading = false;
                    musicSource.volume = 0;
                    musicStopped = true;
                }
            }
        }

        if (cutMusicOut)
        {
            musicSource.Stop();
        }

        // A clip that ended on its own, or was stopped through cutMusicOut, marks the music
        // stopped so the next frame picks a new song.
        if (musicRequired && !musicSource.isPlaying)
        {
            musicStopped = true;
        }
    }

    public void changeMusicVolume()
    {
        float newVol = GameObject.Find("musicSlider").GetComponent<Slider>().value;
        if (musicSource != null)
        {
            musicSource.volume = newVol;
        }
        // Also becomes the target for later fades and the start volume of the next song.
        musicVolume = newVol;
    }
}
