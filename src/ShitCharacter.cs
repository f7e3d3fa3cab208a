/*
 * Moves a blob through the pipe grid. Each frame it travels along Direction, and when it touches a
 * grid point it snaps there and picks its next cell. Its current cell lives in the GameObject name
 * as "i,j", which CalculateStep reads and the direction methods rewrite. It tries down, split,
 * right, left and up in that order, and skips any cell among the last three it visited. If no way
 * is open, it shakes the camera, reports a failure to ShitWall and destroys itself; reaching the
 * end pipe pays 80 and removes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShitCharacter : MonoBehaviour
{
    public GameObject Prefab; //For split
    public GameObject ShitParticles;
    /// <summary>
    /// AddHystory trims this list to the three most recent cells.
    /// </summary>
    public List<HystoryElement> Hystory = new List<HystoryElement>();
    public float Speed = 2f;
    public Vector3 Direction = Vector3.down;

    private PipeManager _PipeManager;


    /// <summary>
    /// Because this is a struct, List.Contains compares its i and j values instead of references.
    /// </summary>
    public struct HystoryElement
    {
        public int i;
        public int j;
    }


    // Use this for initialization
    void Start()
    {
        _PipeManager = PipeManager.GetInstance();
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Direction * Speed * Time.deltaTime);
    }

    public bool CheckHistory(int i, int j)
    {
        HystoryElement element;
        element.i = i;
        element.j = j;
        return Hystory.Contains(element);
    }

    public void AddHystory(int i, int j)
    {
        HystoryElement element;
        element.i = i;
        element.j = j;
        Hystory.Add(element);
        if (Hystory.Count > 3)
        {
            Hystory.RemoveAt(0);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.name.Contains("Point"))
        {
            transform.position = other.transform.position + (Vector3.forward * -0.284f);
            CalculateStep();
        }
        else if (other.tag == "EndPipe")
        {
            other.GetComponent<Pipe>().Glow();
            ResourceManager.GetInstance().MoneySystem.GetPaid(80);
            SoundsManager.GetInstance().Sounds[4].Play();
            Destroy(this.gameObject);
            
        }
        else if (other.tag == "Pipe")
        {
           
               // The name must be in "i,j" form; otherwise int.Parse throws.
               int i= int.Parse(this.gameObject.name.Split(',')[0]);
               int j= int.Parse(this.gameObject.name.Split(',')[1]);
               _PipeManager.Pipes[i][j].GetDamaged(1);
        }
    }

    public void CalculateStep()
    {
        int i = int.Parse(this.gameObject.name.Split(',')[0]);
        int j = int.Parse(this.gameObject.name.Split(',')[1]);
        // The cell being left goes into the history before any checks, so the following steps will
        // not turn back into it.
        AddHystory(i, j);
        // The checks short-circuit left to right. The first one that succeeds has already set
        // Direction and renamed the object, so the rest never run.
        if (!Down(i, j) && !Split(i, j) && !Right(i, j) && !Left(i, j) && !Top(i, j))
        {
            ResourceManager.GetInstance().CameraShake.Shake(0.1f,0.2f);
            ResourceManager.GetInstance().ShitWall.Fail();
            Instantiate(ShitParticles, this.gameObject.transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
        // This call still runs after Destroy above, because Destroy only takes effect at the end
        // of the frame.
        PipeManager.GetInstance().InvalidatePipe(i,  j,  2f);
    }


    bool Top(int i, int j)
    {

        // North lowers i and moves along Vector3.up, so rows count downward on screen.
        if (_PipeManager.CanMoveDir(i, j, 'N') && !CheckHistory(i - 1, j))
        {
            Direction = Vector3.up;
            this.gameObject.name = (i - 1).ToString() + "," + j;

            return true;
        }
        return false;
    }

    bool Down(int i, int j)
    {
        if (_PipeManager.CanMoveDir(i, j, 'S') && !CheckHistory(i + 1, j))
        {
            Direction = Vector3.down;
            this.gameObject.name = (i + 1).ToString() + "," + j;
            return true;
        }
        return false;
    }


    /// <summary>
    /// Example at cell 2,3: this blob heads left to 2,2 and the clone heads right to 2,4. The
    /// clone's history gets 2,3, 2,4, 2,3, 2,2, which is trimmed to 2,4, 2,3, 2,2, so it will not
    /// turn back toward the split.
    /// </summary>
    bool Split(int i, int j)
    {

        if (_PipeManager.CanMoveDir(i, j, 'E') && _PipeManager.CanMoveDir(i, j, 'W') && !CheckHistory(i, j - 1) && !CheckHistory(i, j + 1))
        {
            GameObject newShit = Instantiate(Prefab, transform.position, Quaternion.identity);

            Direction = Vector3.left;
            newShit.name = (i).ToString() + "," + (j + 1);

            newShit.GetComponent<ShitCharacter>().Direction = Vector3.right;

            newShit.GetComponent<ShitCharacter>().AddHystory(i, j);
            newShit.GetComponent<ShitCharacter>().AddHystory(i, j + 1);
            // The copies are pushed apart, 0.1 to the right and 0.15 to the left, so they do not
            // start at the same spot.
            newShit.transform.position = this.gameObject.transform.position + new Vector3(0.1f, 0, 0);
            this.gameObject.transform.position = this.gameObject.transform.position - new Vector3(0.15f, 0, 0);


            this.gameObject.name = (i).ToString() + "," + (j - 1);
            newShit.GetComponent<ShitCharacter>().AddHystory(i, j);
            newShit.GetComponent<ShitCharacter>().AddHystory(i, j - 1);
            return true;
        }
        return false;
    }

    bool Left(int i, int j)
    {
        if (_PipeManager.CanMoveDir(i, j, 'W') && !CheckHistory(i, j - 1))
        {
            Direction = Vector3.left;
            this.gameObject.name = (i).ToString() + "," + (j - 1);
            return true;
        }
        return false;
    }

    bool Right(int i, int j)
    {
        if (_PipeManager.CanMoveDir(i, j, 'E') && !CheckHistory(i, j + 1))
        {
            Direction = Vector3.right;
            this.gameObject.name = (i).ToString() + "," + (j + 1);
            return true;
        }
        return false;
    }

}
