/*
 * Hides a plunger pickup and makes it appear at a random spot after 50 to 149 seconds. A
 * left-click on it repairs every pipe on the board and hides it again for another random time.
 */
using UnityEngine;

public class Plunger : MonoBehaviour
{
    public float MinX = -10.0f;
    public float MaxX = 10.0f;
    public float MinY = -7.0f;
    public float MaxY = 7.0f;
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        // With the collider off, the hidden plunger cannot get mouse events.
        GetComponent<BoxCollider2D>().enabled = false;
        Invoke("RandomizePos", Random.Range(50, 150));
    }

    void RandomizePos()
    {
        // A z of -2 places the plunger in front of the board.
        transform.position = new Vector3(Random.Range(MinX, MaxX), Random.Range(MinY, MaxY), -2);
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<BoxCollider2D>().enabled = true;
    }

    void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0))
        {
            PipeManager.GetInstance().RepairAll();
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<BoxCollider2D>().enabled = false;
            Invoke("RandomizePos", Random.Range(50, 150));
        }
    }
}
