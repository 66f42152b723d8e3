/*
 * Holds a prefab reference and a canvas transform; Start and ShowDLC have empty bodies.
 */
using UnityEngine;

public class StoreSampleLogic : MonoBehaviour
{
    public GameObject inGamePurchasableItemPrefab;
    public Transform canvasTransform;

    void Start()
    {
    }

    public void ShowDLC()
    {
    }
   
}
