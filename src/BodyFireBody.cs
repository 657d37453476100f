/*
 * Damages each Player other than the parent's own while it stays inside this trigger, applying one
 * hit on entry and then one every step seconds until it leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BodyFireBody : MonoBehaviour
{
    private Player ownPlayer;
    public float step = 0.1f;
    public float damage = 1f;
    List<Player> players = new List<Player>();

    private void Start()
    {
        // The owner is the direct parent's Player, and it is skipped in OnTriggerEnter.
        ownPlayer = transform.parent.GetComponent<Player>();
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.GetComponent<Player>())  {
            Player player = collider.GetComponent<Player>();
            // Checking the list first keeps a repeated enter from stacking a second damage loop on
            // the same Player.
            if (player != ownPlayer && !players.Contains(player))
            {
                players.Add(player);

                StartCoroutine(ApplyDamage(collider.GetComponent<Player>()));
            }
        }
    }
    
    void OnTriggerExit(Collider collider)
    {
        if (collider.GetComponent<Player>())  {
            players.Remove(collider.GetComponent<Player>());
        }
    }

    IEnumerator ApplyDamage(Player player)
    {
        float start = Time.time;
        // For example, with step 0.1 a Player inside for 0.25 s takes three hits, near 0, 0.1 and
        // 0.2 s.
        while (players.Contains(player))
        {
            start = Time.time;
            player.Damage(damage);
            while (Time.time - start < step && players.Contains(player))
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
