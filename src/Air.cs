/*
 * Grows and then shrinks the child "Weapon" object as a timed air attack, and shares the owner's
 * airing flag over Photon so remote copies replay it. On the owning client, a right-mouse press or
 * a fully pulled right trigger starts Attack. Attack scales the weapon up over showTime, back down
 * over maxTime, then runs Cooldown, which clears the flags and re-arms canAttack. Remote copies
 * start Attack from Update whenever the received airing flag is on and no attack is running.
 * OnEnable and OnDisable reset the flags, and the private enabled field is what stops the
 * coroutine loops early.
 */
using System.Collections;
using Photon;
using UnityEngine;

public class Air : Photon.MonoBehaviour, IPunObservable
{
    private bool enabled;
    private bool isAttacking;
    private GameObject weapon;
    public Vector3 size;
    public float showTime = 0.4f;
    public float maxTime = 4;
    private bool airing;
    private bool canAttack;
    public float cooldown = 1f;
    private bool rtpressed;
    private bool rtdown = true;

    private void Start()
    {
        rtdown = true;
        weapon = transform.Find("Weapon").gameObject;
    }

    private void Update()
    {
        // Only an axis value of exactly 1 counts as pressed, so a half-pulled trigger never sets
        // rtpressed.
        if (Input.GetAxis("Right Trigger") == 1)
        {
          rtpressed = true;
          isAttacking = false;
        }
        
        
        
        // rtdown makes one trigger pull start one attack, and canAttack stays false until Cooldown
        // ends.
        if (canAttack && !isAttacking && photonView.isMine &&Input.GetKeyDown(KeyCode.Mouse1) ||rtpressed && canAttack && !isAttacking && photonView.isMine && rtdown)
        {
            Debug.Log("huhu");
            rtdown = false;
            isAttacking = true;
            airing = true;
            canAttack = false;
            StartCoroutine(Attack());
        }

        // This release branch runs only while no attack is running; it clears airing and re-arms
        // the trigger for the next pull.
        if ((Input.GetKeyUp(KeyCode.Mouse1) && photonView.isMine && !isAttacking && airing )|| (Input.GetAxis("Right Trigger") == 0 && photonView.isMine && !isAttacking && airing))
        {
            airing = false;
            rtpressed = false;
            rtdown = true;
        }
        else if (airing && !photonView.isMine && !isAttacking)
        {
            // isAttacking keeps a remote copy from starting a second Attack while the synced
            // airing flag stays on.
            isAttacking = true;
            StartCoroutine(Attack());
        }
    }

    private IEnumerator Attack()
    {
        var start = Time.time;
        var t = 0f;

        var interpolatedValue = 0f;

        weapon.SetActive(true);

        while (enabled)
        {
            // The break test comes before t is updated, so the frame that clamps t to 1 still
            // writes the final scale before the loop ends. For example, with showTime 0.4 and 0.1
            // s elapsed, t is 0.25.
            if (t >= 1f)
                break;
            t = (Time.time - start) / showTime;

            if (t > 1f) t = 1f;
            interpolatedValue = Mathf.Lerp(0, 1, Easing.Exponential.InOut(t));

            weapon.transform.localScale = size * interpolatedValue;
            yield return new WaitForEndOfFrame();
        }

        start = Time.time;
        t = 0;

        while (enabled)
        {
            if (t >= 1f)
                break;
            t = (Time.time - start) / maxTime;

            if (t > 1f) t = 1f;

            // The lerp now runs from 1 to 0, so the weapon shrinks from size back to zero over
            // maxTime seconds (4 by default).
            interpolatedValue = Mathf.Lerp(1, 0, Easing.Linear(t));

            weapon.transform.localScale = size * interpolatedValue;

            yield return new WaitForEndOfFrame();
        }

        Debug.Log("Cd");
        // Attack leaves the weapon active at zero scale; only OnDisable and OnEnable deactivate
        // it.
        StartCoroutine(Cooldown());
    }

    /// <summary>
    /// Only airing is sent, so a remote copy derives its whole attack from that one flag.
    /// </summary>
    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {

            stream.SendNext(airing);
        }
        else
        {
            airing = (bool)stream.ReceiveNext();
        }
    }

    private IEnumerator Cooldown()
    {
        var start = Time.time;

        while (enabled)
        {
            if (Time.time - start >= cooldown)
                break;
            yield return new WaitForEndOfFrame();
        }

        // airing goes off with the attack, so neither the owner nor a remote copy plays it again.
        airing = false;
        isAttacking = false;
        canAttack = true;
        rtdown = true;
    }

    /// <summary>
    /// Clearing enabled ends any running Attack or Cooldown loop at its next check.
    /// </summary>
    private void OnDisable()
    {
        enabled = false;
        isAttacking = false;
        canAttack = true;
        rtdown = true;
        airing = false;
        rtdown = false;
        weapon.SetActive(false);
    }

    private void OnEnable()
    {
        // OnEnable can run before Start has assigned weapon, hence the null check.
        if (weapon)
            weapon.SetActive(false);
        canAttack = true;
        rtdown = true;
        enabled = true;
    }
}
