/*
 * Runs timed power-ups for the player. HandleEffect picks a random entry from the bonus model
 * list, shows its description and slider, and calls the matching action from the events dictionary
 * with the static bonusActive flag set to true. Every action reads that flag: it applies its
 * effect when the flag is true and undoes it when false, so the same action both starts and ends a
 * bonus. UpdateSlider counts the time down each frame and, at zero, clears the flag and calls the
 * action again. ResetBonusEffect does the same early, on death or when a new bonus replaces a
 * running one, and Revive starts the first listed bonus directly and removes all BonusHandler
 * objects from the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;

public class BonusController : MonoBehaviour {
	/// <summary>
	/// These names are the dictionary keys and must match each bonus model's name, because actions
	/// are looked up by model.name.
	/// </summary>
	public const string IMMORTAL = "Immortal";
	public const string SMALLER = "Smaller";
	public const string CARROTS = "Carrots";

	public const string HIGHJUMP = "HighJump";
	public const string TRIPLEJUMP = "TripleJump";
	public const string SLOW = "Slow";
	public const string SPEED = "Speed";

	public const string SCORE = "Score";

	private readonly float acceleration = 0.1f;
	private readonly float slowDown = 0.5f;
	private readonly float speedUp = -6.8f;
	private readonly float smallScale = 0.4f;

	private const string ANIMATOR_UI = "UI";
	private int animatorUi;

	/// <summary>
	/// Static, so other classes can read or set it without a reference. It is set back to true when
	/// a timed bonus ends or carrots are given, and to false on revive.
	/// </summary>
	public static bool shouldSpawnBonus = true;
	public static float timeScale = 1f;

	private static bool bonusActive = false;

	private Animator descriptionAnimator;
	private Animator bonusAnimator;

	private GameObject bonus;
	private Slider slider;
	private Text description;

	private BonusModel.Bonus model;

	// how long the current bonus will still last
	private float timeRemaining;

	private Dictionary<string, Action> events;

	private void Start() {
		App.Instance.controller.game.Revive += Revive;
		App.Instance.controller.game.OnPlayerDeath += OnDeath;
		bonus = App.Instance.view.ui.bonuses.bonus;
		slider = App.Instance.view.ui.bonuses.timer;
		animatorUi = Animator.StringToHash(ANIMATOR_UI);
		bonusAnimator = bonus.GetComponent<Animator>();
		description = App.Instance.view.ui.bonuses.description;
		descriptionAnimator = description.GetComponent<Animator>();

		FunnyEvents eventsControl = FindObjectOfType<FunnyEvents>();

		// The dictionary is only built here, so HandleEffect, UpdateSlider and Revive need Start
		// to have run first.
		events = new Dictionary<string, Action>() {
			{
				IMMORTAL,
				() => {
					BonusModel.immortal = bonusActive;
				}
			},{
				SMALLER,
				() => {
					if (bonusActive) {
						StartCoroutine(ChangeRabbitSize(smallScale, true));
					} else {
						App.Instance.view.bunny.transform.localScale = Vector3.one;
					}
				}
			},{
				CARROTS,
				() => {
					// Range with ints excludes the upper bound, so this gives 5, 10 or 15 carrots.
					int carrotsNumber = UnityEngine.Random.Range(1, 4) * 5;
					// adding carrots in game
					if (bonusActive) {
						App.Instance.model.game.Carrots += carrotsNumber;
					}
					MPlugin.Instance.SaveData.totalCarrots += carrotsNumber;
					eventsControl.CarrotsGatheredEvent(carrotsNumber);
					StartCoroutine(ShowDescription(string.Format(LocalizationManager.instance.GetLocalizedValue(model.description), carrotsNumber)));
					shouldSpawnBonus = true;
				}
			},{
				HIGHJUMP,
				() => {
					App.Instance.controller.bunny.jumpMultiplier = bonusActive ? 1.3f : 1f;
				}
			},{
				TRIPLEJUMP,
				() => {
					App.Instance.controller.bunny.trippleJump = bonusActive;
				}
			},{
				SLOW,
				() => {
					// Time.deltaTime is scaled too, so the countdown in UpdateSlider slows with
					// the game: a bonus lasting 10 seconds takes 20 real seconds at 0.5.
					timeScale = bonusActive ? slowDown : 1f;
					Time.timeScale = timeScale;
				}
			},{
				SPEED,
				() => {
					// SpeedUp moves the obstacle speed x toward -6.8 by 0.1 per frame, and ending
					// the bonus ramps it back toward the obstacle controller's max_speed. Starting
					// at -5.0, the ramp down takes about 18 frames.
					StartCoroutine(!bonusActive ? SlowDown(App.Instance.controller.obstacle.max_speed) : SpeedUp(speedUp));
				}
			},{
				SCORE,
				() => {
					// While the multiplier is 2, checkpoint markers already touching the floor
					// whose x is larger than twice the camera's orthographic size have their
					// checkpoint handled at once. CheckpointHandler's early handling only reacts
					// when a marker enters the floor.
					App.Instance.model.bonus.speedMultilpier = bonusActive? 2f : 1f;
					foreach(var checkpoint in FindObjectsOfType<CheckpointHandler>()){
						if(checkpoint.checkpoint && checkpoint.colliding){
							float distanceBeforeScreen = checkpoint.transform.position.x - Camera.main.orthographicSize*2;
							if(distanceBeforeScreen > 0){
								FindObjectOfType<ObstacleController>().HandleCheckpoint();
							}
						}
					}
				}
			}
		};
	}

	/// <summary>
	/// Steps all three axes by 0.05 per frame until x crosses size, and only x is checked. Going
	/// from scale 1 down to 0.4 takes about twelve frames.
	/// </summary>
	private IEnumerator ChangeRabbitSize(float size, bool decrease) {
		GameObject bunny = App.Instance.view.bunny;
		if (decrease) {
			while (bunny.transform.localScale.x > size) {
				bunny.transform.localScale = new Vector3(bunny.transform.localScale.x - 0.05f, bunny.transform.localScale.y - 0.05f, bunny.transform.localScale.z - 0.05f);
				yield return new WaitForEndOfFrame();
			}
		} else {
			while (bunny.transform.localScale.x < size) {
				bunny.transform.localScale = new Vector3(bunny.transform.localScale.x + 0.05f, bunny.transform.localScale.y + 0.05f, bunny.transform.localScale.z + 0.05f);
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/// <summary>
	/// Both ramps first switch off the obstacle controller's accelerate flag. SlowDown raises
	/// BASIC_SPEED.x by 0.1 per frame until it reaches spd, and SpeedUp lowers it until it is at or
	/// below spd.
	/// </summary>
	private IEnumerator SlowDown(float spd) {
		App.Instance.controller.obstacle.accelerate = false;
		while (ObstaclesModel.BASIC_SPEED.x < spd) {
			ObstaclesModel.BASIC_SPEED.x += acceleration;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
	}

	private IEnumerator SpeedUp(float spd) {
		App.Instance.controller.obstacle.accelerate = false;
		while (ObstaclesModel.BASIC_SPEED.x > spd) {
			ObstaclesModel.BASIC_SPEED.x -= acceleration;
			yield return new WaitForEndOfFrame();
		}
	}

	// randomly selecting from an array and setting field 'model'
	public void HandleEffect() {
		// Undoing the running bonus first keeps two effects from stacking and stops its
		// coroutines.
		if(bonusActive) {
			ResetBonusEffect();
		}
		// Random.Range(0, Count) picks 0 to Count-1, so the model list needs at least as many
		// entries as the dictionary, which holds eight.
		int index = UnityEngine.Random.Range(0, events.Count);
		model = App.Instance.model.bonus.bonuses[index];

		// setting the value of time to pass to the slider
		timeRemaining = model.duration;

		// Instant bonuses show their own description from their action, with their values filled
		// in.
		if(!Mathf.Approximately(model.duration, 0f)) {
			// activating & updating the slider
			slider.gameObject.SetActive(true);
			StartCoroutine(ShowDescription(LocalizationManager.instance.GetLocalizedValue(model.description)));
		}

		bonusActive = true;
		events[model.name].Invoke();
		// An instant bonus (duration 0, carrots) is over once applied; UpdateSlider would run it again.
		if(Mathf.Approximately(model.duration, 0f)) {
			bonusActive = false;
		}
		// Tints the slider's first grandchild image to the current background color.
		slider.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = ObstacleController.CurrentBackgroundColor;
	}

	private IEnumerator ShowDescription(string text) {
		// setting description UI
		description.color = Color.white;
		description.text = text;
		descriptionAnimator.SetTrigger("Show");
		// Waits the length of layer 0's current state twice, then sets the same trigger again and
		// waits once more. Each length is read at the moment of that wait, from whatever state is
		// current then.
		yield return new WaitForSeconds(descriptionAnimator.GetCurrentAnimatorStateInfo(0).length);
		yield return new WaitForSeconds(descriptionAnimator.GetCurrentAnimatorStateInfo(0).length);
		descriptionAnimator.SetTrigger("Show");
		yield return new WaitForSeconds(descriptionAnimator.GetCurrentAnimatorStateInfo(0).length);
	}

	// update the slider UI
	private void Update() {
		if (Input.GetKeyDown(KeyCode.G)) {
			this.HandleEffect();
		}
		// hide and end bonus
		UpdateSlider();
	}

	private void UpdateSlider() {
		if (bonusActive == false) {
			return;
		}
		// updating time
		timeRemaining -= Time.deltaTime;
		// Slider clamps its value into its range, so with a range starting at 0 an overshoot past
		// zero still reads 0 and ends the bonus. For example, a duration of 8 with 2 seconds left
		// shows 0.25.
		slider.value = timeRemaining / model.duration;
		if (Mathf.Approximately(slider.value, 0f)) {
			StartCoroutine(HideUI());
			// The flag is cleared before the action runs so that the action undoes its effect.
			bonusActive = false;
			BonusController.shouldSpawnBonus = true;
			events[model.name].Invoke();
		}
	}

	private IEnumerator HideUI() {
		bonusAnimator.SetTrigger(animatorUi);
		yield return new WaitForSeconds(bonusAnimator.GetCurrentAnimatorStateInfo(0).length);
		slider.gameObject.SetActive(false);
	}
	
	public void OnDeath() {
		// reset all UI elements (idle state animation)
		this.ResetBonusEffect();
	}

	// hide the slider if we lose & end effect
	private void ResetBonusEffect() {
		// Stopping coroutines first halts any size or speed ramp and the description. The undo
		// call below may then start a new ramp, which survives. Immortality is cleared below even
		// when no bonus was running.
		StopAllCoroutines();
		slider.gameObject.SetActive(false);
		descriptionAnimator.Play("IdleState");
		// Immortal isn't getting disabled (bonusActive = true)
		if(bonusActive) {
			bonusActive = false;
			events[model.name].Invoke();
		}
		BonusModel.immortal = false;
	}

	public void Revive() {
		// setting immortal state
		bonusActive = true;
		// Always uses the first entry in the model list rather than a random one.
		model = App.Instance.model.bonus.bonuses[0];

		// setting the value of time to pass to the slider
		timeRemaining = model.duration;

		// activating & updating the slider
		slider.gameObject.SetActive(true);
		StartCoroutine(ShowDescription(LocalizationManager.instance.GetLocalizedValue(model.description)));

		events[model.name].Invoke();
		slider.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = ObstacleController.CurrentBackgroundColor;
		BonusHandler[] list = FindObjectsOfType<BonusHandler>();
		
		// Spawning stays off until UpdateSlider ends this bonus, and pickups already in the scene
		// are destroyed.
		BonusController.shouldSpawnBonus = false;
		if(list != null) {
        	foreach (BonusHandler item in list) {
				Destroy(item.gameObject);
			}
		}
		
		// Set time scale back to 1
		Time.timeScale = 1f;
	}
}
