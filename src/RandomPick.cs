/*
 * Runs a three-slot pipe shop. On Start, and again each time a 15-second countdown runs out, it
 * destroys the pipes on show and spawns three random pipe prefabs from ResourceManager at the slot
 * transforms. Each new pipe is priced from the Prices list by its type, and the price is written
 * to its label. Other code can swap a slot's pipe through ReplacePipe, and can flash a slot red
 * for half a second through NoMoneyForPipe. Start relies on ResourceManager's Awake having already
 * set its instance.
 */
using UnityEngine;
using DG.Tweening;

public class RandomPick : MonoBehaviour {
	public Transform spawnp1;
	public Transform spawnp2;
	public Transform spawnp3;
	public float timespawn;
	public TextMesh price1;
	public TextMesh price2;
	public TextMesh price3;
	
	private Pipe pipe1;
	private Pipe pipe2;
	private Pipe pipe3;
	
	private int k;
	private int p;
	private int i;

    private ResourceManager m_resourceManager;
    private float replenishCD;
    private float replenishCDMAX = 15f;
	
	// Use this for initialization
	void Start () {
	    m_resourceManager = ResourceManager.GetInstance();
		ReplenishShop();
	}
	
	// Update is called once per frame
	void Update () {
        // The countdown is refilled at the end of ReplenishShop, so the shop refreshes about every
        // replenishCDMAX seconds.
        replenishCD -= Time.deltaTime;
        if (replenishCD < 0f)
	    {
	        ReplenishShop();
        }
	}

    /// <summary>
    /// The match is by reference, so the next ReplenishShop destroys r instead of the pipe p that
    /// was taken out.
    /// </summary>
    public void ReplacePipe(Pipe p, Pipe r)
    {
        if (pipe1 == p) pipe1 = r;
        if (pipe2 == p) pipe2 = r;
        if (pipe3 == p) pipe3 = r;
    }

    /// <summary>
    /// The tint is undone by Invoke, which finds the method by name, so these strings must match
    /// the NormalizeColor methods.
    /// </summary>
    public void NoMoneyForPipe(Pipe p)
    { 
        if (pipe1 == p)
        {
            spawnp1.GetComponent<SpriteRenderer>().color = Color.red;
            Invoke("NormalizeColor1", 0.5f);
        }

        if (pipe2 == p)
        {
            spawnp2.GetComponent<SpriteRenderer>().color = Color.red;
            Invoke("NormalizeColor2", 0.5f);
        }

        if (pipe3 == p)
        {
            spawnp3.GetComponent<SpriteRenderer>().color = Color.red;
            Invoke("NormalizeColor3", 0.5f);
        }
    }

    private void NormalizeColor1()
    {
        spawnp1.GetComponent<SpriteRenderer>().color = Color.white;
    }

    private void NormalizeColor2()
    {
        spawnp2.GetComponent<SpriteRenderer>().color = Color.white;
    }

    private void NormalizeColor3()
    {
        spawnp3.GetComponent<SpriteRenderer>().color = Color.white;
    }

    public void ReplenishShop() {
	    
	    if(pipe1!=null)Destroy(pipe1.gameObject);
	    
	    if(pipe2!=null)Destroy(pipe2.gameObject);
	    
	    if(pipe3!=null)Destroy(pipe3.gameObject);
        
		// The int overload of Random.Range excludes its upper bound, giving indices 0 to Count-1.
		// The three draws are independent, so the same prefab can fill several slots.
		k=Random.Range(0,m_resourceManager.Pipes.Count);
		p=Random.Range(0,m_resourceManager.Pipes.Count);
		i=Random.Range(0,m_resourceManager.Pipes.Count);
		
		// Each pipe is placed 0.1 units along negative z from its slot, so it sits at a different
		// depth than the slot sprite.
		pipe1 = Instantiate(m_resourceManager.Pipes[k],spawnp1.position -((Vector3.forward)*0.1f),  Quaternion.Euler(Vector3.zero)).GetComponent<Pipe>();
		pipe2 = Instantiate(m_resourceManager.Pipes[p],spawnp2.position -((Vector3.forward)*0.1f), Quaternion.Euler(Vector3.zero)).GetComponent<Pipe>();
		pipe3 = Instantiate(m_resourceManager.Pipes[i],spawnp3.position -((Vector3.forward)*0.1f), Quaternion.Euler(Vector3.zero)).GetComponent<Pipe>();
		
		// Prices is indexed by the pipe's Type, so it needs an entry for every type the Pipes
		// prefabs use.
		pipe1.Price = m_resourceManager.Prices[pipe1.Type];
		pipe2.Price = m_resourceManager.Prices[pipe2.Type];
		pipe3.Price = m_resourceManager.Prices[pipe3.Type];
		
		price1.text = "$" + pipe1.Price;
		price2.text = "$" + pipe2.Price;
		price3.text = "$" + pipe3.Price;

        pipe1.IsShopPipe = true;
        pipe2.IsShopPipe = true;
        pipe3.IsShopPipe = true;

	    replenishCD = replenishCDMAX;
    }
}
