/*
 * Scales the Inner child with the parent Player's health ratio; for example, half health gives 3.5
 * + 2.5 × 0.5 = 4.75 with the default scales.
 */
using UnityEngine;

public class PlayerUI : MonoBehaviour
{
    private Player player;

    private Transform ring;
    private Transform inner;

    public float maxScale = 6;
    public float minScale = 3.5f;
    private float v;

    private void Start()
    {
        player  = transform.parent.GetComponent<Player>();
        ring    = transform.Find("Ring");
        inner   = transform.Find("Inner");
    }

    void Update()
    {
        v = player.health / player.maxHealth;
        inner.transform.localScale = Vector3.one * ( minScale + ( maxScale - minScale) * v);
    }
}
