/*
 * Drives a flame attack by ramping the start speed of a particle system under the child "Weapon",
 * while locking the parent's movement. On the owning client, a right-mouse press or a full trigger
 * pull sets firing and starts Attack. Attack ramps particle speed up over showTime, holds it for
 * up to attackTime, ramps it back down and then runs Cooldown. Releasing the input clears
 * isAttacking, which cuts the ramp or the hold short. firing goes over Photon; remote copies start
 * Attack when it turns on and end it when it turns off.
 */
using System.Collections;
using Photon;
using UnityEngine;

public class Fire : Photon.MonoBehaviour, IPunObservable
{
    private bool enabled;
    public bool firing;
    private bool isAttacking;
    public float showTime = 0.4f;
    private PlayerMovement playerMovement;
    private Transform weapon;
    private Vector3 size;
    private Vector3 position;
    private ParticleSystem particles;
    private float length;
    public float attackTime = 3f;
    bool canAttack;
    public float cooldown = 1f;
    private bool rtpressed;
    private bool rtdown = true;

    private void Start()
    {
        playerMovement = transform.parent.GetComponent<PlayerMovement>();
        weapon = transform.Find("Weapon");
        particles = weapon.transform.Find("Particle System").GetComponent<ParticleSystem>();
        size = weapon.localScale;
        position = weapon.position;
        // length is the configured constant start speed, the full-strength value that every ramp
        // scales.
        length = particles.main.startSpeed.constant;
        weapon.gameObject.SetActive(false);
        canAttack = true;
        enabled = true;
    }

    private void Update()
    {
        if (Input.GetAxis("Right Trigger") == 1)
        {
            rtpressed = true;
        }
        
        
        // rtdown is re-armed only in Cooldown, so one trigger pull gives one attack.
        if ((canAttack && !isAttacking && photonView.isMine && Input.GetKeyDown(KeyCode.Mouse1)) || (rtpressed && rtdown && canAttack && !isAttacking && photonView.isMine))
        {
            rtdown = false;
            isAttacking = true;
            canAttack = false;
            firing = true;
            playerMovement.blockMovement = true;
            Debug.Log("huhu");
            StartCoroutine(Attack());
        }

        // Clearing isAttacking ends the ramp or hold loops early and goes straight to the
        // fade-out; a remote copy does so when the synced firing flag goes off.
        if ((isAttacking && Input.GetKeyUp(KeyCode.Mouse1) && photonView.isMine) || (Input.GetAxis("Right Trigger") == 0 && isAttacking && photonView.isMine && rtpressed) || (isAttacking && !firing && !photonView.isMine))
        {
            // Movement is unlocked at release, even though Attack is still running its fade-out.
            isAttacking = false;
            firing = false;
            playerMovement.blockMovement = false;
            rtpressed = false;
        }

        // A remote copy starts its own Attack from the synced firing flag and locks its movement
        // the same way.
        if (!photonView.isMine && !isAttacking && firing)
        {
            playerMovement.blockMovement = true;
            isAttacking = true;
            StartCoroutine(Attack());
        }
    }

    private IEnumerator Attack()
    {
        weapon.gameObject.SetActive(true);
        var start = Time.time;
        var t = 0f;

        var interpolatedValue = 0f;

        while (enabled && t < 1f)
        {
            if (!isAttacking)
                break;

            // For example, with showTime 0.4 and 0.1 s elapsed, t is 0.25.
            t = (Time.time - start) / showTime;

            if (t > 1) t = 1f;
            interpolatedValue = Mathf.Lerp(0, 1, Easing.Exponential.InOut(t));

            var main = particles.main;
            main.startSpeed = interpolatedValue * length;
            yield return new WaitForEndOfFrame();
        }

        // The hold phase runs only if the ramp finished without a release, and the particle speed
        // stays where the ramp left it.
        if (enabled && isAttacking)
        {
            start = Time.time;
            t = 0f;
            interpolatedValue = 0f;

            while (t < 1f)
            {
                if (!isAttacking)
                    break;

                t = (Time.time - start) / attackTime;

                if (t > 1) t = 1f;
                interpolatedValue = Mathf.Lerp(0, 1, Easing.Exponential.InOut(t));

                yield return new WaitForEndOfFrame();
            }
        }

        isAttacking = false;
        // Clearing firing here lets the owner's next sync tell remote copies that the attack has
        // ended.
        firing = false;

        // v is the particle speed reached, as a share of length: 1 after the ramp, and the ramp
        // value after a release during the ramp.
        var v = particles.main.startSpeed.constant / length;
        
        start = Time.time;
        t = 0f;
        interpolatedValue = 0f;
        while (enabled && t < 1f)
        {
            // The fade-out time scales with v, so a half-strength flame (v = 0.5) with showTime
            // 0.4 fades in 0.2 s.
            t = (Time.time - start) / (showTime * v);

            if (t > 1) t = 1f;
            interpolatedValue = Mathf.Lerp(v, 0, Easing.Exponential.InOut(t));

            var main = particles.main;
            main.startSpeed = interpolatedValue * length;
            yield return new WaitForEndOfFrame();
        }

        weapon.gameObject.SetActive(false);
        StartCoroutine(Cooldown());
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

        // Re-arming happens only after cooldown seconds; rtpressed is also cleared so a held
        // trigger has to be pulled again.
        canAttack = true;
        rtdown = true;
        rtpressed = false;
        playerMovement.blockMovement = false;
    }

    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //We own this player: send the others our data
            stream.SendNext(firing);
        }
        else
        {
            //Network player, receive data
            firing = (bool)stream.ReceiveNext();
        }
    }

    private void OnDisable()
    {
        // Clearing enabled makes Attack's ramp and fade-out loops stop at their next check.
        enabled = false;
        canAttack = true;
        rtdown = true;
        firing = false;
        playerMovement.blockMovement = false;
    }

    private void OnEnable()
    {
        // OnEnable can run before Start has assigned weapon, hence the null check.
        if (weapon)
            weapon.gameObject.SetActive(false);
        canAttack = true;
        enabled = true;
    }
}
