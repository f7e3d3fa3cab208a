/*
 * A left-click charges 80 and refills the shop through RandomPick. If TryPay fails, money stays as
 * it was and nothing else happens.
 */
using UnityEngine;

public class RandomizerButton : MonoBehaviour
{
    public RandomPick RandomPicker;

    void OnMouseDown()
    {
        if (Input.GetMouseButtonDown(0) && ResourceManager.GetInstance().MoneySystem.TryPay(80))
        {
            RandomPicker.ReplenishShop();
        }
    }
}
