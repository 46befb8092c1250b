/*
 * Spawns a child copy of the assigned prefab when the component wakes, in edit mode too, marks
 * edit-mode copies DontSave, then calls the instanceUpdated hook for subclasses.
 */
using UnityEngine;
using Zenject;

[ExecuteInEditMode]
public class NestedPrefab : MonoBehaviour
{
	public GameObject prefab;

	public GameObject instance {
		get;
		private set;
	}

	private void Awake()
	{
		create();
	}

	void create()
	{
		if(prefab == null) {
			return;
		}
		instance = Instantiate(prefab, transform);
		if(!Application.isPlaying) {
			instance.hideFlags = HideFlags.DontSave;
		}
		instance.transform.localPosition = Vector3.zero;

		instanceUpdated();
	}

	protected virtual void instanceUpdated() {
	}
}
