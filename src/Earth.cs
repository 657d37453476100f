/*
 * Runs a wall-and-shoot ability built from a set of EarthBody bricks held as children, and the
 * code expects five of them. On the owning client, a right-mouse press or a trigger pulled past
 * 0.3 locks the parent's movement and rotation and starts Shoot. Shoot shows the bricks and raises
 * this object into place over showTime. It then fires a copy of each brick in turn, one per
 * shotCooldown, while earthing holds. On early release it drops unshot copies of the remaining
 * bricks, unlocks movement and runs Cooldown. earthing goes over Photon, so remote copies run the
 * same sequence.
 */
using System.Collections;
using Photon;
using UnityEngine;

public class Earth : Photon.MonoBehaviour, IPunObservable
{
    public bool earthing;
    private bool isShooting;
    public EarthBody[] bodies = new EarthBody[5];
    public float floorY = 2;
    public float showTime = 0.6f;
    public float shotCooldown = 1;
    public float shotSpeed = 10f;
    public float dissolveTime = 0.6f;
    private PlayerMovement playerMovement;
    public float cooldown = 1f;
    private bool canAttack;
    private bool rtpressed;
    private bool rtdown = true;

    private void Start()
    {
        earthing = false;
        playerMovement = transform.parent.GetComponent<PlayerMovement>();
        // The bricks start hidden and only appear while Shoot runs.
        foreach (EarthBody body in bodies)
        {
            DeactivateBody(body);
        }

        canAttack = true;
    }

    private void Update()
    {
        if (Input.GetAxis("Right Trigger") == 1)
        {
            rtpressed = true;
        }
        
        // The trigger threshold here is 0.3 rather than a full pull, and rtdown limits each pull
        // to one activation until Cooldown.
        if ((canAttack && !isShooting && photonView.isMine && Input.GetKeyDown(KeyCode.Mouse1) && rtdown)|| (Input.GetAxis("Right Trigger") > 0.3f && rtdown && canAttack && !isShooting && photonView.isMine))
        {
            Debug.Log("Earth activated");
            rtdown = false;
            playerMovement.blockMovement = true;
            playerMovement.blockRotationByInput = true;
            earthing = true;
            StartCoroutine(Shoot());
        }
        else if ((Input.GetKeyUp(KeyCode.Mouse1) && isShooting && photonView.isMine) || (Input.GetAxis(
                      "Right Trigger") < 0.3f && photonView.isMine && isShooting && rtpressed))
        {
            // Clearing earthing ends Shoot's firing loop at its next check, after the current
            // shotCooldown wait.
            isShooting = false;
            earthing = false;
            rtpressed = false;
        }

        // Shoot sets isShooting before its first yield, so this branch starts only one coroutine
        // per synced activation.
        if (earthing && !photonView.isMine && !isShooting)
        {
            playerMovement.blockMovement = true;
            playerMovement.blockRotationByInput = true;
            StartCoroutine(Shoot());
            Debug.Log("starting coroutine over net");
        }
    }

    public void DeactivateBody(EarthBody body)
    {
        body.gameObject.SetActive(false);
    }

    public void ActivateBody(EarthBody body)
    {
        body.gameObject.SetActive(true);
    }

    IEnumerator Shoot()
    {
        isShooting = true;

        Debug.Log("Starting Earth Ability");

        foreach (EarthBody body in bodies)
        {
            ActivateBody(body);
        }

        float bodyHeight = bodies[0].transform.localScale.y;
        // For example, a brick y-scale of 1 with five bricks gives a totalHeight of 5, so the rise
        // starts 2.5 units below startY.
        float totalHeight = bodyHeight * bodies.Length;

        var start = Time.time;

        var t = 0f;

        Vector3 newPos = transform.position;

        var y = 0f;
        float startY = newPos.y;

        while (t < 1f)
        {
            t = (Time.time - start) / showTime;
            if (t > 1) t = 1f;

            y = Mathf.Lerp(startY - (totalHeight / 2), startY, Easing.Exponential.Out(t));

            newPos.y = y;
            transform.position = newPos;

            yield return new WaitForEndOfFrame();
        }

        int c = 0;
        float cd = 0;

        while (isShooting)
        {
            if (!earthing || c >= 5)
                break;

            Debug.Log("Earth: Shooting Brick " + c);

            cd = shotCooldown;

            // The direction runs from the player to the brick with y zeroed, so each shot flies
            // horizontally outward.
            Vector3 direction = bodies[c].transform.position - playerMovement.transform.position;

            direction.y = 0;

            // A copy is fired and the child brick is only hidden, so the same children are shown
            // again on the next use. The copy has no parent, so EarthBody removes it 3 s after it
            // starts.
            GameObject newBody = GameObject.Instantiate(bodies[c].gameObject, bodies[c].transform.position,
                bodies[c].transform.rotation);
            newBody.GetComponent<EarthBody>().Shoot(direction.normalized, shotSpeed);

            DeactivateBody(bodies[c]);

            // The wait counts down by deltaTime, so each shot is spaced about shotCooldown seconds
            // apart.
            while (cd > 0f)
            {
                cd -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            c++;
        }

        playerMovement.blockMovement = false;
        playerMovement.blockRotationByInput = false;

        if (c != 5)
        {
            // c becomes the number of unshot bricks, so the loop covers indexes 5 - c up to 4. For
            // example, releasing after two shots gives c = 3, which drops copies of bricks 2, 3
            // and 4 where they stand.
            c = 5 - c;
            
            for (int i = 0; i < c; i++)
            {
                GameObject.Instantiate(bodies[(5 - c) + i].gameObject,
                    bodies[(5 - c) + i].transform.position,
                    bodies[(5 - c) + i].transform.rotation);
                DeactivateBody(bodies[(5 - c)+i]);
            }
        }

        Debug.Log("Earth Ability finished");
        StartCoroutine(Cooldown());
    }

    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //We own this player: send the others our data

            stream.SendNext(earthing);
        }
        else
        {
            // On a remote copy, the received earthing flag both starts Shoot in Update and ends
            // its firing loop.
            earthing = (bool)stream.ReceiveNext();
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

        // Every flag is reset here, so a new activation is possible only after cooldown seconds.
        isShooting = false;
        canAttack = true;
        rtdown = true;
        earthing = false;
        rtpressed = false;
    }
}
