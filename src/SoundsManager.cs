using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Shared list of sound sources, indexed by position, kept across scene loads.
/// </summary>
public class SoundsManager : MonoBehaviour
{
    public List<AudioSource> Sounds;
    private static SoundsManager instance;

    public static SoundsManager GetInstance()
    {
        return instance;
    }

    // Use this for initialization
    void Awake()
    {
        // Same single-instance rule as ResourceManager; a duplicate from a reload removes itself.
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

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
