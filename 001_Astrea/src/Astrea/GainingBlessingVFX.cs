/*
 * Plays the effect for gaining a blessing: it shows the omen's sprite, activates one of three
 * particle groups chosen by the omen's tier and plays a matching sound. The black-hole tier is
 * tested first, then the star tier, and any other tier falls through to the event group. Each
 * branch also switches the other two groups off, so exactly one group stays lit after every call.
 */
using FMODUnity;
using UnityEngine;

namespace Astrea
{
    public class GainingBlessingVFX : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private SpriteRenderer blessingSpriteRenderer;
        [SerializeField] private GameObject[] starBlessingParticles;
        [SerializeField] private GameObject[] blackHoleBlessingParticles;
        [SerializeField] private GameObject[] eventBlessingParticles;
        
        [SerializeField] private OmenTier blackHoleTier;
        [SerializeField] private OmenTier starBlessingTier;

        [Header("SFX")]
        [SerializeField] private EventReference gainStarBlessingAndEventSFX;   
        [SerializeField] private EventReference gainBlackHoleBlessingSFX;     

        public void Initialize(OmenData omenData)
        {
            blessingSpriteRenderer.sprite = omenData.OmenSprite;
            // Tiers are compared for equality against the two inspector-set fields; if both fields
            // held the same tier, the black-hole branch would win.
            if(omenData.OmenTier == blackHoleTier)
            {
                starBlessingParticles.InteractThroughItems(item => item.SetActive(false));
                blackHoleBlessingParticles.InteractThroughItems(item => item.SetActive(true));
                eventBlessingParticles.InteractThroughItems(item => item.SetActive(false));
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainBlackHoleBlessingSFX);
            } 
            else if(omenData.OmenTier == starBlessingTier)
            {
                starBlessingParticles.InteractThroughItems(item => item.SetActive(true));
                blackHoleBlessingParticles.InteractThroughItems(item => item.SetActive(false));
                eventBlessingParticles.InteractThroughItems(item => item.SetActive(false));
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainStarBlessingAndEventSFX);
            }
            else
            {
                starBlessingParticles.InteractThroughItems(item => item.SetActive(false));
                blackHoleBlessingParticles.InteractThroughItems(item => item.SetActive(false)); 
                eventBlessingParticles.InteractThroughItems(item => item.SetActive(true));
                // Event blessings share the star blessing sound; only the black-hole tier has a
                // sound of its own.
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainStarBlessingAndEventSFX);
            }
        }
    }
}
