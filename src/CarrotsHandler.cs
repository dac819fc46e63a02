/*
 * A carrot pickup. At Start it drops a shadow sprite onto the floor or box beneath it. The first
 * time the player touches it, it adds a carrot to the game count, a static counter and the saved
 * total, then shrinks away with its shadow and destroys its parent.
 */
using System.Collections;
using UnityEngine;

public class CarrotsHandler : MonoBehaviour
{
	public Sprite carrotShadow;
	private GameObject shadow;
	public static int carrots = 0;
	private bool used;

	private float aniamationSpeed = 0.2f;
	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.CompareTag("Player")){
			// used stops a second trigger during the shrink from counting the carrot twice.
			if(!used){
				if(!SettingsController.audioMute){
					GetComponent<AudioSource>().Play();
				}
				used = true;
				App.Instance.model.game.Carrots++;
				carrots++;
				MPlugin.Instance.SaveData.totalCarrots++;
				StartCoroutine(DestoryCarrot());
			}
		}
	}

    void Start() {
		SpawnShadow();
    }

	private void SpawnShadow() {

		RaycastHit2D hit = Physics2D.Raycast(this.gameObject.transform.position, Vector2.down, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default"));

		float shadowHeight = 0f;

		if (hit.transform.CompareTag("Floor")) {
			shadowHeight = hit.point.y;
		} else if(hit.transform.CompareTag("Box")) {
			// On a box, the shadow sits three quarters of the box sprite's half-height above the
			// box's position. Objects with other tags get no shadow.
			shadowHeight = hit.transform.position.y + hit.transform.GetComponent<SpriteRenderer>().bounds.extents.y * 0.75f;
		} else {
			return;
		}

		shadow = new GameObject("CarrotShadow");
        // Parented to the carrot's parent, so destroying that parent later also removes the
        // shadow.
        shadow.transform.SetParent(this.gameObject.transform.parent);
		shadow.transform.position = new Vector2(hit.point.x, shadowHeight);
		shadow.AddComponent<SpriteRenderer>();
		shadow.GetComponent<SpriteRenderer>().sprite = carrotShadow;
		shadow.GetComponent<SpriteRenderer>().sortingOrder = 1;
	}

	private IEnumerator DestoryCarrot(){
		while(this.transform.localScale.x > 0){
			// Shrinks by 0.2 a frame, so from scale 1 it is gone in about five frames.
			this.transform.localScale -= Vector3.one*aniamationSpeed;
			if(shadow != null){
				shadow.transform.localScale -= Vector3.one*aniamationSpeed;
			}
			yield return new WaitForEndOfFrame();
		}
		Destroy(this.gameObject.transform.parent.gameObject);
	}
}
