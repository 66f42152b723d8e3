/*
 * Spawns falling debris effects in two independent loops, front and back, each using its own
 * pooled prefab. OnEnable registers both pools and then waits a random delay for each loop before
 * starting it. Each pass takes an object from the pool, schedules its return six seconds later,
 * waits a random interval and then starts the next pass.
 */
using UnityEngine;

namespace Astrea
{
    public class AstropolisRuinsEnvironmentVFX : MonoBehaviour
    {
        [SerializeField] private RangedInt delayRangeToFirstSpawnVFXFront;
        [SerializeField] private RangedInt delayRangeToFirstSpawnVFXBack;
        [SerializeField] private RangedInt timeRangeToSpawnVFXFront; 
        [SerializeField] private RangedInt timeRangeToSpawnVFXBack; 
        
        [SerializeField] private GameObject debrisVfxFrontPrefab;
        [SerializeField] private GameObject debrisVfxBackPrefab;

        private void OnEnable()
        {
            PoolHandler.Instance.AddPool(debrisVfxFrontPrefab);
            PoolHandler.Instance.AddPool(debrisVfxBackPrefab);

            InvokeAlternatives.Invoke(this, Random.Range(delayRangeToFirstSpawnVFXFront.minValue, delayRangeToFirstSpawnVFXFront.maxValue), () => StartCoroutine(SpawnVFXLoopFront()));
            InvokeAlternatives.Invoke(this, Random.Range(delayRangeToFirstSpawnVFXBack.minValue, delayRangeToFirstSpawnVFXBack.maxValue), () => StartCoroutine(SpawnVFXLoopBack()));
        }

        private System.Collections.IEnumerator SpawnVFXLoopFront()
        {
            GameObject debrisGameObject = PoolHandler.Instance.GetObject(debrisVfxFrontPrefab.name, transform);
            // The return time is fixed at six seconds and is not tied to the spawn interval, so
            // with a 2-second interval about three debris objects are out at once.
            InvokeAlternatives.Invoke(this, 6, () => PoolHandler.Instance.StoreObject(debrisGameObject));

            yield return new WaitForSeconds(Random.Range(timeRangeToSpawnVFXFront.minValue, timeRangeToSpawnVFXFront.maxValue));
            // Each pass starts a fresh coroutine instead of looping, so the chain keeps going
            // until the coroutines on this object are stopped.
            StartCoroutine(SpawnVFXLoopFront());
        }

        private System.Collections.IEnumerator SpawnVFXLoopBack()
        {
            GameObject debrisGameObject = PoolHandler.Instance.GetObject(debrisVfxBackPrefab.name, transform);
            InvokeAlternatives.Invoke(this, 6, () => PoolHandler.Instance.StoreObject(debrisGameObject));

            yield return new WaitForSeconds(Random.Range(timeRangeToSpawnVFXBack.minValue, timeRangeToSpawnVFXBack.maxValue));
            StartCoroutine(SpawnVFXLoopBack());
        }
    }
}
