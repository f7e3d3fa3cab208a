/*
 * Spawns customers as a singleton that stays loaded between scenes. Spawn picks a free toilet
 * among the first maxPooper toilets and creates a random person prefab for it. The person's
 * settings come first from the HardcodedPersons script lines and then from random values in the
 * Min/Max ranges. Each Spawn schedules the next one, so spawning runs for as long as the object
 * exists. Toilets 3 and 4 unlock on timers, at 100 and 160 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonManager : MonoBehaviour
{

    static PersonManager instance;

    private ResourceManager m_resourceManager = null;
    

    public List<string> HardcodedPersons;
    private int m_nHardcodedIndex = 0;
    public float Difficulty = 1.0f;
    public float SpawnDelay = 5.0f;

    public float ShitDelayMin = 3.0f;
    public float ShitDelayMax = 8.0f;

    public float TimeToEnterMin = 2.0f;
    public float TimeToEnterMax = 6.0f;

    public float WalkSpeedMin = 2.0f;
    public float WalkSpeedMax = 6.0f;

    private bool m_isSpawning = false;

    public Vector3 SpawnPosition = new Vector3(12, 0, 0);

    /// <summary>
    /// Only toilets with an index below maxPooper can be chosen. UnlockToilet3 and UnlockToilet4
    /// raise it.
    /// </summary>
    private int maxPooper = 2;
    protected void Awake()
    {
        // If another instance already exists, this object is destroyed at once, so GetInstance
        // keeps pointing at the first one.
        if (instance != null)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        m_resourceManager = ResourceManager.GetInstance();
        StartSpawning();
    }

    public static PersonManager GetInstance()
    {
        return instance;
    }

    private void StartSpawning()
    {
        Spawn();
        Invoke("UnlockToilet3", 100);
    }

    void UnlockToilet3()
    {
        maxPooper = 3;
        m_resourceManager.Poopers[2].GetComponent<Pooper>().Unlock();
        Invoke("UnlockToilet4", 60);
    }

    void UnlockToilet4()
    {
        maxPooper = 4;
        m_resourceManager.Poopers[3].GetComponent<Pooper>().Unlock();
    }

    void Spawn()
    {
        int chosenPooper = 0;
        // Tries up to 100 random toilets and stops at the first free one. If none is found,
        // chosenPooper keeps the last one tried.
        for(int i = 0; i < 100; i++)
        {
            chosenPooper = Random.Range(0, maxPooper);
            if (m_resourceManager.Poopers[chosenPooper].GetComponent<Pooper>().IsFree)
            {
                break;
            }
        }

        if (!m_resourceManager.Poopers[chosenPooper].GetComponent<Pooper>().IsFree)
        {
            // When no free toilet is found, it tries again in one second and does not schedule a
            // regular spawn. The Person marks its toilet busy in its own Start, not here.
            Invoke("Spawn", 1);
            return;
        }

        if (m_nHardcodedIndex < HardcodedPersons.Count)
        {
            string cmd = HardcodedPersons[m_nHardcodedIndex];
            int persType = Random.Range(0, m_resourceManager.Persons.Count);
            GameObject pers = Instantiate(m_resourceManager.Persons[persType], SpawnPosition, Quaternion.Euler(Vector3.zero));
            Person p = pers.transform.GetComponent<Person>();
            // A script line holds four space-separated fields: TimeToEnter, WalkSpeed, ShitDelay
            // and a toilet index. For example, "2 4 3 x" sets the first three values, and because
            // "x" is not an integer the random free toilet is used.
            p.TimeToEnter = float.Parse(cmd.Split(' ')[0]);
            p.WalkSpeed = float.Parse(cmd.Split(' ')[1]);
            p.ShitDelay = float.Parse(cmd.Split(' ')[2]);
            int hardcodedPooper = -1;
            if (int.TryParse(cmd.Split(' ')[3], out hardcodedPooper))
            {
                p.ChosenPooper = hardcodedPooper;
            }
            else
            {
                p.ChosenPooper = chosenPooper;
            }
            m_nHardcodedIndex++;
        }
        else
        {
            int persType = Random.Range(0, m_resourceManager.Persons.Count);
            GameObject pers = Instantiate(m_resourceManager.Persons[persType], SpawnPosition, Quaternion.Euler(Vector3.zero));
            Person p = pers.transform.GetComponent<Person>();
            p.TimeToEnter = Random.Range(TimeToEnterMin, TimeToEnterMax);
            p.WalkSpeed = Random.Range(WalkSpeedMin, WalkSpeedMax);
            p.ChosenPooper = chosenPooper;
            p.ShitDelay = Random.Range(ShitDelayMin, ShitDelayMax);
            // Only random spawns raise Difficulty. Script lines keep the pace they have.
            Difficulty += 0.10f;
        }
        // The delay shrinks as Difficulty grows. For example, SpawnDelay 5 gives 5 seconds at
        // Difficulty 1.0, then about 4.55 seconds at 1.1.
        Invoke("Spawn", SpawnDelay / Difficulty);
    }
}
