/*
 * Holds three UI Text references for a store item's title, price and owned state; Purchase has an
 * empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class SampleInGamePurchasableItem : MonoBehaviour
{
    public Text titleUIElement;
    public Text priceUIElement;
    public Text ownedUIElement;

    public void Purchase()
    {
    }
}
