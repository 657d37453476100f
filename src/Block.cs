/*
 * Raises a shield from the child "Weapon" object and shrinks it, feeding the same shrinking value
 * into the parent Player's damageReduction. The owner starts a block with Space or a fully pulled
 * left trigger. Attack then shrinks the shield from its editor scale to zero over maxBlockTime,
 * lowers damageReduction from 1 to 0 alongside, and starts Cooldown. blocking and the shield's
 * active state go over Photon, and a remote copy runs its own Attack when blocking arrives.
 */
using System.Collections;
using Photon;
using UnityEngine;

public class Block : Photon.MonoBehaviour, IPunObservable
{
    bool isAttacking;
    bool blocking;
    bool canAttack;
    bool ltdown = true;
    
    public float maxBlockTime = 1f;
    public float cooldown = 1f;
    GameObject block;
    Vector3 size;
    Player player;
    private bool ltpressed;

    void Start()
    {
        block = transform.Find("Weapon").gameObject;
        // The scale is read before the shield is hidden, so Attack always shrinks from the
        // editor-set size.
        size = block.transform.localScale;
        block.SetActive(false);
        blocking = false;
        player = transform.parent.GetComponent<Player>();
        canAttack = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the exact values 1 and 0 change ltpressed; a partial pull keeps whatever state it
        // had last.
        if (Input.GetAxis("Left Trigger") == 1)
        {
            ltpressed = true;
        }

        if (Input.GetAxis("Left Trigger") == 0)
        {
            ltpressed = false;
        }

        // && binds tighter than ||, so the trigger path needs only ltpressed, ltdown and the owner.
        if (canAttack && !isAttacking && photonView.isMine && Input.GetKeyDown(KeyCode.Space) && ltdown || ltpressed && ltdown && photonView.isMine)
        {
            // ltdown stays false until Cooldown resets it, so holding the trigger starts only one
            // block.
            ltdown = false;
            isAttacking = true;
            blocking = true;
            StartCoroutine(Attack());
        }

        // A remote copy replays the block from the synced blocking flag; isAttacking stops it from
        // starting twice.
        if (!isAttacking && blocking && !photonView.isMine)
        {
            isAttacking = true;
            StartCoroutine(Attack());
        }


        if (Input.GetKeyUp(KeyCode.Alpha4) && photonView.isMine && isAttacking)
        {
            isAttacking = false;
            blocking = false;
        }
    }

    IEnumerator Attack()
    {
       
        float t = 0f;
        var start = Time.time;

        var interpolatedValue = 0f;

        block.SetActive(true);
        while (t < 1)
        {
            t = (Time.time - start) / maxBlockTime;

            if (t > 1) t = 1;
            interpolatedValue = Mathf.Lerp(1, 0, Easing.Linear(t));

            block.transform.localScale = size * interpolatedValue;

            // Protection follows the shield's scale, so it starts at full (1) and fades to 0 as
            // the shield shrinks.
            player.damageReduction = interpolatedValue;
            yield return new WaitForEndOfFrame();
        }

        block.SetActive(false);
        // Reduction is reset explicitly because the last loop frame may not have written exactly
        // 0.
        player.damageReduction = 0f;
        blocking = false;
        isAttacking = false;
        StartCoroutine(Cooldown());
    }

    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //We own this player: send the others our data
            stream.SendNext(blocking);
            // The reading side must call ReceiveNext in the same order: blocking first, then the
            // active state.
            stream.SendNext(block.activeSelf);
        }
        else
        {
            //Network player, receive data
            blocking = (bool) stream.ReceiveNext();
            block.SetActive((bool) stream.ReceiveNext());
        }
    }

    IEnumerator Cooldown()
    {
        var start = Time.time;

        while (true)
        {
            if (Time.time - start >= cooldown)
                break;
            yield return new WaitForEndOfFrame();
        }

        canAttack = true;
        ltdown = true;
    }
}
