/*
 * Spins a ring of eight child objects about the vertical axis, and eases them outward or back in
 * when a Player-tagged collider enters or leaves the trigger. Start must run first: it caches the
 * first eight children, takes the ninth as an icon, and stores the first child's local Y as the
 * resting radius.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityContainer : MonoBehaviour
{
    private Transform[] children = new Transform[8];
    private Transform icon;

    public float rotationSpeed = 20f;
    public float openDistance = 1f;
    public float openAnimationTime = 0.375f;
    private float defaultDistance;
    private Quaternion defaultIconRotation;

    private void Start()
    {
        for (int i = 0; i < children.Length; i++)
        {
            children[i] = transform.GetChild(i);
        }
        // Child index 8 is the icon, so the object needs at least nine children or GetChild
        // throws.
        icon = transform.GetChild(8);
        defaultIconRotation = icon.transform.rotation;
        defaultDistance = children[0].localPosition.y;
        StartCoroutine(Rotate());
    }

    private IEnumerator Rotate()
    {
        while (true)
        {
            transform.RotateAround(transform.position, Vector3.up, rotationSpeed * Time.deltaTime);
            // Resetting the icon's world rotation every frame cancels the parent spin, so the icon
            // keeps its starting facing.
            icon.rotation = defaultIconRotation;
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
            StartCoroutine(Animate(0, 1));
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Player")
        {
            StartCoroutine(Animate(1, 0));
        }
    }

    private IEnumerator Animate(float fromF, float toF)
    {
        float start = Time.time;
        float t = 0;
        float value = 0f;
        Vector3 direction = Vector3.zero;
        while (t < 1)
        {
            // Clamping t to 1 makes the last frame land exactly on toF.
            t = (Time.time - start) / openAnimationTime;
            if (t > 1)
            {
                t = 1;
            }
            value = Mathf.Lerp(fromF, toF, Easing.Exponential.InOut(t));
            foreach (Transform child in children)
            {
                direction = child.localPosition.normalized;
                // Radius = defaultDistance + openDistance * value along the child's own direction;
                // e.g. defaultDistance 0.5, openDistance 1, value 1 gives 1.5.
                child.localPosition = direction * defaultDistance + direction * openDistance * value;
            }            
            yield return new WaitForEndOfFrame();
        }
    }
}
