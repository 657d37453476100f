/*
 * Runs the end screen as a chain of coroutines. Start hides every info text and collapses the data
 * field. AnimateTitle then fades the title in, and AnimateDataField grows the field back to its
 * stored size. AnimateDatasAndTitles then fades each data and title pair in, one pair after the
 * other. OnExit sends the game back to the configuration state.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class End : MonoBehaviour {

	public Text title;
	[Header("Infos")]
	public Text[] data;
	public Text[] titles;
	public RectTransform dataField;
	Vector2 dataTargetSize;
	[Space]
	public float infoAnimationTime = 0.3f;
	public float titleAnimationTime = 1;
	public float dataFieldAnimationTime = 0.4f;	

	// Use this for initialization
	void Start () {
		// Titles is indexed with the data count, so titles needs at least as many entries as data.
		for(int i = 0; i < data.Length; i++)
		{
			data[i].color = Color.clear;
			titles[i].color = Color.clear;
		}
		dataTargetSize = dataField.sizeDelta;
		dataField.sizeDelta = Vector2.zero;
		StartCoroutine(AnimateTitle());
	}

	void SetData()
	{

	}

	IEnumerator AnimateTitle()
	{
		float startTime = Time.time;
		float t = 0;
		Color newColor = title.color;
		newColor.a = 0;
		title.color = newColor;
		float v = 0;

		while(t < 1)
		{
			// This is normalised progress: with titleAnimationTime 1, a frame 0.5 s in gives t =
			// 0.5, and the clamp stops t at 1 so the loop ends.
			t = (Time.time - startTime) / titleAnimationTime;
			if(t > 1.0f) t = 1.0f;
			v = Mathf.Lerp(0, 1, Easing.Sinusoidal.InOut(t));

			newColor.a = v;
			title.color = newColor;

			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(AnimateDataField());
	}

	IEnumerator AnimateDataField()
	{
		float startTime = Time.time;
		float t = 0;
		Vector2 newSize = Vector2.zero;
		
		while(t < 1)
		{
			t = (Time.time - startTime) / dataFieldAnimationTime;
			if(t > 1.0f) t = 1.0f;
			newSize = dataTargetSize * Mathf.Lerp(0, 1, Easing.Sinusoidal.InOut(t));

			dataField.sizeDelta = newSize;

			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(AnimateDatasAndTitles());
	}

	IEnumerator AnimateDatasAndTitles()
	{
		float startTime = Time.time;
		float t;
		float a;
		// Every pair ends up white at full alpha, whatever colour the texts had before. With three
		// pairs and infoAnimationTime 0.3, the last pair finishes after about 0.9 s.
		Color newColor = Color.white;
		for(int i = 0; i < data.Length; i++)
		{
	
			startTime = Time.time;
			t = 0;
			a = 0;

			while(t < 1)
			{
				t = (Time.time - startTime) / infoAnimationTime;
				if(t > 1.0f) t = 1.0f;
				a = Mathf.Lerp(0, 1, Easing.Sinusoidal.InOut(t));

				newColor.a = a;
				data[i].color = newColor;
				titles[i].color = newColor;
				
				yield return new WaitForEndOfFrame();
			}
		}
	}

	public void OnExit()
	{
		GameManager.instance.state = State.Configuration;
	}
	
}
