/*
 * Hands a player one ability when a Player-tagged collider touches it while off cooldown, then
 * shrinks itself to zero scale. Update counts the cooldown down and, at zero, grows the pickup
 * back to the scale cached in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityCore : MonoBehaviour
{
    public float animationTime = 0.4f;
    public float cooldown = 15;
    public Ability ability;

    /// <summary>
    /// Zero means available; OnTriggerEnter tests for exactly 0.
    /// </summary>
    private float currentCooldown;
    private Vector3 size;

    public enum Ability
    {
        None,
        Earth,
        Air,
        Water,
        Fire,
        Sword
    }

    private void Start()
    {
        size = transform.localScale;
    }

    private void Update()
    {
        if(currentCooldown > 0)
        {
            currentCooldown -= Time.deltaTime;
            // Clamping to 0 is required because the countdown stops once the value is not above 0;
            // e.g. 0.01 - 0.016 would leave -0.006 and the pickup would never become available
            // again.
            if(currentCooldown <= 0)
            {
                currentCooldown = 0;
                StartCoroutine(Animate(0, 1));
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if(currentCooldown == 0 && collider.tag == "Player")
        {
            // Assumes any Player-tagged collider carries a Player component.
            Player player = collider.GetComponent<Player>();
            Debug.Log("Ability registered Player " + player.playerNumber + ": " + player.playerName);
            GiveAbility(player);
            currentCooldown = cooldown;
            StartCoroutine(Animate(1, 0));
        }
    }

    /// <summary>
    /// Disables all five ability children first, so the player holds at most one; None leaves all
    /// five off. The player needs children named Air, Earth, Ice, Fire and Sword.
    /// </summary>
    private void GiveAbility(Player player)
    {
        player.transform.Find("Air").gameObject.SetActive(false);
        player.transform.Find("Earth").gameObject.SetActive(false);
        player.transform.Find("Ice").gameObject.SetActive(false);
        player.transform.Find("Fire").gameObject.SetActive(false);
        player.transform.Find("Sword").gameObject.SetActive(false);

        switch (ability)
        {
            case Ability.Earth:
                player.transform.Find("Earth").gameObject.SetActive(true);
                break;
            case Ability.Air:
                player.transform.Find("Air").gameObject.SetActive(true);
                break;
            // Water maps to the child named Ice.
            case Ability.Water:
                player.transform.Find("Ice").gameObject.SetActive(true);
                break;
            case Ability.Fire:
                player.transform.Find("Fire").gameObject.SetActive(true);
                break;
            case Ability.Sword:
                player.transform.Find("Sword").gameObject.SetActive(true);
                break;
            default:
                break;
        }        
    }

    private IEnumerator Animate(float fromF, float toF)
    {
        float start = Time.time;
        float t = 0;
        float interpolatedValue = 0f;
        while (t < 1)
        {
            t = (Time.time - start) / animationTime;
            if (t > 1)
            {
                t = 1;
            }
            interpolatedValue = Mathf.Lerp(fromF, toF, Easing.Exponential.InOut(t));
            // Scale = cached size times the eased value, so 0 hides the pickup and 1 restores its
            // Start size.
            transform.localScale = size * interpolatedValue;
            yield return new WaitForEndOfFrame();
        }
    }
}
