using UnityEngine;

public class DelayedDestroy : MonoBehaviour {

	public float delay;
	// Use this for initialization
	void Start () 
	{
		// Destroys the whole object delay seconds after Start.
		Destroy(gameObject, delay);
	}
}
