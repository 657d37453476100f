/*
 * Animates one spawn pillar. After a delay it rises from half its height below the target to half
 * above, then activates its assigned player on top. It then sinks back while tinting its material
 * toward targetColor, and sets done when the sink ends. Down is started from the final frame of
 * Up, so the phases run in order. StartSpawning adds a fixed 0.1 s to every given delay.
 */
using UnityEngine;
using System.Collections;

public class Spawn : MonoBehaviour
{
    private Vector3 scale;
    private Vector3 targetPosition;

    private float delay;

    private Material material;

    public float upTime = 1f;
    public float downTime = 1f;

    private float defaultDelay = 0.1f;

    [HideInInspector]
    public bool done;

    public Color targetColor;

    public Player player;

    void Start()
    {
        scale    = transform.localScale;
        material = GetComponent<MeshRenderer>().material;
    }

    public void StartSpawning(Vector3 targetPosition, float delay)
    {
        this.targetPosition = targetPosition;
        this.delay          = delay + defaultDelay;

        StartCoroutine(Up());
    }

    IEnumerator Up()
    {
        float start = Time.time;
        float t = 0f;

        while (t < 1) {
            t = ( Time.time - start ) / delay;
            // Yields only while the delay is unfinished, so the rise starts on the same frame the
            // delay ends.
            if (t < 1)
                yield return new WaitForEndOfFrame();
        }

        start = Time.time;
        t = 0f;

        Vector3 pos = targetPosition;
        while (t < 1) {
            t = ( Time.time - start ) / upTime;
            if (t > 1)
                t = 1;
            // Moves the pillar's centre from half its height below targetPosition.y to half its
            // height above it.
            pos.y = Mathf.Lerp(targetPosition.y - ( scale.y / 2 ), targetPosition.y + ( scale.y / 2 ), Easing.Exponential.InOut(t));
            transform.position = pos;

            // On the final rise frame, the sink begins and the player and its Fists child are
            // enabled at the pillar's raised position.
            if (t == 1) {
                StartCoroutine(Down());

                player.gameObject.SetActive(true);
                player.transform.Find("Fists").gameObject.SetActive(true);
                player.transform.position = transform.position;
            }


            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator Down()
    {
        float start = Time.time;
        float t = 0f;

        Vector3 pos = targetPosition;
        Color startColor = material.color;

        while (t < 1) {
            t = ( Time.time - start ) / downTime;
            if (t > 1)
                t = 1;
            // Ends 0.05 above fully lowered, so the pillar stays slightly visible.
            pos.y = Mathf.Lerp(targetPosition.y + ( scale.y / 2 ), targetPosition.y - ( scale.y / 2 ) + 0.05f, Easing.Exponential.InOut(t));
            transform.position = pos;

            material.color = Color.Lerp(startColor, targetColor, Easing.Exponential.InOut(t));
            // The blended colour is also written to _ColorLow so both shader colours match.
            material.SetColor("_ColorLow", material.color);

            if (t == 1) {
                done = true;
            }


            yield return new WaitForEndOfFrame();
        }
    }
}
