/*
 * Drives the color of a private copy of one material each frame from level, credits, music and
 * bomb events. Update runs five passes in a fixed order: flash, timed color change, overdrive
 * trigger, beat pulse, then UpdateColor, which picks one source by priority (flash, then color
 * change or overcharge, then beat, then the level or credits color) and writes it to the material.
 * Each animated effect lerps between a start and a goal vector in 0-255 units and divides by 255
 * into a Color. Public Set methods start a flash or a timed change, while beats and overdrive
 * flips are started from music band volume.
 */
using UnityEngine;

public class MaterialScript : MonoBehaviour {

	// ------------------------------------------------------
	// types
	
	private enum EOverDriveColor {
		/// <summary>
		/// None means no overdrive flip has happened since Start; the first flip then picks Black
		/// or White at random and later flips alternate.
		/// </summary>
		None,
		White,
		Black
	}
	
	// ------------------------------------------------------
	// statics
	
	// difference
	private static float BEAT_COLOR_FOREGROUND = 0;
	/// <summary>
	/// Per-channel offsets in 0-255 units added to the level color to get a beat goal; being
	/// static, every instance shares them, and each Start resets both to 0.
	/// </summary>
	private static float BEAT_COLOR_BACKGROUND = 0;
		
	/// <summary>
	/// Gray levels in 0-255 units used as overdrive and bomb activation goals, so 50 becomes
	/// 50/255, about 0.196 per channel.
	/// </summary>
	private static float COLOR_BLACK = 50;
	private static float COLOR_WHITE = 235;

	// ------------------------------------------------------
	// serialized

    [SerializeField]
    private Material chosenMaterial;
    
    /// <summary>
    /// Selects which level or credits color this material follows; only Foreground and Background
    /// take part in beats.
    /// </summary>
    [SerializeField]
    private EMaterialColor colorType;

	// ------------------------------------------------------
	// private
	
	private EOverDriveColor m_OverdriveColor;
	
	/// <summary>
	/// Per-instance copy made in Start from chosenMaterial, so color changes do not touch the
	/// shared asset; OnDestroy destroys it.
	/// </summary>
	private Material m_Material;
	
	private Vector3 m_TempVector;
	/// <summary>
	/// Start and goal of the timed color change in 0-255 units; SetBombActivationColor,
	/// SetBombBlastColor and SetOverdriveColor fill them from m_CurrentColor.
	/// </summary>
	private Vector3 m_StartColor;
	private Vector3 m_GoalColor;
	
	private Vector3 m_FlashStartColor;
	private Vector3 m_FlashGoalColor;
	
	private Vector3 m_BeatStartColor;
	private Vector3 m_BeatGoalColor;

	/// <summary>
	/// Last color written to the material, in 0-1 units; ApplyColor overwrites it every frame, and
	/// UpdateColorChange writes the in-progress lerp into it before UpdateColor reads it.
	/// </summary>
	private Color m_CurrentColor;
	private Color m_FlashColor;
	private Color m_BeatColor;
	private Color m_TempColor;
	
	private float m_ColorTimer;
	private float m_ColorTime;
	
	private float m_FlashTimer;
	private float m_FlashTime;
	/// <summary>
	/// Gray level in 0-255 units for the flash peak; -1 means pure white (255).
	/// </summary>
	private float m_FlashAlpa;

	private float m_BeatTimer;
	private float m_BeatTime;

	private bool m_ColorChanging;
	private bool m_FlashingIn;
	private bool m_FlashingOut;
	
	private bool m_BeatIn;
	private bool m_BeatOut;
	
	// credits view
	
	private bool m_Credits;
	private CreditsManager m_CreditsManager;
	
	// ------------------------------------------------------
	// methods

    public Material ChosenMaterial {
        // Returns the per-instance copy, which is null until Start has run.
        get { return this.m_Material; }
    }

	// Use this for initialization
	void Start() {
		// init	
		this.m_Material = new Material(this.chosenMaterial);
		this.m_TempVector = new Vector3();
		
		this.m_StartColor = new Vector3();
		this.m_GoalColor = new Vector3();
		
		this.m_FlashStartColor = new Vector3();
		this.m_FlashGoalColor = new Vector3();
		
		this.m_BeatStartColor = new Vector3();
		this.m_BeatGoalColor = new Vector3();
		
		this.m_CurrentColor = new Color();
		this.m_FlashColor = new Color();
		this.m_BeatColor = new Color();
		this.m_TempColor = new Color();
		
		// credits view
		this.m_Credits = false;
		// A scene object named CreditsManager switches this script into credits mode: colors come
		// from that manager, beats are skipped and CanUpdate no longer needs Game.
		GameObject credits = GameObject.Find("CreditsManager");
		if(credits != null) {
			this.m_CreditsManager = credits.GetComponent<CreditsManager>();
			this.m_Credits = true;
		}
		
		this.m_OverdriveColor = EOverDriveColor.None;
		
		BEAT_COLOR_BACKGROUND = 0;
		BEAT_COLOR_FOREGROUND = 0;
		
		// delete our chosen material reference
		this.chosenMaterial = null;
	}
	
	void OnDestroy() {
		DestroyImmediate(this.m_Material, false);
	}

	// Update is called once per frame
	private bool Update() {
		// Outside credits, nothing runs without Game and Game.Level or while paused, so the
		// material keeps its last color.
		if (!this.CanUpdate()) {
			return false;
		}
		
		// FLASH
		this.UpdateFlashColor();
		// Color change runs before overdrive, so a flip started this frame is first lerped on the
		// next frame.
		this.UpdateColorChange();
		
		// OVERDRIVE
		this.UpdateOverdrive();
		
		// BEAT
		this.UpdateBeatColor();
		
		// COLOR
		this.UpdateColor();
		
		return true;
	}
	
	public void SetFlash() {
		this.m_BeatIn = false;
		this.m_BeatOut = false;
		// -1 tells SetFlashIn and SetFlashOut to use white instead of a gray level; beats are
		// cancelled here but not in SetFlash(float), where UpdateBeatColor cancels them anyway
		// while the flash runs.
		this.m_FlashAlpa = -1;
		this.SetFlashIn();
	}
	
	/// <summary>
	/// The value is a gray level in 0-255 units, e.g. 128 flashes to about 0.5 per channel; -1
	/// gives white.
	/// </summary>
	public void SetFlash(float alpha) {
		this.m_FlashAlpa = alpha;
		this.SetFlashIn();
	}

	/// <summary>
	/// Starts a timed change from the current color to gray 50 or 235; with random, Random.Range(0,
	/// 2) returns 0 or 1 with equal chance, otherwise the goal is always 235.
	/// </summary>
	public void SetBombActivationColor(bool random) {
		this.m_BeatIn = false;
		this.m_BeatOut = false;
		
		this.m_StartColor.x = this.m_CurrentColor.r*255.0f;
		this.m_StartColor.y = this.m_CurrentColor.g*255.0f;
		this.m_StartColor.z = this.m_CurrentColor.b*255.0f;
		
		if(random) {
			int result = Random.Range(0, 2);
			
			switch(result) {
				case 0:
					this.m_GoalColor.x = COLOR_BLACK;
					this.m_GoalColor.y = COLOR_BLACK;
					this.m_GoalColor.z = COLOR_BLACK;
					break;
				
				case 1:
					this.m_GoalColor.x = COLOR_WHITE;
					this.m_GoalColor.y = COLOR_WHITE;
					this.m_GoalColor.z = COLOR_WHITE;
					break;
			}
		} else {
			this.m_GoalColor.x = COLOR_WHITE;
			this.m_GoalColor.y = COLOR_WHITE;
			this.m_GoalColor.z = COLOR_WHITE;
		}
		
		// Resetting the timer restarts any change already in progress from wherever m_CurrentColor
		// now is.
		this.m_ColorTimer = 0;
		this.m_ColorTime = Tuner.BombActivationTime;
		
		this.m_ColorChanging = true;
	}
	
	public void SetBombBlastColor() {
		this.m_BeatIn = false;
		this.m_BeatOut = false;
		
		this.m_StartColor.x = this.m_CurrentColor.r*255.0f;
		this.m_StartColor.y = this.m_CurrentColor.g*255.0f;
		this.m_StartColor.z = this.m_CurrentColor.b*255.0f;
		
		// The goal is the level's base foreground color, so the material fades from its current
		// color back to that color over Tuner.BombBlastTime.
		Color color = Game.Level.ForegroundColor;
		this.m_GoalColor.x = color.r*255.0f;
		this.m_GoalColor.y = color.g*255.0f;
		this.m_GoalColor.z = color.b*255.0f;
		
		this.m_ColorTimer = 0;
		this.m_ColorTime = Tuner.BombBlastTime;
		
		this.m_ColorChanging = true;
	}
	
	/// <summary>
	/// Called on each loud enough frame while overcharged; each call restarts the change, so rapid
	/// calls keep flipping between 50 and 235 before the previous flip ends.
	/// </summary>
	public void SetOverdriveColor() {
		this.m_BeatIn = false;
		this.m_BeatOut = false;
		
		switch(this.m_OverdriveColor) {
			case EOverDriveColor.None:
				// The first flip starts from the level's foreground color rather than whatever the
				// material last showed.
				this.m_CurrentColor = Game.Level.ForegroundColor;
				
				this.m_StartColor.x = this.m_CurrentColor.r*255.0f;
				this.m_StartColor.y = this.m_CurrentColor.g*255.0f;
				this.m_StartColor.z = this.m_CurrentColor.b*255.0f;

				// Example: the first call picks Black, goal 50; the next call switches to White,
				// starting from the current color with goal 235; the one after goes back to Black.
				this.m_OverdriveColor = (Random.Range(0, 2) == 0)? EOverDriveColor.Black : EOverDriveColor.White;
				if(this.m_OverdriveColor == EOverDriveColor.Black) {
					this.m_GoalColor.x = COLOR_BLACK;
					this.m_GoalColor.y = COLOR_BLACK;
					this.m_GoalColor.z = COLOR_BLACK;
				} else {
					this.m_GoalColor.x = COLOR_WHITE;
					this.m_GoalColor.y = COLOR_WHITE;
					this.m_GoalColor.z = COLOR_WHITE;
				}

				break;
				
			case EOverDriveColor.Black:
				this.m_OverdriveColor = EOverDriveColor.White;
				
				this.m_StartColor.x = this.m_CurrentColor.r*255.0f;
				this.m_StartColor.y = this.m_CurrentColor.g*255.0f;
				this.m_StartColor.z = this.m_CurrentColor.b*255.0f;
				
				this.m_GoalColor.x = COLOR_WHITE;
				this.m_GoalColor.y = COLOR_WHITE;
				this.m_GoalColor.z = COLOR_WHITE;
				
				break;
			
			case EOverDriveColor.White:
				this.m_OverdriveColor = EOverDriveColor.Black;
				
				this.m_StartColor.x = this.m_CurrentColor.r*255.0f;
				this.m_StartColor.y = this.m_CurrentColor.g*255.0f;
				this.m_StartColor.z = this.m_CurrentColor.b*255.0f;
				
				this.m_GoalColor.x = COLOR_BLACK;
				this.m_GoalColor.y = COLOR_BLACK;
				this.m_GoalColor.z = COLOR_BLACK;
				
				break;	
		}
		
		this.m_ColorTimer = 0;
		this.m_ColorTime = Tuner.OverDriveFlipTime;
		
		this.m_ColorChanging = true;
	}
	
	private void SetFlashIn() {
		// The flash starts from the level's current foreground color, in 0-255 units like all
		// these vectors.
		this.m_FlashStartColor = Game.Level.ForegroundColorCurrent;
		
		
		// hard overide the background color to white, flash bomb green
		if(this.m_FlashAlpa == -1) {
			this.m_FlashGoalColor.x = 255;
			this.m_FlashGoalColor.y = 255;
			this.m_FlashGoalColor.z = 255;
		} else {
			this.m_FlashGoalColor.x = this.m_FlashAlpa;
			this.m_FlashGoalColor.y = this.m_FlashAlpa;
			this.m_FlashGoalColor.z = this.m_FlashAlpa;
		}

		this.m_FlashTimer = 0;
		// Each half of the flash takes half of Tuner.TunnelFlashTime, e.g. 0.4 s gives 0.2 s in
		// and 0.2 s back out.
		this.m_FlashTime = Tuner.TunnelFlashTime / 2f;
		
		this.m_FlashingIn = true;
	}
	
	private void SetFlashOut() {
		// hard overide the background color to white, flash bomb green
		if(this.m_FlashAlpa == -1) {
			this.m_FlashStartColor.x = 255;
			this.m_FlashStartColor.y = 255;
			this.m_FlashStartColor.z = 255;	
		} else {
			this.m_FlashStartColor.x = this.m_FlashAlpa;
			this.m_FlashStartColor.y = this.m_FlashAlpa;
			this.m_FlashStartColor.z = this.m_FlashAlpa;
		}
		
		// Returns to the level's current foreground color as it is now, which may differ from
		// where the flash started.
		this.m_FlashGoalColor = Game.Level.ForegroundColorCurrent;

		this.m_FlashTimer = 0;
		this.m_FlashTime = Tuner.TunnelFlashTime / 2f;
		
		this.m_FlashingOut = true;
	}
	
	private void UpdateFlashColor() {
		if(!(this.m_FlashingIn || this.m_FlashingOut)) {
			return;
		}
		
		// set color
		this.m_FlashTimer += Time.deltaTime;
		
		// Clamping makes percent reach exactly 1 and the equality test below true; e.g. with a 0.2
		// s half, a timer of 0.18 plus a 0.05 s frame becomes 0.2 instead of 0.23.
		if(this.m_FlashTimer > this.m_FlashTime) {
			this.m_FlashTimer = this.m_FlashTime;
		}
		
		float percent = this.m_FlashTimer/this.m_FlashTime;
		
		this.m_TempVector = Vector3.Lerp(this.m_FlashStartColor, this.m_FlashGoalColor, percent);
		
		this.m_FlashColor.r = this.m_TempVector.x/255.0f;
		this.m_FlashColor.g = this.m_TempVector.y/255.0f;
		this.m_FlashColor.b = this.m_TempVector.z/255.0f;
		
		// is complete
		if(this.m_FlashTimer == this.m_FlashTime) {
			// Finishing the in half chains straight into the out half; finishing the out half ends
			// the flash, and UpdateColor falls back to its other sources next frame.
			if(this.m_FlashingIn) {
				this.m_FlashingIn = false;
				this.SetFlashOut();
			} else {
				this.m_FlashingOut = false;
			}
		}
	}
	
	/// <summary>
	/// Begins a beat pulse from the level's current color toward that color plus the static offset,
	/// clamped to 0-255, e.g. 250 + 20 = 270 becomes 255.
	/// </summary>
	private void SetBeatIn() {
		switch(this.colorType) {
			case EMaterialColor.Foreground:
				this.m_BeatStartColor = Game.Level.ForegroundColorCurrent;
				break;
				
			case EMaterialColor.Background:
				this.m_BeatStartColor = Game.Level.BackgroundColorCurrent;
				break;
		}
		
		// m_BeatColor is seeded with the start so UpdateColor has a beat color before the first
		// lerp step.
		this.m_BeatColor.r = this.m_BeatStartColor.x/255.0f;
		this.m_BeatColor.g = this.m_BeatStartColor.y/255.0f;
		this.m_BeatColor.b = this.m_BeatStartColor.z/255.0f;

		this.m_BeatGoalColor = this.m_BeatStartColor;
		
		switch(this.colorType) {
			case EMaterialColor.Foreground:
				this.m_BeatGoalColor.x += BEAT_COLOR_FOREGROUND;
				this.m_BeatGoalColor.y += BEAT_COLOR_FOREGROUND;
				this.m_BeatGoalColor.z += BEAT_COLOR_FOREGROUND;
				break;
				
			case EMaterialColor.Background:
				this.m_BeatGoalColor.x += BEAT_COLOR_BACKGROUND;
				this.m_BeatGoalColor.y += BEAT_COLOR_BACKGROUND;
				this.m_BeatGoalColor.z += BEAT_COLOR_BACKGROUND;
				break;
		}
		
		this.m_BeatGoalColor = this.ValidateColor(this.m_BeatGoalColor);

		// Each half of a beat takes half of Tuner.EnvironmentBeatTime.
		this.m_BeatTimer = 0;
		this.m_BeatTime = Tuner.EnvironmentBeatTime/2f;
		
		this.m_BeatIn = true;
	}
	
	private void SetBeatOut() {
		// Starts back from the beat color reached so far, so the out half does not jump.
		this.m_BeatStartColor.x = this.m_BeatColor.r*255.0f;
		this.m_BeatStartColor.y = this.m_BeatColor.g*255.0f;
		this.m_BeatStartColor.z = this.m_BeatColor.b*255.0f;
				
		switch(this.colorType) {
			case EMaterialColor.Foreground:
				this.m_BeatGoalColor = Game.Level.ForegroundColorCurrent;
				break;
				
			case EMaterialColor.Background:
				this.m_BeatGoalColor = Game.Level.BackgroundColorCurrent;
				break;
		}
		
		this.m_BeatTimer = 0;
		this.m_BeatTime = Tuner.EnvironmentBeatTime/2f;
		
		this.m_BeatOut = true;		
    }	
	
	/// <summary>
	/// Advances a running beat, or starts one when the music band is loud enough in the listed
	/// level states; flashes, timed color changes and overcharge cancel any running beat.
	/// </summary>
	private void UpdateBeatColor() {
		// exit if credits view
		if(this.m_Credits) {
			return;
		}
		
		// temp setting
		if(BEAT_COLOR_FOREGROUND > 0 && BEAT_COLOR_BACKGROUND == 0) {
			return;
		}
		
		// Structure materials never beat.
		if((this.colorType == EMaterialColor.Foreground)
			|| (this.colorType == EMaterialColor.Background)) {
			
			// check exlusion settings
			if(this.m_FlashingIn || this.m_FlashingOut) {
				this.m_BeatIn = false;
				this.m_BeatOut = false;
				return;
			}
			
			if(Game.Instance != null) {
				// The color change and overcharge checks are skipped when Game.Instance is null.
				if(this.m_ColorChanging || Game.PlayerManager.OverCharge) {
					this.m_BeatIn = false;
					this.m_BeatOut = false;
					return;
				}
			}

			// update current beat setting
			if(this.m_BeatIn || this.m_BeatOut) {
				// set color
				this.m_BeatTimer += Time.deltaTime;
				
				// Same clamp as the flash, so the equality test below can end each half.
				if(this.m_BeatTimer > this.m_BeatTime) {
					this.m_BeatTimer = this.m_BeatTime;
				}
				
				float percent = this.m_BeatTimer/this.m_BeatTime;
				
				this.m_TempVector = Vector3.Lerp(this.m_BeatStartColor, this.m_BeatGoalColor, percent);
				
				this.m_BeatColor.r = this.m_TempVector.x/255.0f;
				this.m_BeatColor.g = this.m_TempVector.y/255.0f;
				this.m_BeatColor.b = this.m_TempVector.z/255.0f;
				
				// is complete
				if(this.m_BeatTimer == this.m_BeatTime) {
					// An in half chains into SetBeatOut and an out half ends the pulse, so a new
					// beat can only trigger once both halves finish.
					if(this.m_BeatIn) {
						this.m_BeatIn = false;
						this.SetBeatOut();
					} else {
						this.m_BeatOut = false;
					}
				}
				
			// otherwise check for beat trigger
			} else {
				//only should be in:
				//- Title Screen
				//- Level Progress
				//- Level Complete
				//- Reward Item Screen
				//- Boosting
				if(Game.Level.LevelState == ELevelState.LevelStartTitle ||
				   Game.Level.LevelState == ELevelState.LevelProgress ||
				   Game.Level.LevelState == ELevelState.LevelGoalCollect ||
				   Game.Level.LevelState == ELevelState.LevelGoalReward ||
				   Game.Level.LevelState == ELevelState.ItemBoosting) {
				   
					float volume = MusicBeatData.BandVol(100, 500); // average for tom
					// The band volume is scaled by 10 before the threshold test, e.g. 0.08 becomes
					// 0.8 and triggers when Tuner.OverDriveSensitivity is 0.8 or lower.
					volume *= 10;
					
					if(volume >= Tuner.OverDriveSensitivity) {
						this.SetBeatIn();
					}
				}
			}
		}
	}
	
	private void UpdateColorChange() {
		if(!this.m_ColorChanging) {
			return;
		}
		
		if(Game.BombManager.Active) {
			// use tk2dUITime for color change, catching up effect
			this.m_ColorTimer += tk2dUITime.deltaTime;
		} else {
			this.m_ColorTimer += Time.deltaTime;
		}
		
		if(this.m_ColorTimer > this.m_ColorTime) {
			this.m_ColorTimer = this.m_ColorTime;
		}
		
		float percent = this.m_ColorTimer/this.m_ColorTime;
		
		// Lerping in 0-255 units then dividing by 255 gives, e.g., halfway from 50 to 235 as
		// 142.5, or about 0.559.
		this.m_TempVector = Vector3.Lerp(this.m_StartColor, this.m_GoalColor, percent);
		
		this.m_CurrentColor.r = this.m_TempVector.x/255.0f;
		this.m_CurrentColor.g = this.m_TempVector.y/255.0f;
		this.m_CurrentColor.b = this.m_TempVector.z/255.0f;
		
		// The finishing frame still shows the goal, but UpdateColor then stops preferring
		// m_CurrentColor, so the material returns to its normal color on the next frame unless
		// overcharge is active.
		if(this.m_ColorTimer == this.m_ColorTime) {
			this.m_ColorChanging = false;
		}
	}
	
	private void UpdateOverdrive() {
		if(Game.Instance == null) {
			return;
		}
		
		// Overdrive flips only happen while the player is overcharged, using the same scaled
		// volume test as beats.
		if(!Game.PlayerManager.OverCharge) {
			return;
		}
		
		float volume = MusicBeatData.BandVol(100, 500); // average for tom
		volume *= 10;
		
		if(volume >= Tuner.OverDriveSensitivity) {
			this.SetOverdriveColor();
		}
	}
	
	/// <summary>
	/// Picks one source by priority; an earlier source hides the later ones even while they keep
	/// running.
	/// </summary>
	private bool UpdateColor() {
		if(this.m_FlashingIn || this.m_FlashingOut) {
			this.m_TempColor = this.m_FlashColor;
		
		} else if(Game.Instance != null && (this.m_ColorChanging || Game.PlayerManager.OverCharge)) {
			// During overcharge with no running change this holds m_CurrentColor, so the material
			// keeps the last flip goal.
			this.m_TempColor = this.m_CurrentColor;
			
		} else if(this.m_BeatIn || this.m_BeatOut) {
			switch(this.colorType) {
				case EMaterialColor.Foreground:
					this.m_TempColor = this.m_BeatColor;
					break;
					
				case EMaterialColor.Background:
					// A background beat tints the skybox through its _Tint property while the
					// material itself keeps its normal background color.
					RenderSettings.skybox.SetColor("_Tint", this.m_BeatColor);
					this.SetNormalColor();
					break;
			}
			
		} else {
			this.SetNormalColor();
		}
		
		// apply color
		this.ApplyColor();
		
		return true;
	}
	
	/// <summary>
	/// Copies the base color for colorType from the credits manager or the level; any other
	/// colorType leaves m_TempColor as it was.
	/// </summary>
	private void SetNormalColor() {
		switch(this.colorType) {
			case EMaterialColor.Foreground:
				if(this.m_Credits) {
					this.m_TempColor = this.m_CreditsManager.ForegroundColor;
				} else {
					this.m_TempColor = Game.Level.ForegroundColor;
				}
				break;
				
			case EMaterialColor.Background:
				if(this.m_Credits) {
					this.m_TempColor = this.m_CreditsManager.BackgroundColor;
				} else {
					this.m_TempColor = Game.Level.BackgroundColor;
				}
				break;
				
			case EMaterialColor.Structure:
				if(this.m_Credits) {
					this.m_TempColor = this.m_CreditsManager.StructureColor;
				} else {
					this.m_TempColor = Game.Level.StructureColor;
				}
				break;
		}
	}
	
	private void ApplyColor() {
		// Clamping first keeps m_CurrentColor, which later color changes start from, within 0-1
		// with alpha 1.
		this.ValidateColor();
		this.m_CurrentColor = this.m_TempColor;
		this.m_Material.color = this.m_CurrentColor;
	}
	
	private void ValidateColor() {
		if(this.m_TempColor.r < 0.0f) {
			this.m_TempColor.r = 0.0f;
		} else if(this.m_TempColor.r > 1.0f) {
			this.m_TempColor.r = 1.0f;
		}
		
		if(this.m_TempColor.g < 0.0f) {
			this.m_TempColor.g = 0.0f;
		} else if(this.m_TempColor.g > 1.0f) {
			this.m_TempColor.g = 1.0f;
		}
		
		if(this.m_TempColor.b < 0.0f) {
			this.m_TempColor.b = 0.0f;
		} else if(this.m_TempColor.b > 1.0f) {
			this.m_TempColor.b = 1.0f;
		}
		
		// Alpha is forced to 1, so any alpha in the source colors is ignored.
		this.m_TempColor.a = 1.0f;
	}
	
	/// <summary>
	/// 0-255 version used for beat goals; Vector3 is a struct, so the caller gets back a clamped
	/// copy.
	/// </summary>
	private Vector3 ValidateColor(Vector3 vector) {
		if(vector.x < 0.0f) {
			vector.x = 0.0f;
		} else if(vector.x > 255.0f) {
			vector.x = 255.0f;
		}
		
		if(vector.y < 0.0f) {
			vector.y = 0.0f;
		} else if(vector.y > 255.0f) {
			vector.y = 255.0f;
		}
		
		if(vector.z < 0.0f) {
			vector.z = 0.0f;
		} else if(vector.z > 255.0f) {
			vector.z = 255.0f;
		}
		
		return vector;
	}
	
	/// <summary>
	/// In credits mode updates run even when Game is missing or paused.
	/// </summary>
	private bool CanUpdate() {
		if(!this.m_Credits) {
			if(Game.Instance == null || Game.Level == null) {
				return false;
			}
		}
		
		if(!this.m_Credits && Game.Paused) {
			return false;
		}

		return true;
	}
}
