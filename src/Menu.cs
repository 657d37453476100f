/*
 * Animates a submenu panel. Start saves its authored size as targetSize and collapses it to zero.
 * Show places it on the clicked main menu element and, after delay, grows it to targetSize. Hide
 * shrinks it back to that element's size, shows the main menu again, and collapses the panel once
 * the main menu has slid in.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {

	Vector2 startPosition;
	Vector2 startSize;
	public Vector3 targetSize;

	RectTransform rectTransform;

	public float delay = 0.6f;
	public float animationTime = 0.6f;

	void Start()
	{
		rectTransform = GetComponent<RectTransform>();
		targetSize = rectTransform.sizeDelta;
		rectTransform.sizeDelta = Vector2.zero;
	}

	public void Show(MainMenuElement parent)
	{
		// get starting position from main menu
		startPosition = parent.rectTransform.position;
		// This size is kept for AnimateHide, which shrinks back to it, so Show has to run before
		// Hide.
		startSize = parent.rectTransform.sizeDelta;

		//set start position and size
		rectTransform.sizeDelta = startSize;
		rectTransform.position = startPosition;

		// start animation
		StartCoroutine(AnimateShow());
	}

	public void Hide()
	{
		StartCoroutine(AnimateHide());
	}

	IEnumerator AnimateShow()
	{
		// waiting a little bit
		float startTime = Time.time;
		while(Time.time - startTime <  delay) yield return new WaitForEndOfFrame();

		startTime = Time.time;
		float t = 0;
		float v = 0;
		Vector2 newSize = Vector2.zero;
		Vector2 newPosition = rectTransform.position;
		Vector2 deltaSize = new Vector2(targetSize.x - startSize.x, targetSize.y - startSize.y);

		while(t < 1)
		{
			t = (Time.time - startTime) / animationTime;
			if(t > 1.0f) t = 1.0f;
			v = Mathf.Lerp(0, 1, Easing.Exponential.InOut(t));

			newSize = startSize + deltaSize * v;
			// x follows half the current width while y keeps the element's position. For example,
			// going from (200, 40) to (400, 300), v = 0.5 gives size (300, 170) and x = 150.
			newPosition.x = newSize.x/2;

			rectTransform.sizeDelta = newSize;
			rectTransform.position = newPosition;
			
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator AnimateHide()
	{

		float startTime = Time.time;
		float t = 0;
		float v = 0;
		Vector2 newSize = Vector2.zero;
		Vector2 newPosition = rectTransform.position;
		MainMenu mainMenu = Object.FindObjectOfType<MainMenu>();
		Vector2 deltaSize = new Vector2(targetSize.x - startSize.x, targetSize.y - startSize.y);


		while(t < 1)
		{
			t = (Time.time - startTime) / animationTime;
			if(t > 1.0f) t = 1.0f;
			v = Mathf.Lerp(1, 0, Easing.Exponential.InOut(t));

			newSize = startSize + deltaSize * v;
			newPosition.x = newSize.x/2;

			rectTransform.sizeDelta = newSize;
			rectTransform.position = newPosition;
			
			yield return new WaitForEndOfFrame();
		}

		//after animation finished
		mainMenu.Show();

		//wait for end of main menu animation
		startTime = Time.time;
		while(Time.time - startTime <  mainMenu.animationTime) yield return new WaitForEndOfFrame();

		// Zero size hides the panel again, as after Start.
		rectTransform.sizeDelta = Vector2.zero;
	}

}
