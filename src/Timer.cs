using UnityEngine;

public class Timer : MonoBehaviour
{
    public TextMesh timetext;

    private float sec;

	/// <summary>
	/// Called on game over because the timer is not reset by the scene reload.
	/// </summary>
	public void Restart()
	{
		sec = 0.0f;
	}

    // Use this for initialization
    void Start()
    {

	    timetext.text =  "0 s";
    }

    // Update is called once per frame
    void Update()
    {
        sec += Time.deltaTime;
       // Shows whole seconds, rounded to nearest.
       timetext.text = Mathf.RoundToInt(sec) + " s";
    }
}
