/*
 * Spawns count copies of the star prefab as children on the first frame, scattered at random over
 * a width-by-height area. Each copy gets the shared maxSize and a random starting scale.
 * OnDrawGizmos outlines a box in the editor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stars : MonoBehaviour
{
    public float width;
    public float height;
    public float maxSize;
    public float minSize;
    public GameObject star;
    public int count = 30;

    private void Start()
    {
        StartCoroutine(Spawn());
    }

    private IEnumerator Spawn()
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(star);
            go.transform.SetParent(transform);
            go.GetComponent<Star>().maxSize = maxSize;
            // Local X is 0, Y falls in [-height/2, height/2] and Z in [-width/2, width/2]; e.g.
            // height 10 gives Y from -5 to 5.
            go.transform.localPosition = new Vector3(0, -height/2+Random.Range(0,height), -width/2+Random.Range(0,width));
            go.transform.localScale = Vector3.one * Random.Range(minSize, maxSize);
        }
        // All stars spawn before the single yield.
        yield return new WaitForEndOfFrame();
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(width, height, 0.1f));
    }
}
