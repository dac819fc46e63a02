using System.Collections;
using UnityEngine;

public class CheckpointHandler : MonoBehaviour
{
	public bool checkpoint = false;
	public bool colliding = false;
	private float delay = 1.5f;
	public string key;
	// Set when this marker handles its own pass, so the trigger event that moving it to the next
	// distance causes is not taken for another pass.
	private bool placed = false;

	private const string HIGHSCORE_KEY = "bestScore";

	private void Start()
	{
		if(!checkpoint){
			transform.GetChild(0).GetComponent<TextMesh>().text = LocalizationManager.instance.GetLocalizedValue(HIGHSCORE_KEY);
		}
	}
	
	private void Update () {
        // Moves with the obstacles and doubles speed under the score bonus.
        transform.Translate(App.Instance.model.bonus.speedMultilpier * ObstaclesModel.BASIC_SPEED * Time.deltaTime);
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if(other.CompareTag("Floor")){
			colliding = false;
			if(placed){
				placed = false;
			}else if(checkpoint){
				placed = true;
				FindObjectOfType<ObstacleController>().HandleCheckpoint();
			}else{
				StartCoroutine (destroyDelay());
			}
		}
	}

	private IEnumerator destroyDelay(){
		yield return new WaitForSeconds(delay);
		Destroy(this.gameObject);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.CompareTag("Floor")){
			colliding = true;
			// When entering the floor, only the score bonus handles the checkpoint early;
			// otherwise it waits for the exit. An entry caused by its own move is no new pass.
			if(placed || !Mathf.Approximately(App.Instance.model.bonus.speedMultilpier, 2f)){
				placed = false;
				return;
			}

			if(checkpoint){
				placed = true;
				FindObjectOfType<ObstacleController>().HandleCheckpoint();
			}else{
				StartCoroutine (destroyDelay());
			}
		}
	}

	public void ChangeText(string text){
		this.gameObject.GetComponentInChildren<TextMesh>().text = string.Format("{0} m", text);
	}
}
