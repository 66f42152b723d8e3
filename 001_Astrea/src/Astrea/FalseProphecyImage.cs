/*
 * Turns its own GameObject off when OnDisableFalseProphecyImage is called.
 */
namespace Astrea
{
	using UnityEngine;

	public class FalseProphecyImage : MonoBehaviour
    {
        public void OnDisableFalseProphecyImage()
        {
            gameObject.SetActive(false);
        }
    }
}
