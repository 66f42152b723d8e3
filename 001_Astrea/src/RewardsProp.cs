/*
 * Reward prop base that returns its object to the pool 0.25 seconds after going to the map.
 */
using UnityEngine;

public class RewardsProp : MonoBehaviour
{
    private const float delayToStoreObject = 0.25f;
    
    public float DelayToStoreObject => delayToStoreObject;
    
    public virtual void OnGoToMap()
    {
        ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject, delayToStoreObject);
    }
}
