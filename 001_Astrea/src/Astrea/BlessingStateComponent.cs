/*
 * Shows one blessing's compendium slot according to its discovery state. A discovered slot shows
 * the blessing sprite and passes the full data to the omen instance. Undiscovered and locked slots
 * put the sprite in the undiscovered image and give the omen instance only a fixed description
 * asset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class BlessingStateComponent : ZoomableInstance
    {
        [SerializeField] private OmenInstanceCompendium omenInstanceCompendium;
        [SerializeField] private Image discoveredBlessing;
        [SerializeField] private Image undiscoveredBlessing;
        [SerializeField] private Image lockedImage;
        [SerializeField] private ButtonDescriptionData lockedButtonDescriptionData;
        [SerializeField] private ButtonDescriptionData undiscoveredButtonDescriptionData;

        public void Initialize(OmenData data)
        {
            // All three images are hidden first, so each state turns on only its own images; a
            // state outside the three cases leaves the slot blank.
            discoveredBlessing.gameObject.SetActive(false);
            undiscoveredBlessing.gameObject.SetActive(false);
            lockedImage.gameObject.SetActive(false);

            switch (data.CompendiumItemState)
            {
                case CompendiumItemState.Discovered:
                    // The inherited action description panel is turned off only for discovered
                    // slots; the other cases leave that field as it was.
                    enableActionDescriptionPanel = false;
                    omenInstanceCompendium.Initialize(data);
                    discoveredBlessing.sprite = data.OmenSprite;
                    discoveredBlessing.gameObject.SetActive(true);
                    break;
                case CompendiumItemState.Undiscovered:
                    omenInstanceCompendium.SetButtonDescriptionData(undiscoveredButtonDescriptionData);
                    undiscoveredBlessing.sprite = data.OmenSprite;
                    undiscoveredBlessing.gameObject.SetActive(true);
                    break;
                case CompendiumItemState.Locked:
                    omenInstanceCompendium.SetButtonDescriptionData(lockedButtonDescriptionData);
                    undiscoveredBlessing.sprite = data.OmenSprite;
                    undiscoveredBlessing.gameObject.SetActive(true);
                    // Locked differs from undiscovered only by the lock overlay and its
                    // description asset.
                    lockedImage.gameObject.SetActive(true);
                    break;
            }
        }
    }
}
