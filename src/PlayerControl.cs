/*
 * Drives a player character each frame. It reads movement, aim and button input, turns and moves a
 * CharacterController, and runs timed states for dashes, normal attacks, burst power attacks and
 * weapon swaps, sharing state with a Stats component and an InventoryHandler. Update calls the
 * steps in a fixed order: GetInput only raises flags such as firstDashFrame, lastDashFrame and
 * attacking, and Rotate and Dash act on those flags later in the same frame. Attack events fire at
 * fixed fractions of the attack time: the sword hitbox opens at 0.35, the arrow leaves at 0.56 and
 * the hitbox closes at 0.6. Damage, the trigger callbacks and OnProjectileEnter bring hits and
 * slows in from outside, and Regen restores health and stamina and fades the hurt overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;


public class PlayerControl : MonoBehaviour {



	public float rotationSpeed = 60.0f;
	public float gravity = 20.0f;
	public float missileFloatingHeight = 1f;
	/// <summary>
	/// Scales the yaw offset that Rotate adds to the aim rotation; it is multiplied by a distance
	/// factor of at most 5 and by the sine of the aim heading.
	/// </summary>
	public float correctionAngle = 5f;
	public Vector3 targetDirection;
	/// <summary>
	/// Units per second squared by which Move brings currentMovement toward movement; a dash writes
	/// currentMovement directly and skips this limit.
	/// </summary>
	public float acceleration = 2f;


	/// <summary>
	/// Filled by the mouse raycast against layer 8 in GetInput; its point is both the aim target
	/// and the spawn position used in SpawnWolf.
	/// </summary>
	RaycastHit hitinfo;
	public Transform missile;
	public Transform dashDust;
	public Transform rollDust;
	private Stats stats;
	private InventoryHandler inventoryHandler;
	private Vector2 animationAxis = Vector2.zero;
	public float dashSpeed = 2.8f;
	/// <summary>
	/// Minimum seconds after a dash ends before another dash can start; Regen also waits this long
	/// before restoring stamina.
	/// </summary>
	public float dashTimeOut = 0.15f;
	private Transform trans;
	private CharacterController controller;
	private Camera playerCamera;
	private Camera2 playerCameraScript;
	private Vector3 currentMovement;
	private Vector3 movement;
	private Vector3 inputVector;

	private Animator animator;
	private float horizontalMagnitude;
	private float animationAngle;

	/// <summary>
	/// Starts above any normal attack time, so the first attack is not blocked by the
	/// timeSinceAttack &gt; currentAttackTime check.
	/// </summary>
	private float timeSinceAttack = 10f;
	private float dashDuration = 0f;
	private	bool dashing = false;
	/// <summary>
	/// firstDashFrame and lastDashFrame last one frame each: GetInput sets them, Rotate reads them,
	/// and Dash clears them later in the same Update.
	/// </summary>
	private bool firstDashFrame;
	private bool lastDashFrame;
	private bool swordDash;
	private float dashAngle;
	private Vector3 dashDirection;

	private bool attacking = false;
	private bool attackBursting = false;
	/// <summary>
	/// Automatic attacks left in a power attack: 2 for weapon type 1 and 1 for other types, with
	/// one consumed per burst attack.
	/// </summary>
	private int attackBurstsLeft = 0;
	private bool chargingAttackThisFrame = false;
	private bool lastFrameCharging = false;
	private bool powerAttackQueued = false;
	/// <summary>
	/// Share of currentAttackTime since the last attack began; 0.5 s into a 0.8 s attack gives
	/// 0.625, which is past both the 0.35 and 0.56 event points.
	/// </summary>
	private float relativeAttackTime;
	private bool arrowRequested = false;
	private bool swordTriggerRequested;
	private bool swordTriggerDisableRequested;
	/// <summary>
	/// True on the frame the sword trigger opens, so a close check on that same frame is skipped
	/// and the colliders stay on until at least the next frame.
	/// </summary>
	private bool swordTriggerFrame;
	public CapsuleCollider swordTriggerCollider;
	public BoxCollider swordTrigggerArrowCollector;
	public bool swapRequested;
	private bool currentHandRight;

	private AudioHandler audioHandler;
	private float stepTimer;
	private bool stunned;
	private bool instaRotate;
	private float stunDuration;
	private float currentStunDuration = 0f;
	private float relativeStunDuration;
	private bool invincible;

	/// <summary>
	/// After each hit, further damage is ignored for invincibleDuration seconds.
	/// </summary>
	private float currentinvincibleDuration;
	private float invincibleDuration = 0.3f;
	/// <summary>
	/// currentFadeTime starts equal to fadeTime, so the hurt overlay stays transparent until Damage
	/// resets it to 0.
	/// </summary>
	private float fadeTime = 0.4f;
	private float currentFadeTime = 0.4f;
	private bool slowed;

	private bool steppingInMud;

	/// <summary>
	/// The trigger callbacks reset this to 0 while the player is inside a slow collider; Move lifts
	/// the slow once 0.05 s pass without a reset.
	/// </summary>
	private float slowTimeoutTimer;
	public Transform damageParticleEffect;


	public bool takesDamage = true;
	public bool getsExhausted = true;
	public Transform levelParticleEffect;

	private Image hurtEdge;
	private float maxHurtAmount;

	public Transform shockWave;
	public Transform swordTrail;
	public Transform vilks;
	public Transform zeltaVilks;
	public Transform goblinWar;
	public Transform goblinRan;

	/// <summary>
	/// Uses GameObject.Find by name for scene objects, so a missing or renamed object makes the
	/// chained GetComponent call throw.
	/// </summary>
	void Awake () 
	{

		stats = GetComponent<Stats> ();
		inventoryHandler = GameObject.Find ("InventoryHandler").GetComponent<InventoryHandler> ();
		controller = GetComponent<CharacterController> ();
		trans = transform;
		playerCamera = GameObject.Find ("Main Camera").GetComponent<Camera> ();
		movement = Vector3.zero;
		currentMovement = movement;
		inputVector = Vector3.zero;
		animator = GetComponent<Animator> ();
		audioHandler = GameObject.Find ("AudioHandler").GetComponent<AudioHandler> ();
		playerCameraScript = GameObject.Find ("Main Camera").GetComponent<Camera2> ();
		hurtEdge = GameObject.Find ("HurtEdge").GetComponent<Image> ();



	
	}

	/// <summary>
	/// Recalculates stats first so that health and stamina are filled to current maxima, then syncs
	/// the animator weapon and draws every equip panel.
	/// </summary>
	void Start ()
	{
		stats.RecalculateStats ();
		stats.currentHealth = stats.currentMaxHealth;
		stats.currentStamina = stats.currentMaxStamina;
		stats.RecalculateXP ();
		SetSwap ();

		for (int i = 0; i < inventoryHandler.equipPanels.Length; i++) {
			inventoryHandler.Draw (i);
		}
	}

	/// <summary>
	/// While dead or stunned the rest is skipped, including controller.Move, so the character
	/// neither moves nor gets gravity on those frames.
	/// </summary>
	void Update () 
	{
		CheckIfDead ();

		if (stats.isDead) { 
			return;
		}

		HandleInvincible ();
		StunnedFrame ();

		if (stunned) {
			return;
		}


		GetInput ();
		SpawnWolf ();
		Rotate ();
		Move ();
		Regen ();
		Dash ();
		TellAnimator ();
	}

	/// <summary>
	/// The isDead guard makes this run once, on the frame health reaches 0; it clears every attack
	/// and dash flag so none resumes, and it sets the hurt edge to full alpha.
	/// </summary>
	private void CheckIfDead() {
		if (stats.currentHealth <= 0 && !stats.isDead) {
			stats.isDead = true;
			stats.timeSinceDash = 0f;
			animator.SetTrigger ("dead");
			GameObject.Find ("UICamera").GetComponent<UnityStandardAssets.ImageEffects.Grayscale> ().enabled = true;
			hurtEdge.color = new Color (hurtEdge.color.r, hurtEdge.color.g, hurtEdge.color.b, 1f);

			attacking = false;
			arrowRequested = false;
			swordTriggerRequested = false;
			swordTriggerDisableRequested = false;
			DisableSwordTrigger ();
			dashing = false;
			lastDashFrame = false;
			firstDashFrame = false;
			swordDash = false;
			swordTriggerFrame = false;
			currentMovement = Vector3.zero;
			animator.SetBool ("dashing", false);
			stats.chargingPowerAttack = false;
			chargingAttackThisFrame = false;
		}
	}

	private void HandleInvincible() {
		if (invincible) {
			// The check comes before the increment, so invincibility ends on the first frame after
			// the counter reaches invincibleDuration.
			if (currentinvincibleDuration >= invincibleDuration) {
				invincible = false;
			}
			currentinvincibleDuration += Time.deltaTime;
		}
	}

	private void StunnedFrame() {
	}

	private void GetInput () 
	{
		if (chargingAttackThisFrame) {
			lastFrameCharging = true;
		}
		chargingAttackThisFrame = false;

		if (Input.GetButtonDown("Swap") && !stats.paused && !stats.mapOpened && !stats.draggingItem)
			swapRequested = true;

		inputVector.x = Input.GetAxis ("Right") - Input.GetAxis ("Left");
		inputVector.z = Input.GetAxis ("Up") - Input.GetAxis ("Down");
		// Normalizing keeps diagonals from being faster: right and up both at 1 give about (0.707,
		// 0, 0.707).
		inputVector.Normalize ();
		if (stats.inputDisabled)
			inputVector = Vector2.zero;
		Physics.Raycast (playerCamera.ScreenPointToRay (Input.mousePosition), out hitinfo, Mathf.Infinity, 1 << 8);
		targetDirection.x = hitinfo.point.x - trans.position.x;
		targetDirection.z = hitinfo.point.z - trans.position.z;
		targetDirection.Normalize ();
		movement.x = inputVector.x * stats.currentMovementSpeed;
		movement.z = inputVector.z * stats.currentMovementSpeed;

		// Facing heading minus velocity heading, in radians. Facing +z and moving +x gives 0 − π/2
		// = −π/2, so the forward axis is cos = 0 and the sideways axis is sin = −1 times the
		// magnitude.
		animationAngle = Mathf.Atan2 ((trans.rotation * Vector3.forward).x, (trans.rotation * Vector3.forward).z) - Mathf.Atan2 (currentMovement.x, currentMovement.z);
		// Speed relative to currentMovementSpeed; a dash burst goes well above 1, so it is clamped
		// while dashing.
		horizontalMagnitude = Mathf.Sqrt (Mathf.Pow (currentMovement.x, 2) + Mathf.Pow (currentMovement.z, 2)) / stats.currentMovementSpeed;
		if (dashing) {
			horizontalMagnitude = Mathf.Clamp (horizontalMagnitude, 0f, 1f);
		}
		animationAxis.x = Mathf.Cos (animationAngle) * horizontalMagnitude;
		animationAxis.y = Mathf.Sin (animationAngle) * horizontalMagnitude;

		dashAngle = Vector3.Angle (trans.rotation * Vector3.forward, inputVector);

		stats.timeSinceDashEnd += Time.deltaTime;
		stats.timeSinceDash += Time.deltaTime;

		// The 0.0001 tolerance lets stamina that is a hair under the cost still pay for it, for
		// example 19.99995 against a cost of 20.
		if (Input.GetButton ("Dash") && stats.currentStamina > stats.currentDashCost - 0.0001f
		    && stats.timeSinceDashEnd > dashTimeOut && inputVector.sqrMagnitude > 0.1f
		    && !dashing && !stats.inputDisabled) {
			// Resets attack timing and shockwave values to their defaults, so a sword dash does
			// not inherit values left over from a power attack.
			stats.currentAttackTime = stats.currentDefaultAttackTime;
			stats.shockwaveActive = stats.shockwaveDefaultActive;
			stats.shockwaveModifier = stats.shockwaveDefaultModifier;

			dashing = true;
			dashDuration = stats.dashDuration;
			if (getsExhausted) {
				stats.currentStamina -= stats.currentDashCost;
				// Each paid dash or power attack raises the next cost by half, for example 10 → 15
				// → 22.5; Regen lowers it back toward baseDashCost.
				stats.currentDashCost *= 1.5f;
			}
			firstDashFrame = true;
			// Uses maxMovementSpeed rather than the current speed, so a slow does not shorten the
			// dash.
			dashDirection = inputVector * stats.maxMovementSpeed;

			StopAttacking ();
		
			// With a type 2 weapon in slot 0 and input within 95° of facing, the dash becomes a
			// sword dash with an open hitbox, a shockwave, a trail and a sound.
			if (inventoryHandler.equipPanels [0].itemInSlot.type == 2 && dashAngle <= 95f) {
				swordDash = true;
				EnableSwordTrigger ();
				SpawnShockwave ();
				SpawnWoosh ();
				audioHandler.PlaySound (audioHandler.cirtiens [Random.Range (0, audioHandler.cirtiens.Length)], trans, trans.position, 0.5f);
			}
			stats.timeSinceDash = 0f;
		}

		if (dashing && stats.timeSinceDash >= dashDuration) {
			lastDashFrame = true;
		}

		if (!stats.inputDisabled &&!dashing && !swapRequested && !attackBursting) {
			if (Input.GetButton ("PowerFire") && stats.currentStamina > stats.currentDashCost - 0.0001f) {
				powerAttackQueued = true;
			} 
			// StopAttacking clears attacking, so the queued power attack can begin in this same
			// frame.
			if (powerAttackQueued) {
				StopAttacking ();
			}
			if (!attacking && powerAttackQueued) {
				powerAttackQueued = false;
				attackBursting = true;
				stats.chargingPowerAttack = false;
				if (getsExhausted) {
					stats.currentStamina -= stats.currentDashCost;
					stats.currentDashCost *= 1.5f;
				}
				// Weapon type 1 gets two fast bursts at 27% of the default time and one extra
				// pierce; other weapons get one burst at 70% of the time with a shockwave forced
				// on at scale 1.2.
				if (inventoryHandler.equipPanels [0].itemInSlot.type == 1) {
					attackBurstsLeft = 2;
					stats.currentAttackTime = stats.currentDefaultAttackTime * 0.27f;
					stats.pierceCount = stats.pierceDefaultCount + 1;
				} else {
					attackBurstsLeft = 1;
					stats.currentAttackTime = stats.currentDefaultAttackTime * 0.7f;
					stats.shockwaveActive = true;
					stats.shockwaveModifier = 1.2f;
				}
				// Regen holds back stamina until this timer passes powerAttackCooldownTime plus
				// 0.2 s.
				stats.powerAttackCooldownTimer = 0f;
			}
		}

		if (!attacking && !dashing && !swapRequested) {
			if (attackBurstsLeft < 1) {
				attackBursting = false;
			}
			// A pending burst starts attacks without the button and bypasses inputDisabled and
			// attackDisabled; weapon type 0 never attacks.
			if (Input.GetButton ("Fire") || attackBursting) {
				if (!chargingAttackThisFrame && inventoryHandler.equipPanels [0].itemInSlot.type != 0
				    && timeSinceAttack > stats.currentAttackTime) {
					if (stats.inputDisabled == false || attackBursting) {
						if (stats.attackDisabled == false || attackBursting) {
							// Normal attacks restore default stats, while burst attacks keep the
							// power-attack values and spend one burst.
							if (!attackBursting) {
								stats.currentAttackTime = stats.currentDefaultAttackTime;
								stats.shockwaveActive = stats.shockwaveDefaultActive;
								stats.pierceCount = stats.pierceDefaultCount;
								stats.shockwaveModifier = stats.shockwaveDefaultModifier;
							} else {
								attackBurstsLeft--;
							}

							attacking = true;


							if (inventoryHandler.equipPanels [0].itemInSlot.type == 1) {
								arrowRequested = true;
								inventoryHandler.PlayBowShoot();
							}


							if (inventoryHandler.equipPanels [0].itemInSlot.type == 2) {
								swordTriggerRequested = true;
								// The last argument is 1 − 0.7 × attack time; a 0.3 s attack gives
								// 0.79.
								audioHandler.PlaySound (audioHandler.cirtiens [Random.Range (0, audioHandler.cirtiens.Length)], trans, trans.position, -(stats.currentAttackTime * 0.7f) + 1f);
								SpawnWoosh ();
							}
							animator.SetFloat ("attackTime", stats.currentAttackTime);
							animator.SetTrigger ("attack");
							timeSinceAttack = 0f;
							relativeAttackTime = 0f;
						}
					}
				}
			}
		}
		// The timers advance every frame, even when no attack is running.
		timeSinceAttack += Time.deltaTime;
		relativeAttackTime = timeSinceAttack / stats.currentAttackTime;

		if (attacking && relativeAttackTime >= 0.56f && arrowRequested) {
			arrowRequested = false;
			audioHandler.PlaySound (audioHandler.loks [Random.Range (0, audioHandler.loks.Length)], trans, trans.position, 1f);
			if (!dashing) {
				inventoryHandler.TurnArrowOff ();
				// More than two projectiles fan evenly from −5° to +5°; three give −5, 0 and 5,
				// two use ±2.5, and none are fired while dashing.
				if (stats.numberOfProjectiles > 2) {
					for (int i = 0; i < stats.numberOfProjectiles; i++) {
						InstantiateMissile (Mathf.Lerp (-5f, 5f, (float)i / (stats.numberOfProjectiles - 1)));
					}
				} else if (stats.numberOfProjectiles == 2) {
					InstantiateMissile (-2.5f);
					InstantiateMissile (2.5f);
				} else if (stats.numberOfProjectiles == 1) {
					InstantiateMissile (0f);
				}
			}
		}



		// Closes the hitbox on the frame after it opened if 60% has already passed, which covers
		// attacks so short that both thresholds fall in one frame.
		if (swordTriggerFrame && relativeAttackTime >= 0.6f) {
			swordTriggerFrame = false;
			swordTriggerDisableRequested = false;
			DisableSwordTrigger ();
		} else if (swordTriggerFrame) {
			swordTriggerFrame = false;
		}

		// The sword hitbox opens at 35% of the attack, spawns a shockwave and switches hands for
		// the next swing's animation.
		if (attacking && relativeAttackTime >= 0.35f && swordTriggerRequested) {
			swordTriggerRequested = false;
			swordTriggerDisableRequested = true;
			swordTriggerFrame = true;
			EnableSwordTrigger ();
			SpawnShockwave ();
			currentHandRight = !currentHandRight;
		}

		if (attacking && relativeAttackTime >= 0.6f && swordTriggerDisableRequested && !swordTriggerFrame) {
			swordTriggerDisableRequested = false;
			DisableSwordTrigger ();
		}
				

		// The attack ends after its full time, and for weapon type 1 the arrow is shown again.
		if (attacking && timeSinceAttack >= stats.currentAttackTime) {

			attacking = false;

			DeleteWoosh ();


			if (inventoryHandler.equipPanels [0].itemInSlot.type == 1) {
				inventoryHandler.TurnArrowOn ();
			}
		}

		// The charge timer restarts on the first charging frame and counts up while charging
		// continues.
		if (chargingAttackThisFrame) {
			if (!lastFrameCharging) {
				stats.powerChargeTimer = 0;
			}
			stats.chargingPowerAttack = true;
			stats.powerChargeTimer += Time.deltaTime;
		} else {
			stats.chargingPowerAttack = false;
			lastFrameCharging = false;
		}
	}


	/// <summary>
	/// Aims at the raycast point, with a yaw correction. The factor 10/distance is capped at 5, so
	/// at distance 4 and aim yaw 90° the offset is 2.5 × 5 × 1 = 12.5°.
	/// </summary>
	private void Rotate()
	{

		Vector3 vector = hitinfo.point - trans.position;
		float distance = Mathf.Sqrt (vector.x * vector.x + vector.z * vector.z);
		float dynamicHelper = 10 / distance;
		if (dynamicHelper > 5f) {
			dynamicHelper = 5f;
		}

		float dynamicRotationCorrection = dynamicHelper * correctionAngle * Mathf.Sin (Quaternion.LookRotation (targetDirection).eulerAngles.y * Mathf.Deg2Rad);
		if (!dashing && !stats.inputDisabled) {
			// Normal turning is limited to rotationSpeed degrees per second, while instaRotate
			// snaps once and then clears itself.
			if (!instaRotate) {
				trans.rotation = Quaternion.RotateTowards (trans.rotation, Quaternion.LookRotation (targetDirection) * Quaternion.Euler (0, dynamicRotationCorrection, 0), rotationSpeed * Time.deltaTime);
			} else {
				trans.rotation = Quaternion.LookRotation (targetDirection) * Quaternion.Euler (0, dynamicRotationCorrection, 0);
				instaRotate = false;
			}
		} else {
			if (firstDashFrame) {
				if (swordDash == false) {
					animator.SetBool ("swordDash", false);
					// A non-sword dash whose animation axis is below −0.7 (moving mostly against
					// facing) faces away from the dash and plays the back dash.
					if (animationAxis.x >= -0.7) {
						trans.rotation = Quaternion.LookRotation (dashDirection);
						animator.SetBool ("dashBack", false);
					} else {
						trans.rotation = Quaternion.LookRotation (dashDirection * -1f);
						animator.SetBool ("dashBack", true);
					}
				} else {
					trans.rotation = Quaternion.LookRotation (dashDirection);
					animator.SetBool ("swordDash", true);
					animator.SetBool ("dashBack", false);
				}
			}
			// At dash end the character snaps back to the aim, and the sword hitbox and trail are
			// removed.
			if (lastDashFrame) {
				trans.rotation = Quaternion.LookRotation (targetDirection) * Quaternion.Euler (0, dynamicRotationCorrection, 0);

				DisableSwordTrigger ();
				DeleteWoosh ();
			}
		}
	}

	private void Move()
	{

		// OnTriggerStay keeps resetting slowTimeoutTimer inside a slow collider, so the slow lasts
		// until 0.05 s after leaving it.
		if (slowed) {
			if (slowTimeoutTimer >= 0.05f) {
				slowed = false;
				steppingInMud = false;
				stats.movementSlowPercent = 0f;
				stats.RecalculateSlows ();
			}
			slowTimeoutTimer += Time.deltaTime;
		}

		// Velocity moves toward the input target by at most acceleration × deltaTime per frame (2
		// × 0.02 = 0.04) and snaps to it once within that step.
		Vector3 direction = movement - currentMovement;
		if (direction.magnitude > acceleration * Time.deltaTime) {
			direction.Normalize ();
			direction *= acceleration;
			currentMovement = currentMovement + direction * Time.deltaTime;
		} else {
			currentMovement = movement;
		}
	}

	private void Regen() {
		stats.powerAttackCooldownTimer += Time.deltaTime;

		// The level-up display runs once per level-up because the flag is cleared afterwards.
		if (stats.hasLeveledUp) {
			Transform levelParticle = Instantiate (levelParticleEffect, trans.position, Quaternion.identity) as Transform;
			levelParticle.GetComponent<FollowPosition> ().target = trans;
			Destroy (levelParticle.gameObject, 5f);
			GameObject.Find ("levelUpText").GetComponent<Animator> ().SetTrigger ("go");
			GameObject.Find ("levelUpText").GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue ("jauns_limenis");
			GameObject.Find ("levelUpCaption3").GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue ("atlikusi_punkti") + stats.unspentLevel;
			GameObject.Find ("LevelUpBg").GetComponent<Animator> ().SetBool ("leveled", true);
			stats.hasLeveledUp = false;
		}

		if (stats.currentHealth < stats.currentMaxHealth) {
			// Health refills the full maximum over 30 s; stamina below refills over 5 s.
			stats.currentHealth +=  stats.currentMaxHealth / 30f * Time.deltaTime;
			stats.currentHealth = Mathf.Clamp (stats.currentHealth, 0, stats.currentMaxHealth);
		}

		// Stamina regen and dash-cost decay both pause while dashing, within dashTimeOut of a dash
		// end, while charging, or until 0.2 s past the power attack cooldown.
		if (!dashing && stats.timeSinceDashEnd > dashTimeOut && !stats.chargingPowerAttack && stats.powerAttackCooldownTimer > stats.powerAttackCooldownTime + 0.2f) {
			
			if (stats.currentStamina < stats.currentMaxStamina) {
				stats.currentStamina += stats.currentMaxStamina / 5f * Time.deltaTime;
				stats.currentStamina = Mathf.Clamp (stats.currentStamina, 0, stats.currentMaxStamina);
			}

			// The dash cost falls by a tenth of max stamina per second and never below
			// baseDashCost.
			stats.currentDashCost -= stats.currentMaxStamina / 10f * Time.deltaTime;
			if (stats.currentDashCost < stats.baseDashCost) {
				stats.currentDashCost = stats.baseDashCost;
			}

		}

		// The overlay alpha falls linearly from maxHurtAmount to 0 over fadeTime seconds after a
		// hit.
		if (currentFadeTime < fadeTime) {
			hurtEdge.color = new Color (hurtEdge.color.r, hurtEdge.color.g, hurtEdge.color.b, Mathf.Lerp (maxHurtAmount, 0f, currentFadeTime / fadeTime));
		} else {
			hurtEdge.color = new Color (hurtEdge.color.r, hurtEdge.color.g, hurtEdge.color.b, 0f);
		}

		currentFadeTime += Time.deltaTime;
		stepTimer += Time.deltaTime;
	}

	/// <summary>
	/// Runs after Move, so the burst velocity set here takes effect this frame and Move starts
	/// easing it back down the next frame.
	/// </summary>
	private void Dash() {
		if (dashing) {
			if(firstDashFrame) {
				firstDashFrame = false;
				// The dash burst is dashDirection × dashSpeed, so a max speed of 6 gives a
				// magnitude of 16.8.
				currentMovement = dashDirection * dashSpeed;
				animator.SetBool ("dashing", true);
				
				Transform dust = null;
				if(!swordDash) {
					dust = Instantiate (rollDust, trans.position, Quaternion.identity) as Transform;
				} else {
					dust = Instantiate (dashDust, trans.position, Quaternion.identity) as Transform;
				}
				dust.parent = trans;
				dust.localPosition = new Vector3 (inputVector.x * 0.2f, 0.5f, inputVector.z * 0.2f);
				Destroy (dust.gameObject, 3f);
			}
			if (lastDashFrame) {
				animator.SetBool("dashing", false);
				SetSwap();
				dashing = false;
				swordDash = false;
				lastDashFrame = false;
				// The dash leaves the character at max speed in the dash direction, and the easing
				// in Move slows it from there.
				currentMovement = dashDirection;
				stats.timeSinceDashEnd = 0f;


				if (inventoryHandler.equipPanels[0].itemInSlot.type == 1) {
					inventoryHandler.TurnArrowOn();
				}
			}

		}


		// Gravity is a constant downward speed, not an accumulated fall.
		controller.Move (new Vector3 (currentMovement.x, -gravity, currentMovement.z) * Time.deltaTime);

	}

	private void TellAnimator() {
		animator.SetBool ("charging", stats.chargingPowerAttack);
		animator.SetBool ("rightHand", currentHandRight);

		// The blend axes freeze during a dash, so the dash animation is not driven by the burst
		// speed.
		if (!dashing) {
			animator.SetFloat ("forward", animationAxis.x);
			animator.SetFloat ("sideways", animationAxis.y);
		}

		if (horizontalMagnitude < 0.1f) {
			animator.SetBool ("Moving", false);
		} else {
			animator.SetBool ("Moving", true);
		}

		// The swap waits until a dash ends; timeSinceAttack is set just past the new attack time
		// so the next attack can start at once.
		if (swapRequested && ! dashing) {
			EndAttack();
			inventoryHandler.SwapWeapons();
			stats.RecalculateStats();
			timeSinceAttack = stats.currentAttackTime + 0.1f;
			inventoryHandler.Draw(0);
			inventoryHandler.Draw(1);
			SetSwap();
			swapRequested = false;
		}
	}

	/// <summary>
	/// Works only while the scene toggle "spawnToggle" is on: keys 1 to 3 spawn every frame they
	/// are held, key 4 once per press, all at the aim point.
	/// </summary>
	void SpawnWolf()
	{
		if (GameObject.Find ("spawnToggle").GetComponent<Toggle> ().isOn == false ) { 
			return;
		}
		if (Input.GetKey (KeyCode.Alpha1) && stats.inputDisabled == false) { 
			Instantiate (goblinWar, hitinfo.point, trans.rotation);
		}
		if (Input.GetKey (KeyCode.Alpha2) && stats.inputDisabled == false) { 
			Instantiate (goblinRan, hitinfo.point, trans.rotation);
		}
		if (Input.GetKey (KeyCode.Alpha3) && stats.inputDisabled == false) { 
			Instantiate (vilks, hitinfo.point, trans.rotation);
		}
		if (Input.GetKeyDown (KeyCode.Alpha4) && stats.inputDisabled == false) { 
			Instantiate (zeltaVilks, hitinfo.point, trans.rotation);
		}
	}

	/// <summary>
	/// The hit is ignored while dead, invincible or stunned. Particles, camera shake and the
	/// overlay still run when takesDamage is false. 10 damage at 50 health left adds 0.4 to the
	/// overlay's current alpha.
	/// </summary>
	public void Damage(float damage) {

		if (stats.isDead) {
			return;
		}

		if (invincible == false && stunned == false) {
			invincible = true;
			currentinvincibleDuration = 0f;

			if (takesDamage) {
				stats.currentHealth -= damage;
			}

			Transform particle = Instantiate (damageParticleEffect, trans.position + new Vector3(0,1,0), Quaternion.identity) as Transform;
			particle.parent = trans;

			Destroy (particle.gameObject, 0.5f);
			playerCameraScript.Shake (0.1f, 12f, 0.35f);
			currentFadeTime = 0f;
			maxHurtAmount = hurtEdge.color.a + damage / stats.currentHealth * 2f;
		}
	}

	/// <summary>
	/// A hit collider named "kodiens" takes its damage from the MovingEnemy on its parent; a
	/// collider named "SlowCol" halves speed, and the "swamp" tag switches footsteps to the wet
	/// sound.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.name == "kodiens") {
			Damage (other.gameObject.transform.parent.GetComponent<MovingEnemy> ().attackDamage);
		}

		if (other.gameObject.name == "SlowCol") {
			slowed = true;
			slowTimeoutTimer = 0f;
			stats.movementSlowPercent = 0.5f;
			if (other.gameObject.tag == "swamp") {
				steppingInMud = true;
			}
			stats.RecalculateSlows ();
		}

	}

	void OnTriggerStay(Collider other) {
		if (other.gameObject.name == "SlowCol") {
			if (other.gameObject.tag == "swamp") {
				steppingInMud = true;
			}
			slowed = true;
			slowTimeoutTimer = 0f;
			stats.movementSlowPercent = 0.5f;
			stats.RecalculateSlows ();
		}
	}

	public void SetSwap() {
		animator.SetInteger ("weapon", inventoryHandler.equipPanels [0].itemInSlot.type);
		animator.SetTrigger ("swap");
	}

	/// <summary>
	/// Yaw is offset by −45°, the scale follows shockwaveModifier, and the animation speed is 1.5 /
	/// attack time, or 0.5 / dashDuration for a sword dash.
	/// </summary>
	private void SpawnShockwave() {
		if (!stats.shockwaveActive) {
			return;
		}

		Transform shock = Instantiate (shockWave, trans.position, Quaternion.Euler (trans.rotation.eulerAngles.x, trans.rotation.eulerAngles.y - 45f, trans.rotation.eulerAngles.z)) as Transform;
		shock.name = "shockwave";
		shock.localScale = new Vector3 (stats.shockwaveModifier, stats.shockwaveModifier, stats.shockwaveModifier);
		shock.parent = trans;
		if (!swordDash) {
			shock.GetComponent<Animator> ().speed = (1f / stats.currentAttackTime) * 1.5f;
		} else {
			shock.GetComponent<Animator> ().speed = (1f / stats.dashDuration) * 0.5f;
		}
	}

	/// <summary>
	/// Removes only shockwaves still parented to the player.
	/// </summary>
	private void DeleteYoungShockwaves() {
		foreach (Transform child in trans) {
			if (child.name == "shockwave") {
				Destroy (child.gameObject);
			}
		}
	}

	private void InstantiateMissile(float offset) {

		Vector3 factoryPosition = trans.position;
		Vector3 headPosition = new Vector3 (factoryPosition.x, trans.position.y + missileFloatingHeight, factoryPosition.z);	
		Transform spawnedMissile = Instantiate (missile, headPosition, trans.rotation) as Transform;
		// Rotates by offset degrees, then shifts sideways 0.05 units per degree in its own frame,
		// so offset 5 turns 5° and moves 0.25 units.
		spawnedMissile.Rotate (0f, offset, 0f);
		spawnedMissile.Translate (offset * 0.05f, 0f, 0f, Space.Self);
		spawnedMissile.GetComponent<Missile> ().damage = stats.currentDamage;
		spawnedMissile.GetComponent<Missile> ().piercesLeft = stats.pierceCount;
		spawnedMissile.GetComponent<Missile> ().speed *= stats.projectileVelocityModifier;
		spawnedMissile.GetComponent<Missile> ().friendly = true;
		spawnedMissile.FindChild ("model").localScale = new Vector3 (1, stats.projectileSize, stats.projectileSize);
		spawnedMissile.FindChild ("tracer").GetComponent<TrailRenderer> ().startWidth *= stats.projectileSize;
		spawnedMissile.FindChild ("tracer").GetComponent<TrailRenderer> ().material.SetColor ("_TintColor", stats.trailColor);

	}

	/// <summary>
	/// Unlike StopAttacking, leaves bursts, shockwaves and animator triggers untouched.
	/// </summary>
	private void EndAttack() {
		attacking = false;
		DeleteWoosh ();




		swordTriggerRequested = false;
		swordTriggerDisableRequested = false;
		DisableSwordTrigger ();
		swordTriggerFrame = false;
		arrowRequested = false;
	}

	private void SpawnWoosh() {
		Transform trail = Instantiate (swordTrail);
		trail.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Removes every object in the scene tagged "SwordTrail", so the trail prefab must carry that
	/// tag to be cleaned up.
	/// </summary>
	private void DeleteWoosh() {
		GameObject[] swordTrails = GameObject.FindGameObjectsWithTag ("SwordTrail");
		foreach (GameObject trail in swordTrails) {
			Destroy (trail);
		}
	}

	private void StopAttacking() {
		attacking = false;
		attackBursting = false;

		//trails
		DeleteWoosh ();

		//shockwaves
		if (stats.shockwaveActive) {
			DeleteYoungShockwaves ();
		}
		attackBursting = false;
		swordTriggerRequested = false;
		swordTriggerDisableRequested = false;
		DisableSwordTrigger ();
		swordTriggerFrame = false;
		arrowRequested = false;
		// Setting timeSinceAttack to exactly the attack time lets a new attack pass the strict >
		// check on the next frame.
		timeSinceAttack = stats.currentAttackTime;
		animator.ResetTrigger ("attack");
		animator.SetTrigger ("stopAnim");

	}

	private void EnableSwordTrigger() {
		swordTriggerCollider.enabled = true;
		swordTrigggerArrowCollector.enabled = true;
	}

	private void DisableSwordTrigger() {
		swordTriggerCollider.enabled = false;
		swordTrigggerArrowCollector.enabled = false;
	}

	/// <summary>
	/// The destroyed flag stops one missile from being counted twice, and a dead player leaves
	/// missiles untouched.
	/// </summary>
	public void OnProjectileEnter(Missile other) {
		if (other.destroyed) {
			return;
		}
		if (stats.isDead) {
			return;
		}

		other.destroyed = true;
		Destroy (other.gameObject);
		Damage (other.damage);
	}

	public void Step() {
		// A step sound plays at most every 0.2 s and only while squared speed is above 1.
		if (stepTimer > 0.2f && currentMovement.sqrMagnitude > 1f) {
			if (!steppingInMud) {
				audioHandler.PlaySound (audioHandler.step, trans, trans.position, 1);
			} else {
				audioHandler.PlaySound (audioHandler.stepWet, trans, trans.position, 0.8f);
			}
			stepTimer = 0;
		}
	}

}
