/*
 * Walks one customer to a toilet, uses it, and walks off screen. Start takes the toilet chosen by
 * ChosenPooper and marks it busy. After TimeToEnter seconds, WalkIn starts the walk left, and
 * Update moves the person each frame until it reaches the toilet. StartWaitingForShit then closes
 * the door. Shit drops a poop object, and ShitAndGo frees the toilet. The person then walks right
 * to x = 12 and is destroyed. Each step schedules the next one with Invoke, so the order is fixed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Person : MonoBehaviour
{
    private ResourceManager m_resourceManager;

    private Vector3 m_vecTarget = Vector3.zero;
    private Pooper m_pooper;

    public int ChosenPooper;
    public float TimeToEnter = 5f;
    public float ShitDelay = 3f;
    public float WalkSpeed = 5f;

    public GameObject Bubble;
    public List<Sprite> SadEmojis;
    public List<Sprite> HappyEmojis;

    private bool m_isWalkingIn;
    private bool m_isWalkingOut;

    // Start is called before the first frame update
    void Start()
    {
        m_resourceManager = ResourceManager.GetInstance();

        m_pooper = m_resourceManager.Poopers[ChosenPooper].GetComponent<Pooper>();
        m_pooper.IsFree = false;

        m_vecTarget = m_resourceManager.Poopers[ChosenPooper].transform.position;
        // The person stands 0.1 in front of the toilet on z, so it is drawn over the open door
        // while walking.
        transform.position = new Vector3(transform.position.x, transform.position.y, m_pooper.transform.position.z - 0.1f);
        Invoke("WalkIn", TimeToEnter);
    }

    void WalkIn()
    {
        m_isWalkingIn = true;

        Bubble.SetActive(true);
        // Random.Range with int bounds gives 0 to 2, so SadEmojis needs at least three sprites.
        Bubble.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = SadEmojis[Random.Range(0, 3)];
    }

    void StartWaitingForShit()
    {
        Bubble.SetActive(false);
        m_isWalkingIn = false;
        // Moves the person 0.1 behind the toilet on z, so the closed door sprite hides them.
        transform.position = new Vector3(transform.position.x, transform.position.y, m_pooper.transform.position.z + 0.1f);

        m_pooper.CloseDoor();

        Invoke("Shit", ShitDelay);
    }

    void ShitAndGo()
    {
        m_pooper.OpenDoor();
        transform.position = new Vector3(transform.position.x, transform.position.y, m_pooper.transform.position.z - 0.1f);
        // Sets IsFree back to true, so PersonManager.Spawn can pick this toilet again.
        m_resourceManager.Poopers[ChosenPooper].GetComponent<Pooper>().IsFree = true;

        m_isWalkingOut = true;
        Bubble.SetActive(true);
        // Picks index 0 or 1, so HappyEmojis needs at least two sprites.
        Bubble.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = HappyEmojis[Random.Range(0, 2)];
        transform.GetComponent<SpriteRenderer>().flipX = true;
    }

    void Shit()
    {
        SoundsManager.GetInstance().Sounds[Random.Range(0,3)].Play();
        GameObject pooP = Instantiate(m_resourceManager.Poop, transform.position, Quaternion.Euler(Vector3.zero));
        // Names the poop "0, " followed by ChosenPooper * 2 + 1. For example, toilet 1 gives "0,
        // 3", which matches the odd columns where PipeManager puts its end pipes.
        pooP.name = "0, " + (ChosenPooper * 2 + 1);
        Invoke("ShitAndGo", 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_isWalkingIn)
        {
            Vector3 pos = transform.position;
            // The person comes in from the right. It steps left while more than one frame's step
            // remains, then snaps to the target x. For example, WalkSpeed 5 at dt 0.02 gives steps
            // of 0.1.
            if (pos.x - m_vecTarget.x > WalkSpeed * Time.deltaTime)
            {
                transform.position -= new Vector3(WalkSpeed * Time.deltaTime, 0, 0);
            }
            else
            {
                // Done walking in
                transform.position = new Vector3(m_vecTarget.x, transform.position.y, transform.position.z);
                StartWaitingForShit();
            }
        }
        else if (m_isWalkingOut)
        {
            // The walk out always ends at x = 12, the same x as PersonManager's default
            // SpawnPosition.
            m_vecTarget = new Vector3(12.0f, 0, 0);
            if (m_vecTarget.x - transform.position.x > WalkSpeed * Time.deltaTime)
            {
                transform.position += new Vector3(WalkSpeed * Time.deltaTime, 0, 0);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
