/*
 * Keeps scene-wide references (prefabs, pipe prices and game systems) behind one static instance.
 * The first instance to Awake survives scene loads, and any later copy destroys its own GameObject
 * at once, so GetInstance keeps returning the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
    private static ResourceManager instance;

    // Instances
    public List<GameObject> Persons;
    public GameObject EndPipe;
    public GameObject Poop;
    
    public List<GameObject> Pipes;
    /// <summary>
    /// RandomPick reads this list by pipe Type.
    /// </summary>
    public List<int> Prices;

    public List<GameObject> Poopers;
    
    // Systems
    public MoneySystem MoneySystem;
    public CameraShake CameraShake;
    public RandomPick RandomPick;
    public ShitWall ShitWall;
    public Timer Timer;

    public static ResourceManager GetInstance()
    {
        return instance;
    }

    // Use this for initialization
    void Awake ()
    {
        if (instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(this);
    }
}
