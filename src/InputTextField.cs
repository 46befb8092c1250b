/*
 * On click, clears the field if it still shows the searchFieldEmpty text, then focuses it for
 * typing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputTextField : MonoBehaviour, IPointerClickHandler{
	
	public InputField inputField;
	public string searchFieldEmpty;
	
	public void OnPointerClick(PointerEventData eventData){
		if (inputField.text == searchFieldEmpty){
			inputField.text = "";
		}
		inputField.ActivateInputField();
	}
}
