/*
 * Caches its RectTransform in Awake, before any Start reads it.
 */
using UnityEngine;

public class MainMenuElement : MonoBehaviour {

	[HideInInspector] public RectTransform rectTransform; 
	public Menu menu; 

	// Use this for initialization
	void Awake () {
		rectTransform = GetComponent<RectTransform>();
	}
}
