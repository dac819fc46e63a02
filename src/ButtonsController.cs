/*
 * Has one public method whose body is empty.
 */
using UnityEngine;

public class ButtonsController : MonoBehaviour {

	public void ShowInsterstitials () 
	{
	}
	
}
