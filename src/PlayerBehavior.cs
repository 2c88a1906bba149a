using UnityEngine;

[RequireComponent(typeof(MusicBehavior))]
/// <summary>
/// The player's ship. It steers by the on-screen joystick (which also reads the axes), the touch
/// screen or the tilt, as the input options say, and is pushed back while touching a boss. Its
/// current weapon fires on the beat through the ship's own rhythm timer, with the song's pattern
/// for the weapon's tier; a hit costs health (less behind a shield) and a tier, and death ends the
/// play. Score, kills and health are shown on screen.
/// </summary>
public class PlayerBehavior : EntityBehavior
{
	public WeaponBehavior curWeapon;
	public WeaponBehavior altWeapon;
	public bool canFire = true;
	public bool touchingBoss;
	public int score;
	public int kills;

	/// <summary>
	/// Units a second at full stick, and while a boss pushes back.
	/// </summary>
	public float moveSpeed = 420.0f;
	public float pushSpeed = 200.0f;
	public float hitInvincibility = 1.0f;

	public GUIJoystick joystick;
	public TouchScreenMovement touchScreen;
	public GyroscopeInput gyroscope;
	public EQ eq;
	public GUIText scoreText;
	public GUIText killText;
	public GUIText healthText;

	private MusicBehavior musicBehavior;
	private WeaponBehavior firingWeapon;
	private int firingTier;

	public override void Awake()
	{
		base.Awake();
		musicBehavior = GetComponent<MusicBehavior>();
	}

	void Start()
	{
		health = maxHealth;
		transform.localScale = new Vector3(scaleRes, scaleRes, scaleRes);
		if (mySprite != null)
		{
			mySprite.PlayAnim("idle");
		}
		UpdateDisplay();
	}

	void Update()
	{
		// The weapon's pattern follows the weapon and its tier.
		if (SongManager.SongInitialized() && curWeapon != null && (curWeapon != firingWeapon || curWeapon.curTier != firingTier))
		{
			FireOnBeat();
		}

		if (TSGSystem.isPaused || IsDying() || !IsAlive())
		{
			return;
		}

		Vector2 input = joystick != null ? joystick.GetInput() : Vector2.zero;
		if (touchScreen != null && touchScreen.IsBeingTouched())
		{
			input = touchScreen.GetScreenInput();
		}
		else if (gyroscope != null && input == Vector2.zero && InputOptionManager.GetIsGyroscopeOn())
		{
			input = gyroscope.GetInput();
		}

		Vector3 p = transform.position;
		p.x += input.x * moveSpeed * scaleRes * Time.deltaTime;
		p.z += input.y * moveSpeed * scaleRes * Time.deltaTime;
		if (touchingBoss)
		{
			p.z -= pushSpeed * scaleRes * Time.deltaTime;
		}
		float halfWidth = mySprite != null ? mySprite.width * scaleRes / 2 : 0;
		float halfHeight = mySprite != null ? mySprite.height * scaleRes / 2 : 0;
		p.x = Mathf.Clamp(p.x, TSGSystem.GetLeftCameraEdge() + halfWidth, TSGSystem.GetRightCameraEdge() - halfWidth);
		p.z = Mathf.Clamp(p.z, TSGSystem.GetBottomCameraEdge() + halfHeight, TSGSystem.GetTopCameraEdge() - halfHeight);
		transform.position = p;
	}

	private void FireOnBeat()
	{
		firingWeapon = curWeapon;
		firingTier = curWeapon.curTier;
		RhythmBehaviorBlueprint pattern = SongManager.GetCurrentSong().weaponTierBehaviorsMap[curWeapon.behaviorName][curWeapon.curTier - 1];
		musicBehavior.ChangeBlueprint(pattern, true);
		musicBehavior.rhythmTimer.SetupAndStart(pattern.actions, pattern.totalMeasures, pattern.totalBeats, curWeapon.OnAction, true, 0, true, false);
	}

	/// <summary>
	/// Where the ship is on the screen, in pixels from the bottom left.
	/// </summary>
	public Vector2 GetPlayerPosition()
	{
		Vector3 p = transform.position;
		return new Vector2((p.x - TSGSystem.GetLeftCameraEdge()) / (2 * TSGSystem.worldHalfWidth) * Screen.width,
			(p.z - TSGSystem.GetBottomCameraEdge()) / (2 * TSGSystem.worldHalfHeight) * Screen.height);
	}

	public void DisableFiring()
	{
		canFire = false;
	}

	public void EnableFiring()
	{
		canFire = true;
	}

	public void SyncEQ(int band)
	{
		if (eq != null && eq.enabled)
		{
			eq.Spike(band);
		}
	}

	/// <summary>
	/// Adds the points; the display follows when asked.
	/// </summary>
	public void ModifyScore(int points, bool updateDisplay)
	{
		score += points;
		if (updateDisplay)
		{
			UpdateDisplay();
		}
	}

	public void ModifyKill()
	{
		kills++;
		UpdateDisplay();
	}

	public void Heal(float amount)
	{
		health = Mathf.Min(maxHealth, health + amount);
		UpdateDisplay();
	}

	/// <summary>
	/// A weapon pickup: a tier up for the weapon in hand, else the named weapon comes to hand and
	/// the old one becomes the alternate.
	/// </summary>
	public void TakeWeapon(string weaponName)
	{
		if (curWeapon.behaviorName == weaponName)
		{
			curWeapon.Upgrade();
			return;
		}
		foreach (WeaponBehavior weapon in GetComponents<WeaponBehavior>())
		{
			if (weapon.behaviorName == weaponName)
			{
				altWeapon = curWeapon;
				curWeapon = weapon;
				return;
			}
		}
	}

	public void SwapWeapons()
	{
		if (altWeapon == null)
		{
			return;
		}
		WeaponBehavior held = curWeapon;
		curWeapon = altWeapon;
		altWeapon = held;
		SongManager.QueueSoundEffect(SongManager.soundEffectNameDict["swapWeapons"]);
	}

	public override void ReduceHealth(float amount)
	{
		ReduceHealth(amount, string.Empty);
	}

	public override void ReduceHealth(float amount, string projectileTag)
	{
		if (!IsAlive() || IsDying() || invincible)
		{
			return;
		}
		if (shield != null && shield.IsAlive())
		{
			amount = shield.ReduceDamage(projectileTag, amount);
		}
		base.ReduceHealth(amount, projectileTag);
		curWeapon.Downgrade();
		UpdateDisplay();
		if (health <= 0)
		{
			DisableFiring();
			StartDeath();
			return;
		}
		mySprite.PlayAnim("hit");
		SetTempInvincibility(hitInvincibility);
	}

	public override void AnimCompleted()
	{
		if (IsDying())
		{
			// Death ends the play.
			mySprite.hidden = true;
			SongManager.EndSong();
		}
		else
		{
			mySprite.PlayAnim("idle");
		}
	}

	private void UpdateDisplay()
	{
		if (scoreText != null)
		{
			scoreText.text = "Score " + score;
		}
		if (killText != null)
		{
			killText.text = "Kills " + kills;
		}
		if (healthText != null)
		{
			healthText.text = "Health " + Mathf.Max(0, Mathf.CeilToInt(health));
		}
	}
}
