/*
 * Spins the blades about world Z at speed degrees per second, starting from a random angle.
 */
using UnityEngine;

public class Windmill : MonoBehaviour
{
    public float speed;
    public GameObject blades;

    private void Start()
    {
        // Integer Range gives a start angle from 0 to 359.
        blades.transform.RotateAround(blades.transform.position, Vector3.forward, Random.Range(0, 360));
    }

    private void Update()
    {
        blades.transform.RotateAround(blades.transform.position, Vector3.forward, speed * Time.deltaTime);
    }
}
