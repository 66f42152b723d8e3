/*
 * Aligns a star marker with another star by copying that star's world Y position, while keeping
 * the marker's own X and Z.
 */
using UnityEngine;

namespace Astrea
{
    public class PatchNoteTitle : MonoBehaviour
    {
        [SerializeField, Header("Components")] private Transform starIgnoreLayout;
        [SerializeField] private Transform starToFollow;

        public void Initialize()
        {
            Vector3 newPosition = starIgnoreLayout.position;
            newPosition.y = starToFollow.position.y;
            starIgnoreLayout.position = newPosition;
        }
    }
}
