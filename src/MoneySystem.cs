/*
 * Holds the player's money and draws it as "$" plus the amount every frame. Other scripts add
 * money with GetPaid and spend it with TryPay. Update also adds 10 of passive income each time
 * timetogetmoney seconds pass, the first time at five seconds.
 */
using UnityEngine;

public class MoneySystem : MonoBehaviour
{
    private float nextmoney = 5f;
    public float timetogetmoney;

    public TextMesh moneytext;

    public int money = 100;
    // Start is called before the first frame update
    void Start()
    {
        moneytext.text = "$" + money;
    }

    public void GetPaid(int amt = 50)
    {
        money += amt;
    }

    /// <summary>
    /// Takes the money only when there is enough. For example, with money 70 and price 80 it
    /// returns false and money stays 70.
    /// </summary>
    public bool TryPay(int price)
    {
        if (money >= price)
        {
            money -= price;
            return true;
        }
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        moneytext.text = "$" + money;
        if (nextmoney < Time.time)
        {
            // Schedules the next payout from now, so a frame that falls late pushes the payout
            // back but never pays twice.
            nextmoney = Time.time + timetogetmoney;
            money += 10;
        }
    }
}
