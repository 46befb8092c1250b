using UnityEngine;

/// <summary>
/// Start and Update are empty; Unity still calls them while the component is enabled.
/// </summary>
public class GolderDoorWinView : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
