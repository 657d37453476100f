/*
 * Slides the main menu in and out horizontally and stacks its elements vertically. Each button
 * hides the menu and opens the submenu of the matching element, using that element as the
 * submenu's starting rectangle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {

	[HideInInspector] public bool show;
	
	float width;
	RectTransform rectTransform;
	Vector3 newPosition;

	public float animationTime = 0.4f;
	public float paddingY = 20;

	public List<MainMenuElement> elements = new List<MainMenuElement>();

	void Start()
	{
		rectTransform = GetComponent<RectTransform>();
		width = rectTransform.sizeDelta.x;

		newPosition = rectTransform.position;
		SetPosition(0);
		SetElementPositions();
	}

	public void SetElementPositions()
	{
		//height
		Vector3 newPos = Vector3.zero;

		float yMax;
		// The first element's height is used for all of them, so the list needs at least one
		// element and equal heights. For example, three elements 40 high give height 120 and y
		// values 40, 0 and -40, centred on zero.
		float height = elements.Count * elements[0].rectTransform.sizeDelta.y;

		for(int i = 0; i < elements.Count; i++)
		{
			yMax = height/2 - height/(elements.Count*2) - i * elements[i].rectTransform.sizeDelta.y;
			newPos = elements[i].rectTransform.localPosition;
			newPos.y = yMax;
			elements[i].rectTransform.localPosition = newPos;
		}
	}

	public void Show()
	{
		show = true;
		StartCoroutine(AnimateVisibility(0, 1));
	}

	public void Hide()
	{
		show = false;
		StartCoroutine(AnimateVisibility(1, 0));
	}


	IEnumerator AnimateVisibility(float fromF, float toF)
	{
		float startTime = Time.time;
		float t = 0;
		float value = 0;

		while(t < 1)
		{
			t = (Time.time - startTime) / animationTime;
			if(t > 1.0f) t = 1.0f;
			value = Mathf.Lerp(fromF, toF, Easing.Exponential.InOut(t));
			SetPosition(value);
			yield return new WaitForEndOfFrame();
		}
	}

	void SetPosition(float value)
	{
		// A value of 0 puts x at -width/2 and 1 puts it at width/2, so a width of 300 slides from
		// -150 to 150.
		newPosition.x = - width/2 + width * value;
		rectTransform.position = newPosition;
	}

	public void OnPlayPressed()
	{
		Hide();
		elements[0].menu.Show(elements[0]);
	}

	public void OnHelpPressed()
	{
		Hide();
		elements[1].menu.Show(elements[1]);
	}
	
	public void OnCreditsPressed()
	{
		Hide();
		elements[2].menu.Show(elements[2]);
	}

	public void OnExitPressed()
	{
		Application.Quit();
	}

}
