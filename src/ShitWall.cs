/*
 * Counts failures reported by ShitCharacter. Each Fail removes a life and moves the wall from
 * InitPos toward TopPos in proportion to the lives lost. When lives run out, it shows GameOver
 * and, five seconds later, resets the timer, destroys the named manager objects and reloads the
 * current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShitWall : MonoBehaviour
{
    public float InitPos = 0;
    public float TopPos = 0;
    public int Lives;
    public int MaxLives;
    public GameObject GameOver;


    public void Fail()
    {
        Lives -= 1;
        if (Lives <= 0)
        {
            Lose();
        }
        // Example: InitPos 0, TopPos 10, MaxLives 5, Lives 3 puts the wall at 10 - 10*3/5 = 4; the
        // product is a float, so the division keeps any fraction.
        this.transform.position = new Vector3(this.transform.position.x, TopPos - (TopPos - InitPos) * Lives / MaxLives, this.transform.position.z);
    }

    private void Lose()
    {
        GameOver.SetActive(true);
        Invoke("Die", 5);
    }

    private void Die()
    {
        ResourceManager.GetInstance().Timer.Restart();
        // These objects survive scene loads, and ResourceManager and SoundsManager keep their
        // first instance. Destroying them first lets the reloaded scene's copies become the live
        // ones.
        Destroy(GameObject.Find("PipeManager"));
        Destroy(GameObject.Find("ResourceManager"));
        Destroy(GameObject.Find("PersonManager"));
        Destroy(GameObject.Find("SoundManager"));
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
