/*
 * Plays a staged intro in three steps. First the target rises into place and turns to its resting
 * yaw in parallel. Move and Rotate each set their own flag, and whichever finishes second starts
 * the teleporter fade, which then chains into scaling the ability up from zero. Start calls
 * StartIntro itself only when startAnyway is set and no MainCamera-tagged object exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage1Intro : MonoBehaviour
{
    public bool startAnyway;

    public Transform target;
    public float teleporterTime = 1f;

    public GameObject foam1;
    public GameObject foam2;

    public Material teleporterMaterial;
    public float rotateY;
    public float moveY;
    public float rotationTime;
    public float moveTime;
    [HideInInspector] public bool done;
    private bool rotationDone;
    private bool moveDone;

    public GameObject ability;
    private Vector3 abilityScale;

    private void Start()
    {
        // Caches the authored scale before hiding the ability, so ShowAbility can grow it back to
        // exactly that size.
        abilityScale = ability.transform.localScale;
        ability.transform.localScale = Vector3.zero;
        if (startAnyway && GameObject.FindGameObjectWithTag("MainCamera") == null)
        {
            StartIntro();
        }        
    }

    public void StartIntro()
    {
        // Hides the teleporter area until ShowTeleportArea fades it in.
        teleporterMaterial.SetFloat("_Alpha", 0);
        StartCoroutine(Move());
        StartCoroutine(Rotate());
    }

    private IEnumerator Rotate()
    {
        float start = Time.time;
        // The target's current yaw is the end value, and the turn starts rotateY degrees away from
        // it; e.g. yaw 90 and rotateY 180 start at 270 and ease to 90.
        float targetY = target.transform.rotation.eulerAngles.y;
        float y = 0;
        Vector3 newRotation = target.transform.rotation.eulerAngles;
        while ((Time.time - start) < rotationTime)
        {
            y = Mathf.Lerp(targetY + rotateY, targetY, Easing.Cubic.InOut((Time.time - start) / rotationTime));
            newRotation.y = y;
            target.transform.rotation = Quaternion.Euler(newRotation);
            yield return new WaitForEndOfFrame();
        }
        // The loop exits before t reaches 1, so the exact resting yaw is set afterwards.
        newRotation.y = targetY;
        target.transform.rotation = Quaternion.Euler(newRotation);
        rotationDone = true;
        foam1.SetActive(true);
        foam2.SetActive(true);
        // Both coroutines run this check, but only the second to finish sees both flags true, so
        // the fade starts once.
        if(rotationDone && moveDone)
        {
            StartCoroutine(ShowTeleportArea());
        }
    }

    private IEnumerator Move()
    {
        float start = Time.time;
        float targetY = target.transform.position.y;
        float y = 0;
        Vector3 newPosition = target.transform.position;
        while ((Time.time - start) < moveTime)
        {
            // The target starts moveY below its recorded height and eases up; e.g. y 5 and moveY 3
            // rises from 2 to 5.
            y = Mathf.Lerp(targetY - moveY, targetY, Easing.Cubic.InOut((Time.time - start) / moveTime));
            newPosition.y = y;
            target.transform.position = newPosition;
            yield return new WaitForEndOfFrame();
        }
        newPosition.y = targetY;
        target.transform.position = newPosition;
        moveDone = true;
        foam1.SetActive(true);
        foam2.SetActive(true);
        if (rotationDone && moveDone)
        {
            StartCoroutine(ShowTeleportArea());
        }
    }

    private IEnumerator ShowTeleportArea()
    {
        float start = Time.time;
        float t = 0;
        while (t < 1)
        {
            t = (Time.time - start) / teleporterTime;
            if (t > 1)
            {
                t = 1;
            }
            float a = Mathf.Lerp(0f, 1f, Easing.Linear(t));
            teleporterMaterial.SetFloat("_Alpha", a);
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(ShowAbility());
    }

    /// <summary>
    /// Reuses teleporterTime as its duration and grows the scale linearly from zero.
    /// </summary>
    private IEnumerator ShowAbility()
    {
        float start = Time.time;
        float t = 0;
        while (t < 1)
        {
            t = (Time.time - start) / teleporterTime;
            if (t > 1)
            {
                t = 1;
            }
            ability.transform.localScale = abilityScale * t;
            yield return new WaitForEndOfFrame();
        }
        // Becomes true only after the ability reaches full scale.
        done = true;
    }
}
