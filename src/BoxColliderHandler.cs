/*
 * Holds a 2D box collider and narrows its width by the amount given to ChangeColliderX.
 */
using UnityEngine;

public class BoxColliderHandler : MonoBehaviour 
{
	public BoxCollider2D col;
	private bool stuck;
	private float time;
	private readonly Vector2 force = new Vector2(-4f, 0f);

	public void ChangeColliderX(float x)
	{
		col.size = new Vector2(col.size.x-x, col.size.y);
	}
}
