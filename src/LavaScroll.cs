/*
 * Scrolls this renderer's main texture sideways by scrollSpeed / 10 units per second, building up
 * the offset in a running total.
 */
using UnityEngine;

public class LavaScroll : MonoBehaviour
{

    [Range(-1f, 1f)]
    public float scrollSpeed;

    private float offset;
    private Material mat;

    void Start()
    {
        mat = GetComponent<Renderer>().material;
    }

    void Update()
    {
        offset += (Time.deltaTime * scrollSpeed) / 10f;
        mat.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
