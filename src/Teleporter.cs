/*
 * Moves a Player-tagged collider whose player may teleport to a paired teleporter, and switches
 * the camera to the target's stage when it is the local player. The target is looked up on first
 * entry and then cached. A typed teleporter takes one whose type equals targetType; a Random one
 * picks any non-Random teleporter at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class Teleporter : Photon.PunBehaviour
{
    public TeleporterType type;
    public TeleporterType targetType;
    private Teleporter target;
    public int stage;
    public GameObject particles;

    private Teleporter GetTarget()
    {
        if(target == null)
        {
            Teleporter[] all = FindObjectsOfType<Teleporter>();
            if(type != TeleporterType.Random)
            {
                // When several teleporters match targetType, the last one found wins.
                foreach (Teleporter t in all)
                {
                    if (t.type == targetType)
                    {
                        target = t;
                    }
                }
            }
            else
            {
                List<Teleporter> specific = new List<Teleporter>();
                foreach (Teleporter t in all)
                {
                    if(t.type != TeleporterType.Random)
                    {
                        specific.Add(t);
                    }
                }
                // Random teleporters are left out of the list, so this one never picks itself or
                // another Random teleporter.
                target = specific[Random.Range(0, specific.Count)];
            }
        }
        return target;
    }

    private void OnTriggerEnter(Collider collider)
    {
        // The lookup runs before the tag check, so any collider entering triggers it.
        if(target == null)
        {
            GetTarget();
        }
        if (collider.tag == "Player" && collider.GetComponent<Player>().canTeleport)
        {
            collider.GetComponent<Player>().TeleportTo(target.transform.position);
            // Only the local player's camera switches; other players teleport without changing
            // this client's view.
            if(collider.gameObject == PlayerManager.LocalPlayerInstance)
            {
                Game.instance.SwitchCamera(target.stage);
            }
        }
    }

    public enum TeleporterType
    {
        Random,
        Earth,
        Water,
        Air,
        Fire
    }
}
