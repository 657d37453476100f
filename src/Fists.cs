/*
 * Animates two child fists, "Left" and "Right", as alternating punches that follow
 * playerTransform. While the owner holds the left mouse button or left shoulder and canPunch is
 * set, Action runs AnimateFist on the current side. AnimateFist thrusts that fist forward by
 * punchDistance over fistAnimationTime, snaps it back, switches sides and starts Hide to shrink it
 * away. The owner's punching flag goes over Photon, and a remote copy punches whenever that flag
 * is set and canPunch allows.
 */
using System.Collections;
using Photon;
using UnityEngine;

public class Fists : Photon.MonoBehaviour, IPunObservable
{
    public Transform playerTransform;
    Transform leftFist, rightFist;


    public float fistAnimationTime;
    public float punchDistance;

    public bool right, punching;
    public float hideAnimationTime;
    public bool canPunch = true;

    void Start() {
        leftFist = transform.Find("Left");
        rightFist = transform.Find("Right");

        leftFist.gameObject.SetActive(false);
        rightFist.gameObject.SetActive(false);
    }

    void Update () {
        // Only the position is copied, so the fists keep their own rotation.
        transform.position = playerTransform.position;
        // canPunch returns at the end of each thrust, so holding the input punches again right
        // away, alternating sides.
        if (canPunch) {
            if (Input.GetKey(KeyCode.Mouse0) || Input.GetButton("Left Shoulder"))
            {
                if (photonView.isMine) {
                    Action();
                    punching = true;
                }
            }
        }

        if (punching && canPunch) {
            if (!photonView.isMine)
            {
                Action();
            }
        }

        if (Input.GetKeyUp(KeyCode.M) && photonView.isMine) {
            punching = false;
        }
    }

    void Action() {
        // canPunch blocks a new punch until the thrust finishes, while Hide may still be shrinking
        // the other fist.
        canPunch = false;
        StartCoroutine(AnimateFist(right? rightFist : leftFist));
    }

    IEnumerator AnimateFist(Transform fist) {
        fist.gameObject.SetActive(true);
        bool hasAnimated = false;
        float currentFistAnimationTime = 0;
        float t = 0;
        float rightPunch;
        Vector3 startLocalPosition = fist.transform.localPosition;

        while (!hasAnimated) {
            currentFistAnimationTime += Time.deltaTime;
            // The clamp makes t reach exactly 1 so the t == 1 check can fire. For example, with
            // fistAnimationTime 0.2 a frame that pushes the total to 0.21 is clamped to 0.2,
            // giving t = 1.
            currentFistAnimationTime = Mathf.Clamp(currentFistAnimationTime, 0, fistAnimationTime);
            t = (currentFistAnimationTime / fistAnimationTime);
            
            rightPunch = Mathf.Lerp(0, 1, Easing.Exponential.In(t));  

            fist.transform.localPosition = new Vector3(startLocalPosition.x, startLocalPosition.y, startLocalPosition.z + punchDistance * rightPunch);

            if (t == 1) {
                fist.transform.localPosition = startLocalPosition;
                hasAnimated = true;
                canPunch = true;
                // Flipping right makes the next Action use the other fist.
                right = !right;
                StartCoroutine(Hide(fist));
            }
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator Hide(Transform fist) {
        bool hasAnimated = false;
        float t = 0;
        float currentAnimationTime = 0;
        Vector3 startScale = fist.localScale;

        while (!hasAnimated) {
            currentAnimationTime += Time.deltaTime;
            // Clamped like the thrust, so t reaches exactly 1 and the fist is hidden.
            currentAnimationTime = Mathf.Clamp(currentAnimationTime, 0, hideAnimationTime);
            t = (currentAnimationTime / hideAnimationTime);
            var v = Mathf.Lerp(1, 0, Easing.Exponential.InOut(t)); // 1 zu 0
            fist.localScale = startScale * v;

            if (t == 1) {
                hasAnimated = true;
                fist.gameObject.SetActive(false);
                // The scale is restored after hiding, so the fist's next punch starts at full
                // size.
                fist.localScale = startScale;
            }
            yield return new WaitForEndOfFrame();
            // punching is cleared after each Hide frame, so the synced flag drops once the shrink
            // is under way.
            punching = false;
        }
    }

    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //We own this player: send the others our data

            stream.SendNext(punching);
        }
        else
        {
            // A remote copy punches from this flag only while its own canPunch is set.
            punching = (bool)stream.ReceiveNext();
        }
    }
}
