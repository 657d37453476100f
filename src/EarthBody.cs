/*
 * Moves a brick along a set direction once Shoot is called, and on touching a Player-tagged
 * collider it deals damage and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EarthBody : MonoBehaviour
{
    private Vector3 direction;
    private float speed;
    
    bool isShooting;
    public float damage = 10f;

    void Start()
    {
        // Every copy removes itself 3 seconds after its first Start, whether shot or not; the wall's
        // own bricks, children of Earth, stay.
        if (transform.parent == null)
        {
            StartCoroutine(DestroyEarth());
        }
    }

    void Update()
    {
        if (isShooting)
        {
            // direction arrives normalized from Earth, so speed is in units per second.
            transform.position += direction * speed * Time.deltaTime;
        }
    }

    public void Shoot(Vector3 direction, float speed)
    {
        Debug.Log("Shooting");
        isShooting = true;
        this.direction = direction;
        this.speed = speed;
    }

    void OnTriggerEnter(Collider collider)
    {
        // Bricks that were never shot, such as the wall's own and the dropped copies, pass through
        // players without dealing damage.
        if (isShooting && collider.tag == "Player")
        {
            Player player = collider.GetComponent<Player>();
            player.Damage(damage);
            // The brick is removed after one hit, so a shot damages at most one player.
            Destroy(gameObject);
        }
    }

    IEnumerator DestroyEarth()
    {
        yield return new WaitForSeconds(3);
        Destroy(gameObject);
    }
}
