using UnityEngine;

public class Player : Photon.MonoBehaviour
{
    public float maxHealth = 100;
    public float health = 100;
    /// <summary>The share of damage that is taken off, 1 for none taken; Block sets it.</summary>
    public float damageReduction;
    public bool canTeleport = true;
    private Vector3 teleportTarget;

    public int playerNumber { get { return photonView.ownerId; } }
    public string playerName { get { return photonView.owner.NickName; } }

    /// <summary>
    /// Health falls by the damage less its reduced share. When the local player's falls to 0 he
    /// is no longer alive in the game, has lost, and leaves the room.
    /// </summary>
    public void Damage(float damage)
    {
        health -= damage - damage * damageReduction;
        if (health <= 0 && photonView.isMine && Game.instance.lebendig)
        {
            Game.instance.lebendig = false;
            GameManager.instance.state = State.Lost;
            PhotonNetwork.LeaveRoom();
        }
    }

    /// <summary>The target teleporter does not send him back until he has left it.</summary>
    public void TeleportTo(Vector3 position)
    {
        canTeleport = false;
        teleportTarget = position;
        transform.position = position;
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.GetComponent<Teleporter>() && collider.transform.position == teleportTarget)
        {
            canTeleport = true;
        }
    }
}
