/*
 * Shows one toilet's door as open or closed. It also holds the IsFree flag, which Person and
 * PersonManager use to share the toilet. Unlock opens a locked toilet and removes its out-of-order
 * overlay.
 */
using UnityEngine;

public class Pooper : MonoBehaviour
{
    public Sprite SpriteOpen;
    public Sprite SpriteClosed;
    public GameObject OutOfOrder;
    public bool IsFree = true;
    public void OpenDoor()
    {
        GetComponent<SpriteRenderer>().sprite = SpriteOpen;
    }

    public void CloseDoor()
    {
        GetComponent<SpriteRenderer>().sprite = SpriteClosed;
    }

    public void Unlock()
    {

        OpenDoor();
        if(OutOfOrder != null)
        {
            Destroy(OutOfOrder);
        }
    }
}
