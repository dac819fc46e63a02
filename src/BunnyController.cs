/*
 * Drives the player bunny: it keeps a State, mirrors it into animator flags, turns keyboard input
 * into jumps, slides and drops, and lands or falls according to trigger contacts with objects
 * tagged "Box". Awake captures the start position, and Init must run before Update, because Init
 * finds the body, animator and collision handler and builds the visible prefab instance.
 * ControllChange picks click or swipe control from a saved preference and subscribes this class
 * and that control to events. Revive rebuilds the visible instance and places the bunny at a given
 * point, and PlayerDead moves it into Dying once.
 */
using UnityEngine;

[RequireComponent (typeof (Animator))]
public class BunnyController : MonoBehaviour 
{
	private const string TAG = "BunnyController";
	/// <summary>
	/// Only the CurrentState setter turns these values into animator flags; Run, JumpDown and
	/// SlideUp leave every flag cleared.
	/// </summary>
	public enum State : int {
		Run,
		JumpUp,
		JumpDown,
		SlideDown,
		SlideUp,
		Drop,
		Dying
	}
	/// <summary>
	/// Read once in Awake from the scene bunny view; each Init moves the bunny back to it.
	/// </summary>
	private Vector3 START_POSITION;
	/// <summary>
	/// Assigned straight to velocity rather than added as a force. Jump and DoubleJump scale it by
	/// jumpMultiplier, and EaterJump halves it to (0, 7.5).
	/// </summary>
	private readonly Vector2 JUMP_FORCE = new Vector2 (0, 15f);
	private readonly Vector2 DROP_FORCE = new Vector2 (0, -12f);
	/// <summary>
	/// Used only for dust when a Drop lands; the y part becomes -.2 whenever the view's x scale is
	/// not 1.
	/// </summary>
	private readonly Vector3 DUST_OFFSET = new Vector3(.15f, -.4f, 0f);
	public float jumpMultiplier = 1f;
	private const string ANIMATOR_IN_JUMP = "inJump";
	private const string ANIMATOR_IN_SLIDE = "inSlide";
	private const string ANIMATOR_IN_DROP = "inDrop";
	private const string ANIMATOR_DEATH = "death";
	/// <summary>
	/// These hashes stay 0 until Init fills them, so no state change may happen before Init.
	/// </summary>
	private int ANIMATOR_IN_JUMP_HASH;
	private int ANIMATOR_IN_SLIDE_HASH;
	private int ANIMATOR_IN_DROP_HASH;
	private int ANIMATOR_DEATH_HASH;
	private BunnyShadowsHandler shadowsHandler;	

	private Transform bunnyView;
	private GameObject bunnyInstance;
	private Rigidbody2D body;
	private Animator animator;
	private State currentState;
	private AudioSource jumpSound;
	public bool IsDead 
	{
		get 
		{
			return currentState == State.Dying;
		}
	}
	/// <summary>
	/// Counts the Box triggers overlapped right now. Enter adds one and exit removes one, and
	/// reaching 0 while in Run means the bunny has run off an edge.
	/// </summary>
	private int boxesTouched;
	private float touchPos;
	private BunnyCollisionHandler collisionHandler;
	private BunnyAnimatorHandler animatorHandler;
	/// <summary>
	/// The per-frame step CorrectPosition uses to pull x back toward its band.
	/// </summary>
	private Vector3 correctPos = new Vector3 (.04f, 0, 0);
	public State CurrentState
	{
		get 
		{
			return currentState;
		}
		// Clears all four animator flags, then sets the one that belongs to the new state. Dying
		// also freezes the body and fires the death trigger.
		private set 
		{
			currentState = value;

			animator.SetBool (ANIMATOR_IN_JUMP_HASH, false);
			animator.SetBool (ANIMATOR_IN_SLIDE_HASH, false);
            animator.SetBool(ANIMATOR_IN_DROP_HASH, false);
            animator.SetBool("jumpDown", false);

			if (value == State.JumpUp) 
			{
				animator.SetBool ( ANIMATOR_IN_JUMP_HASH, true);
			} 
			else
			if (value == State.SlideDown) 
			{
				animator.SetBool (ANIMATOR_IN_SLIDE_HASH, true);
			} 
			else 
			if (value == State.Dying) 
			{
				body.constraints = RigidbodyConstraints2D.FreezeAll;
				animator.SetTrigger (ANIMATOR_DEATH_HASH);
			} 
			else 
			if (value == State.Drop) 
			{
				animator.SetBool (ANIMATOR_IN_DROP_HASH, true);
			}
		}
	}

	/// <summary>
	/// Allows a third jump in air: DoubleJump also fires while jumpCount is 2.
	/// </summary>
	public bool trippleJump = false;
	/// <summary>
	/// 0 on the ground, 1 after the first jump or after falling off an edge, and raised by each
	/// DoubleJump.
	/// </summary>
	private int jumpCount;
	private IPlayerControl playerControl;

	private void Awake () 
	{
		START_POSITION = App.Instance.view.bunny.transform.position;
	}

    /// <summary>
    /// Assigning null drops every subscriber of these delegates, not only this class. A saved
    /// "Controlls" of 1 selects ClickControl; any other value removes the old control's observers
    /// and selects SwipeControl. AddObservers then subscribes the new one.
    /// </summary>
    public void ControllChange()
    {
        collisionHandler.OnTriggerEnter = null;
        collisionHandler.OnTriggerExit = null;

        App.Instance.controller.touch.OnTouchBegin = null;
        App.Instance.controller.touch.OnSwipeUpdate = null;
        App.Instance.controller.touch.OnTouchEnd = null;
        if (GetBool("Controlls"))
        {
            playerControl = new ClickControl(this);
            
        }
        else
        {
            if (playerControl != null)
                playerControl.RemoveObservers();
            playerControl = new SwipeControl(this);
        }
        AddObservers();
    }
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so a key that was never saved reads as
    /// false.
    /// </summary>
    public bool GetBool(string key)
    {
        return (PlayerPrefs.GetInt(key) == 1);
    }
	/// <summary>
	/// The animator comes from the spawned prefab instance, not from the view. The Rigidbody2D and
	/// collision handler come from the view, so they survive when the instance is replaced.
	/// </summary>
	public void Init (int prefabIndex) 
	{
		bunnyView = App.Instance.view.bunny.transform;

		jumpSound = bunnyView.GetComponent <AudioSource>();

		jumpSound.mute = SettingsController.audioMute;

		shadowsHandler = bunnyView.GetComponentInChildren <BunnyShadowsHandler>();
		shadowsHandler.ShowShadows ();

		bunnyInstance = GameObject.Instantiate(App.Instance.model.bunny.prefab);
		bunnyInstance.transform.SetParent(bunnyView);
		bunnyInstance.transform.localPosition = Vector3.zero;

		collisionHandler = bunnyView.GetComponent <BunnyCollisionHandler>();

		body = bunnyView.GetComponent<Rigidbody2D> ();
		body.constraints = RigidbodyConstraints2D.FreezeRotation;

		animator = bunnyInstance.GetComponent<Animator> ();
		animatorHandler = bunnyInstance.GetComponent <BunnyAnimatorHandler> ();

		ANIMATOR_IN_JUMP_HASH = Animator.StringToHash (ANIMATOR_IN_JUMP);
		ANIMATOR_IN_SLIDE_HASH = Animator.StringToHash (ANIMATOR_IN_SLIDE);
		ANIMATOR_IN_DROP_HASH = Animator.StringToHash (ANIMATOR_IN_DROP);
		ANIMATOR_DEATH_HASH = Animator.StringToHash (ANIMATOR_DEATH);

		boxesTouched = 0;
		jumpCount = 0;

		bunnyView.position = START_POSITION;
		// Set through the field, not the setter, so the animator flags keep the prefab's defaults.
		currentState = State.Run;
        ControllChange();

	}

	private void Update () 
	{
		// Changes the time scale by 0.1 on every frame the key is held: at 60 fps, one second on
		// plus adds about 6.
		if(Input.GetKey(KeyCode.KeypadPlus))
			Time.timeScale += 0.1f;
		else
        if (Input.GetKey(KeyCode.KeypadMinus))
			Time.timeScale -= 0.1f;
		else
        if (Input.GetKey(KeyCode.Keypad0))
			Time.timeScale = 1;

		if (Input.GetKeyDown (KeyCode.UpArrow)) 
		{
			// Only ground and slide states start a fresh jump. In air, DoubleJump checks the count
			// itself, and Drop or Dying do nothing here.
			if(currentState == BunnyController.State.Run || currentState == BunnyController.State.SlideDown || currentState == BunnyController.State.SlideUp)
			{
				Jump ();
			}
			else
			if (BunnyJumping()) 
			{
				DoubleJump ();
			}
		}

		if (Input.GetKeyDown (KeyCode.DownArrow)) 
		{
			if(currentState == State.Run)
			{
				SlideDown();
			}
			else
			{
				Drop();
			}
		}

		// Switches to JumpDown once the bunny starts falling. It assigns the field directly, so
		// inJump stays set and jumpDown is added.
		if (currentState == State.JumpUp) 
		{
			if(body.velocity.y < 0)
			{
				currentState = State.JumpDown;
				animator.SetBool ("jumpDown", true);
			}
		}

		CorrectPosition ();
	}

	public void Drop ()
	{
		// Drop needs the bunny off the ground and alive; from Run, the down input means a slide instead.
		if(currentState == State.Run || IsDead)
			return;
		// The setter sets inDrop, and the velocity is replaced by (0, -12), which drops any
		// horizontal speed.
		CurrentState = State.Drop;
		body.velocity = DROP_FORCE;
	}

	/// <summary>
	/// A half-height jump with no sound that ignores jumpMultiplier. It counts as the first jump,
	/// so one DoubleJump is still allowed.
	/// </summary>
	public void EaterJump ()
	{
		CurrentState = State.JumpUp;
		jumpCount = 1;
		body.velocity = JUMP_FORCE * .5f;
	}

	public void Jump () 
	{
		// Stop then Play restarts the clip even if it is still playing.
		jumpSound.Stop();
		jumpSound.Play();
		body.velocity = JUMP_FORCE * jumpMultiplier;
		CurrentState = State.JumpUp;
		jumpCount = 1;
	}

	public void DoubleJump ()
	{
		// && binds tighter than ||, so this reads jumpCount == 1 || (trippleJump && jumpCount ==
		// 2). With trippleJump false and a count of 2, nothing happens.
		if(jumpCount == 1 || trippleJump && jumpCount == 2)
		{
			CurrentState = State.JumpUp;
			jumpCount ++;
			
			jumpSound.Stop();
			jumpSound.Play();
			body.velocity = JUMP_FORCE * jumpMultiplier;
		}
	}
		
	public void SlideDown ()
	{
		CurrentState = State.SlideDown;
	}

	public void SlideUp ()
	{
		CurrentState = State.SlideUp;
	}

	/// <summary>
	/// A landing counts only while jumping or dropping; it returns to Run and resets jumpCount. A
	/// contact in Run or a slide only raises the count.
	/// </summary>
	private void OnTriggerEnter2D (Collider2D coll)
	{
		if(coll.gameObject.CompareTag ("Box"))
		{
			boxesTouched ++;
			if(BunnyJumping() || currentState == State.Drop)
			{
				if(currentState == State.Drop)
				{
					App.Instance.controller.dust.Add (bunnyView.position + new Vector3(DUST_OFFSET.x, 
						Mathf.Approximately(App.Instance.view.bunny.transform.localScale.x, 1f) ? DUST_OFFSET.y : -.2f, DUST_OFFSET.z));
				}
				CurrentState = State.Run;
				jumpCount = 0;
			}
		}
	}

	/// <summary>
	/// Only a Run bunny with no box left under it starts falling. jumpCount 1 lets it make one more
	/// jump in air, and Update switches it to JumpDown once its velocity is negative.
	/// </summary>
	private void OnTriggerExit2D (Collider2D coll)
	{
		if(coll.gameObject.CompareTag ("Box"))
		{
			boxesTouched --;
			if(currentState == State.Run)
			{
				if(boxesTouched == 0)
				{
					CurrentState = State.JumpUp;
					jumpCount = 1;
				}
			}
		}
	}

	/// <summary>
	/// Needs Init to have run, because collisionHandler and playerControl are used here.
	/// </summary>
	public void Clear ()
	{
		Destroy (bunnyInstance);
		RemoveObservers ();
	}

	private void AddObservers ()
	{
		collisionHandler.OnTriggerEnter += OnTriggerEnter2D;
		collisionHandler.OnTriggerExit += OnTriggerExit2D;
		playerControl.AddObservers ();
	}

	private void RemoveObservers ()
	{
		collisionHandler.OnTriggerEnter -= OnTriggerEnter2D;
		collisionHandler.OnTriggerExit -= OnTriggerExit2D;
		playerControl.RemoveObservers ();
	}

	/// <summary>
	/// While the animator still has inJump set, only jumpDown is cleared and the state is left
	/// alone; otherwise the bunny goes back to Run.
	/// </summary>
	public void SlideUpEnded ()
	{
		if(animator.GetBool (ANIMATOR_IN_JUMP))
		{
			animator.SetBool ("jumpDown", false);
		}
		else
		{
			CurrentState = State.Run;
		}
	}
	public void PlayerDead ()
	{
		// The guard makes repeated calls act only once. Setting the shared static BASIC_SPEED x to
		// 0 affects every user of ObstaclesModel.
		if (currentState != BunnyController.State.Dying) {
			FindObjectOfType <ObstacleController> ().accelerate = false;
			ObstaclesModel.BASIC_SPEED.x = 0;
			shadowsHandler.HideShadows ();
			CurrentState = State.Dying;
		}
	}

	public void CorrectPosition () 
	{
		// Skipped while paused, so no nudging happens at time scale 0.
		if (Time.timeScale == 0f) {
			return;
		}
		// Grounded only, below y 1. Example: x -4.2 in Run moves to -4.16, and x -3.7 moves to
		// -3.74, so x drifts 0.04 per frame toward -4.1..-3.8.
		if (currentState == State.Run || currentState == State.SlideDown) 
		{
			if(bunnyView.position.x < -4.1f)
			{
				if(bunnyView.position.y < 1f)
				{
					bunnyView.position = bunnyView.position + correctPos;
				}
			}
		}
		if (currentState == State.Run || currentState == State.SlideDown) 
		{
			if(bunnyView.position.x > -3.8f)
			{
				if(bunnyView.position.y < 1f)
				{
					bunnyView.position = bunnyView.position - correctPos;
				}
			}
		}
	}

	public bool BunnyJumping ()
	{
		// JumpDown counts as jumping, so landing and DoubleJump also work while falling.
		return CurrentState == State.JumpUp || CurrentState == State.JumpDown;
	}

	public void Revive (Vector3 position) 
	{
		// The body and collision handler live on the view, so only the visible instance and its
		// animator are replaced.
		Destroy (bunnyInstance);
		bunnyInstance = GameObject.Instantiate(App.Instance.model.bunny.prefab);
		bunnyInstance.transform.SetParent(bunnyView);
		bunnyInstance.transform.localPosition = Vector3.zero;
		
		collisionHandler = bunnyView.GetComponent <BunnyCollisionHandler>();
		CurrentState = State.Run;
		body = bunnyView.GetComponent<Rigidbody2D>();
		body.constraints = RigidbodyConstraints2D.FreezeRotation;
		animator = bunnyInstance.GetComponent<Animator>();
		animatorHandler = bunnyInstance.GetComponent <BunnyAnimatorHandler>();
		
		boxesTouched = 0;
		currentState = State.Run;
		jumpCount = 0;
		
		// Remove before add, so the += in AddObservers does not subscribe twice.
		RemoveObservers();
		AddObservers();
		
		// Example: a position of (10, 2) puts the bunny at (-4, 2.5) and passes 14 to the obstacle
		// controller's Revive.
		bunnyView.position = new Vector3(-4, position.y + .5f, 0);
		
		float posX = position.x + 4f;
		
		App.Instance.controller.obstacle.Revive (posX);
		shadowsHandler.ShowShadows();
	}
}
