/*
 * Plays its clip on the attached AudioSource and ignores further PlaySound calls until a coroutine
 * has waited out the clip's length.
 */
using UnityEngine;
using System.Collections;

public class MenuSound : MonoBehaviour {

	public AudioSource source;
	public AudioClip clip;
	public bool finished;

	// Use this for initialization
	void Start () {
		source = gameObject.GetComponent<AudioSource>();
		finished = true;
	}


	public void PlaySound()
	{
		if(finished == true)
		{
			source.clip = clip;
			source.Play();
			finished = false;
			StartCoroutine(waiter());
		}
	}
	
	IEnumerator waiter()
	{
		yield return new WaitForSeconds(source.clip.length);
		finished = true;
	}
		
}
