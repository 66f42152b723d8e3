/*
 * Stores a playable character's FMOD sound events as an asset. Dice use and talking are exposed as
 * read-only properties for callers to play. Losing a heart, losing the game and talking can be
 * played straight through the shared SFX handler, including from inspector buttons.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea {

    [CreateAssetMenu(fileName = "CharacterSFXData", menuName = "Data/SFX/CharacterSFXData")]
    public class CharacterSFXData : SFXData {

        [SerializeField] private EventReference usingDice;
        [SerializeField] private EventReference losingHeart;
        [SerializeField] private EventReference losingGame;
        [SerializeField] private EventReference talking;

        public EventReference UsingDice => usingDice;

        public EventReference Talking => talking;

        [Button]
        public void PlayerLosingHeartSFX() {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(losingHeart);
        }

        [Button]
        public void PlayerLosingGameSFX() {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(losingGame);
        }

        [Button]
        public void PlayerTalkingSFX() {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(talking);
        }
    }
}
