// script belongs to main camera
using UnityEngine;

public class Camera2 : MonoBehaviour
{
    private Transform trans; // caching property for faster access to transform component

    public Transform target; // the object that camera is following
    private Vector3 position; // camera position
    private Vector3 currentOffset; // how much camera must deviate from behind-the-player view
    private Vector3 currentFOVFactorOffset; // apply this when zoomed in
    private Vector3 targetOffset; // where our current offset is going
    private Vector3 baseOffset; // camera offset that occurs when field of view is max
    /// <summary>
    /// Cursor offset from screen centre per axis, clamped to -1..1. Because the half-size is
    /// doubled, full deflection is reached a quarter screen from centre: x at 0.75 of the width
    /// gives (0.75w - 0.5w) / (0.5w) * 2 = 1.
    /// </summary>
    private Vector2 koef;
    private float currentFOV; // used for smoothly changing FOV when scrolling
    private float targetFOV; // the FOV we are changing to
    private float fovFactor; // 1 when zoomed in all the way, 0 when zoomed out all the way
    public float maxFOV = 40; // maximum FOV, where camera is most zoomed out
    public float minFOV = 1; // minimum FOV, where camera is most zoomed in
	private Camera cameraComponent;
	private bool isShaking;
	private float shakeTime;
	private float shakeTimer;
	private float shakeDistance;
	private float shakeSpeed;
	private Vector2 shakeCurrentOffset;
    private Stats stats;
	private UIHandler uiHandler;

    private void Start()
    {
		trans = transform;
		cameraComponent = GetComponent<Camera> ();
		currentFOV = maxFOV;
		targetFOV = maxFOV;
        cameraComponent.fieldOfView = currentFOV;
        currentOffset = baseOffset;
        // Start expects scene objects named player (with Stats) and UIHandler to exist, and
        // LateUpdate reads both every frame.
        stats = GameObject.Find("player").GetComponent<Stats>();
		uiHandler = GameObject.Find ("UIHandler").GetComponent<UIHandler> ();
    }
    //
    // Summary:
    //     LateUpdate is called every frame, if the Behaviour is enabled.
    private void LateUpdate()
    {
		if(isShaking){
			// PerlinNoise returns roughly 0..1, so subtracting 0.5 centres the shake on zero at
			// about ±shakeDistance/2. x and y sample different axes of the noise, so they move
			// independently.
			shakeCurrentOffset.x = (Mathf.PerlinNoise(Time.time * shakeSpeed, 0.0f) - 0.5f) * shakeDistance;
			shakeCurrentOffset.y = (Mathf.PerlinNoise(0.0f, Time.time * shakeSpeed) - 0.5f) * shakeDistance;

			shakeTimer += Time.deltaTime;
			if(shakeTimer >= shakeTime){
				shakeCurrentOffset = Vector2.zero;
				isShaking = false;
			}
		}
		if(!Settings.cameraShake){
			shakeCurrentOffset = Vector2.zero;
		}
		if(stats.isDead){
			baseOffset = Vector3.zero;
		}
		if(stats.isDead){
			maxFOV = 35;
		}

		// While paused, zoom input is ignored, but the clamping and easing below still run, so a
		// zoom already under way still finishes.
		if (!stats.paused)
			targetFOV += (Input.GetAxis("Zoom") + Input.GetAxis("ZoomScroll")) * 5;
		targetFOV = Mathf.Clamp(targetFOV, minFOV, maxFOV);
        currentFOV = Mathf.Lerp(currentFOV, targetFOV, Time.deltaTime * 10);
        // The z offset runs from 0 at minFOV to -2 at maxFOV, and fovFactor from 0 to 1. For
        // example, min 1, max 40 and FOV 20.5 give fovFactor 0.5 and z -1.
        baseOffset = new Vector3(0, 0.9f, ((currentFOV - minFOV) / (maxFOV - minFOV)) * -2f);
        fovFactor = (currentFOV - minFOV) / (maxFOV - minFOV);

        position = target.transform.position;
        position.y += 10;
        position.z -= 8;
        targetOffset = baseOffset;
        koef = Vector2.zero;
        koef.y = (Input.mousePosition.y - (Screen.height / 2)) / (Screen.height / 2) * 2;
        koef.y = Mathf.Clamp(koef.y, -1, 1);
        koef.x = (Input.mousePosition.x - (Screen.width / 2)) / (Screen.width / 2) * 2;
        koef.x = Mathf.Clamp(koef.x, -1, 1);
        targetOffset.x += koef.x * 0.5f;
        // The -1 pulls the view back a unit even with the cursor centred, and vertical cursor
        // travel moves the camera three times as far as horizontal travel.
        targetOffset.z += koef.y * 1.5f - 1;
        // This is frozen while input is disabled, so opening a menu keeps the last view instead of
        // chasing the cursor.
        if(!stats.inputDisabled) currentOffset = Vector3.Lerp(currentOffset, targetOffset, Time.deltaTime * Settings.cameraSnappiness);
        if(!Settings.cameraFollowCursor){
			currentOffset = baseOffset;
		}
        // At maxFOV (fovFactor 1) the full cursor-follow offset applies, and zooming in blends it
        // back until it equals baseOffset at minFOV.
        currentFOVFactorOffset = Vector3.Lerp(currentOffset, baseOffset, 1 - fovFactor);

		if(isShaking){
			currentFOVFactorOffset.x += shakeCurrentOffset.x;
			currentFOVFactorOffset.z += shakeCurrentOffset.y;
			// The UI gets the same offset so the HUD shakes with the view, and the offset is
			// zeroed whenever no shake runs.
			uiHandler.screenShakeVector = shakeCurrentOffset;
		}else{
			uiHandler.screenShakeVector = Vector2.zero;
		}

        position += currentFOVFactorOffset;
        // Fully zoomed out, the camera sits at a fixed height of 30.9 and looks at height 20.9.
        // Zooming in blends toward the player-relative heights.
        position.y = Mathf.Lerp(30.9f, position.y, 1 - fovFactor);
        trans.position = position;
        trans.LookAt(new Vector3(target.position.x, Mathf.Lerp(20.9f, target.position.y, 1 - fovFactor), target.position.z) + currentFOVFactorOffset);

        cameraComponent.fieldOfView = currentFOV;
    }

	/// <summary>
	/// A call during a running shake restarts its timer with the new settings instead of stacking.
	/// Distance is scaled by Settings.cameraShakeIntensity when it is stored, so changing the
	/// intensity later does not affect a shake already running.
	/// </summary>
	public void Shake(float time, float speed, float distance){
		if(!isShaking){
			isShaking = true;
			shakeTime = time;
			shakeDistance = distance * Settings.cameraShakeIntensity;
			shakeSpeed = speed;
			shakeCurrentOffset = Vector2.zero;
			shakeTimer = 0;
		}else{
			shakeDistance = distance * Settings.cameraShakeIntensity;
			shakeSpeed = speed;
			shakeTime = time;
			shakeTimer = 0;
		}
	}
}
