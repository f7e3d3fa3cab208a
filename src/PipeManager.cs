/*
 * Builds and holds the pipe board as a singleton that stays loaded between scenes.
 * Pipes[row][column] covers Rows board rows and one more row of end pipes at the odd columns.
 * Start sets out the grid point markers and the end pipes, then places eight random pipes. Pipe
 * drag code turns world positions into cells with FindClosestPointTo and puts pipes in and takes
 * them out with PlacePipe and removePipe. CanMoveDir says whether two neighbouring pipes join,
 * using the mask bits of each pipe.
 */
using UnityEngine;

public class PipeManager : MonoBehaviour
{
    static PipeManager instance;

    public Transform PointParent;
    public Transform PipeParent;
    public GameObject StartPoint;
    public Pipe[][] Pipes;
    ResourceManager m_resourceManager;
    public float PointDistance = 1.75f;

    public int Rows = 7;
    public int Columns = 9;

    protected void Awake()
    {
        if(instance != null)
        {
            DestroyImmediate(this.gameObject);
        }else
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        m_resourceManager = ResourceManager.GetInstance();
        // Makes one row more than Rows. That row holds the end pipes, and PlacePipe and removePipe
        // never reach it.
        Pipes = new Pipe[Rows + 1][];
        int i,j;
        for(i = 0; i < Rows; i++)
        {
            Pipes[i] = new Pipe[Columns];
            for (j = 0; j < Columns; j++)
            {
                if(i == 0 && j == 0)
                {
                    // Cell (0, 0) gets no copy, because StartPoint itself is the marker there.
                    continue;
                }
                Vector3 spawnPos = StartPoint.transform.position + new Vector3(j * PointDistance, -i * PointDistance);
                GameObject point = Instantiate(StartPoint, spawnPos, Quaternion.Euler(Vector3.zero));
                point.transform.SetParent(PointParent);
            }
        }

        Pipes[Rows] = new Pipe[Columns];
        // End pipes go only at the odd columns: 1, 3, 5 and 7 when Columns is 9.
        for(i = 1; i < Columns; i += 2)
        {
            Vector3 spawnPos = StartPoint.transform.position + new Vector3(i * PointDistance, -Rows * PointDistance);
            Pipes[Rows][i] = Instantiate(m_resourceManager.EndPipe, spawnPos, Quaternion.Euler(Vector3.zero)).GetComponent<Pipe>();
            Pipes[Rows][i].transform.SetParent(PipeParent);
        }

        for(int a = 0; a < 8; a++)
        {
            int randRowIdx, randColIdx;
            do
            {
                randRowIdx = Random.Range(0, Rows);
                // Starting pipes go only in columns 0 to Columns - 5, which is 0 to 4 when Columns
                // is 9. The loop redraws until it finds an empty cell, and the 35 cells there are
                // enough for eight pipes.
                randColIdx = Random.Range(0, Columns - 4);
            } while (Pipes[randRowIdx][randColIdx] != null);

            // Random.Range with int bounds gives types 0 to 3 and 0 to 2 extra quarter turns.
            PlacePipe(randRowIdx, randColIdx, Random.Range(0,4));
            Rotate(randRowIdx, randColIdx, Random.Range(0,3));
        }
    }

    public void RepairAll()
    {
        // Only the board rows are repaired, not the end-pipe row.
        for(int i = 0; i < Rows; i++)
        {
            for(int j = 0; j < Columns; j++)
            {
                if (Pipes[i][j] != null)
                {
                    Pipes[i][j].Repair();
                }
            }
        }
    }

    public void InvalidatePipe(int i, int j, float t)
    {
        if (Pipes[i][j] != null)
        {
            Pipes[i][j].Invalidate(t);
        }
    }

    public Vector2Int FindClosestPointTo(float x, float y)
    {
        int i, j;
        // Truncates to a cell index, then moves up one when the next point is closer. For example,
        // with StartPoint at y 0 and y = -2.8, 1.6 truncates to 1, but row 2 is 0.7 away against
        // 1.05, so the result is 2. The result can fall outside the board, and PlacePipe checks
        // for that.
        i = (int)((StartPoint.transform.position.y - y) / PointDistance);
        j = (int)((x - StartPoint.transform.position.x) / PointDistance);

        if (Mathf.Abs((i + 1) * PointDistance - StartPoint.transform.position.y + y) < Mathf.Abs((i) * PointDistance - StartPoint.transform.position.y + y))
        {
            i++;
        }
        if (Mathf.Abs((j + 1) * PointDistance - x + StartPoint.transform.position.x) < Mathf.Abs((j) * PointDistance - x + StartPoint.transform.position.x))
        {
            j++;
        }

        return new Vector2Int(i, j);        
    }

    public static PipeManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Makes a new pipe from prefab `type` at cell (i, j). It returns false and changes nothing
    /// when the cell is outside the board or full.
    /// </summary>
    public bool PlacePipe(int i, int j, int type)
    {
        if (i < 0 || j < 0 || i >= Rows || j >= Columns)
        {
            return false;
        }
        if(Pipes[i][j] != null)
        {
            return false;
        }
        Vector3 newPos = StartPoint.transform.position + new Vector3(j * PointDistance, -i * PointDistance);
        Pipes[i][j] = Instantiate(m_resourceManager.Pipes[type], newPos, Quaternion.Euler(Vector3.zero)).GetComponent<Pipe>();
        Pipes[i][j].transform.SetParent(PipeParent);

        return true;
    }

    /// <summary>
    /// Moves an existing pipe into cell (i, j) and puts it under PipeParent, with the same false
    /// cases as the other PlacePipe.
    /// </summary>
    public bool PlacePipe(int i, int j, Pipe pipe)
    {
        if (i < 0 || j < 0 || i >= Rows || j >= Columns)
        {
            return false;
        }
        if (Pipes[i][j] != null)
        {
            return false;
        }
        Vector3 newPos = StartPoint.transform.position + new Vector3(j * PointDistance, -i * PointDistance);
        pipe.transform.position = newPos;
        Pipes[i][j] = pipe;
        Pipes[i][j].transform.SetParent(PipeParent);
        return true;
    }

    public void removePipe(int i, int j, bool destroy)
    {
        if (i < 0 || j < 0 || i >= Rows || j >= Columns)
        {
            return;
        }

        if (destroy)
        {
            Destroy(Pipes[i][j].gameObject);
        }

        Pipes[i][j] = null;
    }
    public void removePipe(Pipe pipe, bool destroy)
    {

        // Looks at every board cell and clears each one that holds this pipe, destroying the
        // object only when asked.
        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Columns; j++)
            {


                if (pipe == Pipes[i][j])
                {
                    if (destroy)
                    {
                        Destroy(Pipes[i][j].gameObject);
                    }

                    Pipes[i][j] = null;
                }
            }
        }

    }

    public bool IsClearN(int i, int j)
    {
        // An empty cell counts as closed on all four sides.
        if(Pipes[i][j] == null)
        {
            return false;
        }
        return Pipes[i][j].IsClearN();
    }
    public bool IsClearS(int i, int j)
    {
        if (Pipes[i][j] == null)
        {
            return false;
        }
        return Pipes[i][j].IsClearS();
    }
    public bool IsClearE(int i, int j)
    {
        if (Pipes[i][j] == null)
        {
            return false;
        }
        return Pipes[i][j].IsClearE();
    }
    public bool IsClearW(int i, int j)
    {
        if (Pipes[i][j] == null)
        {
            return false;
        }
        return Pipes[i][j].IsClearW();
    }

    public bool CanMoveDir(int r1, int c1, char dir)
    {
        int r2 = r1, c2 = c1;
        switch (dir)
        {
            case 'N':
                r2--;
                break;
            case 'S':
                r2++;
                break;
            case 'W':
                c2--;
                break;
            case 'E':
                c2++;
                break;

        }

        // The end-pipe row (r2 == Rows) is allowed, so a path can go south from the last board row
        // into an end pipe. An unknown direction leaves r2 and c2 unchanged and ends with false.
        if (r2 < 0 || c2 < 0 || r2 >= Rows + 1 || c2 >= Columns)
        {
            return false;
        }
        
        // Both sides must be open toward each other. For example, going N from (3, 2) needs (3, 2)
        // open to the north and (2, 2) open to the south.
        if (dir == 'N' && IsClearN(r1, c1) && IsClearS(r2, c2))
        {
            return true;
        }

        if (dir == 'S' && IsClearS(r1, c1) && IsClearN(r2, c2))
        {
            return true;
        }

        if (dir == 'E' && IsClearE(r1, c1) && IsClearW(r2, c2))
        {
            return true;
        }
        if (dir == 'W' && IsClearW(r1, c1) && IsClearE(r2, c2))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each call to Pipe.Rotate aims at count quarters from the same unmoved rotation, so the
    /// tweens share one end: the sprite turns count quarters, as the mask does.
    /// </summary>
    public void Rotate(int i, int j, int count = 1)
    {
        for(int c = 0; c < count; c++)
        {
            Pipes[i][j].Rotate(count);
        }
    }
}
