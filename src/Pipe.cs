/*
 * Holds one pipe piece: the directions its ends face, its durability, and the mouse controls for
 * it. BitMask has one bit per open side: N is 1, E is 2, S is 4 and W is 8. Rotate turns both the
 * mask and the sprite a quarter turn clockwise. A left-drag lifts the pipe off PipeManager's grid
 * and drops it in the nearest cell, or buys a copy when the pipe sits in the shop. A right-click
 * rotates it, with a one-second cooldown. Damage fades and shakes the sprite until the pipe is
 * destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class Pipe : MonoBehaviour
{
    public int Durability = 5;
    public int MaxDurability = 5;
    public int BitMask = 0x0000;
    public bool IsShopPipe = false;
    public int Price;
    public int Type;
    Vector3 lastPos;

    bool canClick = true;
    bool canTurn = true;
    bool isDragging = false;
    Vector2Int startDrag = new Vector2Int();
    private Vector3 initScale;
    // Start is called before the first frame update
    void Start()
    {
        // Repair restores Durability to the value it had at Start.
        MaxDurability = Durability;
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        initScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        if(Durability < 5)
        {
            // Weaker pipes are drawn with alpha 1/Durability and shake by ±0.05/Durability. For
            // example, Durability 2 gives alpha 0.5 and a shake of ±0.025. GetDamaged never lets
            // Durability fall below 1, so these divisions stay finite.
            transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1.0f / Durability);
            float delta = 0.05f / Durability;
            transform.localScale = new Vector3(Random.Range(initScale.x - delta, initScale.x + delta), Random.Range(initScale.y - delta, initScale.y + delta), initScale.z);
        }
    }

    public void Glow()
    {
        if(transform.GetChild(1) != null)
        {
            transform.GetChild(1).gameObject.SetActive(true);
            Invoke("StopGlow", 0.5f);
        }
    }

    void StopGlow()
    {
        transform.GetChild(1).gameObject.SetActive(false);
    }

    public void Repair()
    {
        Durability = MaxDurability;
    }

    public void GetDamaged(int amt = 1)
    {
        Durability -= amt;
        if(Durability <= 0)
        {
            // Durability is held at 1 while the object waits its 1.5 seconds before destruction.
            Durability = 1;
            Destroy(gameObject, 1.5f);
        }
    }

    public void Invalidate(float t)
    {
        // canTurn blocks right-click turning for t seconds. Validate, run by Invoke, turns it back
        // on.
        canTurn = false;
        Invoke("Validate", t);
    }

    public void Validate()
    {
        canTurn = true;
    }

    public bool IsClearN()
    {
        return (BitMask & 0x0001) > 0;
    }
    public bool IsClearE()
    {
        return (BitMask & 0x0002) > 0;
    }
    public bool IsClearS()
    {
        return (BitMask & 0x0004) > 0;
    }
    public bool IsClearW()
    {
        return (BitMask & 0x0008) > 0;
    }

    public void Rotate(int count)
    {
        // Offset mask
        int mask = BitMask;
        // Shifting left moves each open side a quarter turn clockwise. The W bit goes past 15, so
        // it is cut off and put back as N. For example, N+W (9) becomes 18, which becomes 2, and
        // then 3 (N+E).
        mask <<= 1;
        if (mask > 0x000F)
        {
            mask &= 0x000F;
            mask |= 0x0001;
        }
        BitMask = mask;

        Vector3 newRot = transform.rotation.eulerAngles;
        // The mask moves one quarter on each call, whatever count is; count only sets how far the
        // sprite's tween turns.
        newRot += new Vector3(0, 0, -90 * count);
        transform.DORotate(newRot, 1);
    }

    void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(1) && canClick && canTurn)
        {
            Rotate(1);
            canClick = false;
            Invoke("ClearClick", 1.0f);
        }
    }

    void ClearClick()
    {
        canClick = true;
    }

    void ShopSpawn(Vector3 mp)
    {
        IsShopPipe = true;
    }

    void OnMouseDown()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            lastPos = mousePos;
            // A shop pipe is never dragged itself. After payment a copy is put in its place
            // through RandomPick.ReplacePipe, and this object becomes the dragged, bought pipe.
            if (IsShopPipe)
            {
                if (ResourceManager.GetInstance().MoneySystem.TryPay(Price))
                {
                    GameObject newPipe = Instantiate(gameObject, transform.position, Quaternion.Euler(Vector3.zero));
                    Pipe tpipe = newPipe.GetComponent<Pipe>();
                    tpipe.ShopSpawn(mousePos);
                    ResourceManager.GetInstance().RandomPick.ReplacePipe(this, tpipe);
                    IsShopPipe = false;
                    isDragging = true;
                    // (-1, -1) marks a pipe that has no grid cell yet, so OnMouseUp knows to give
                    // the money back instead of returning the pipe to a cell.
                    startDrag = new Vector2Int(-1, -1);
                }else
                {
                    ResourceManager.GetInstance().RandomPick.NoMoneyForPipe(this);
                }
            }else
            {
                isDragging = true;
                startDrag = PipeManager.GetInstance().FindClosestPointTo(mousePos.x, mousePos.y);
                // Takes the pipe off the grid without destroying it, so its cell is empty while it
                // is being dragged.
                PipeManager.GetInstance().removePipe(this, false);
            }
        }
    }

    void OnMouseDrag()
    {
        if (isDragging)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Moves the pipe by the mouse's movement rather than to the mouse position, so the
            // point that was grabbed stays under the cursor.
            transform.position += mousePos - lastPos;
            lastPos = mousePos;
        }
    }

    void OnMouseUp()
    {
        if (isDragging)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2Int pos = PipeManager.GetInstance().FindClosestPointTo(mousePos.x, mousePos.y);
            Debug.Log(pos);
            // PlacePipe fails outside the board or on a full cell. A bought pipe is then refunded
            // and destroyed, and a lifted pipe goes back to the cell it came from.
            if (!PipeManager.GetInstance().PlacePipe(pos.x, pos.y, this))
            {
                if(startDrag.x < 0 && startDrag.y < 0)
                {
                    ResourceManager.GetInstance().MoneySystem.GetPaid(Price);
                    Destroy(gameObject);
                }
                else
                {
                    PipeManager.GetInstance().PlacePipe(startDrag.x, startDrag.y, this);
                }
            }
            isDragging = false;
        }
    }
}
