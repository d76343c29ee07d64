/*
 * Flips between two sprites each second and bobs the object up to 0.2 units above its start twice
 * per second, with a random offset per instance.
 */
using UnityEngine;

public class everySecond : MonoBehaviour
{
    private SpriteRenderer m_Renderer;
    public Sprite[] m_Sprites;
    public float sync;

    private Vector3 originPosition;
    // Use this for initialization
    void Start()
    {
        m_Renderer = GetComponent<SpriteRenderer>();
        sync = Random.RandomRange(0, 0.05f) + Random.Range(0, 10);
        originPosition = gameObject.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        float timePartially = Time.time + sync;
        // Animate the sprite.
        m_Renderer.sprite = m_Sprites[(int)timePartially % 2] ;
        // Taking the square root of |sin| keeps the object near the top and snaps it down briefly
        // at each zero.
        gameObject.transform.position = new Vector3(originPosition.x, originPosition.y + 0.2f*Mathf.Pow(Mathf.Abs(Mathf.Sin(timePartially*2*Mathf.PI)), 0.5f), originPosition.z);
    }
}
