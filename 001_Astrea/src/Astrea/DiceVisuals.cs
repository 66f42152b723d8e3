/*
 * Runs a 3D die's look: it takes a model for the die's tier from the pool under the holder, sets
 * render layers, fills the face instances and keeps the die turning about Y. Initialize prepares a
 * die for tossing at scale 0.45 without a trail. InitializeAsDicePreview builds a spinning preview
 * at 0.5 and takes a trail from the pool. Models and trails go back to the pool through the Store
 * methods.
 */
using DG.Tweening;
using FMODUnity;
using GalreNia.Variables;
using NaughtyAttributes;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

namespace Astrea
{
    public class DiceVisuals : MonoBehaviour
    {
        [Header("Spinning Dice")]
        [SerializeField] private float spinDuration;
        [SerializeField] private Vector3 diceStartSpinRotation;
        [SerializeField] private bool rightDirection;

        [Header("Components")]
        [SerializeField] private DiceFaceInstance3D[] diceFaceInstances;
        [SerializeField] private Transform diceModelHolder;

        private Dice dice;
        private Coroutine spinCoroutine;
        private DiceTrail diceTrail;
        private GameObject diceTrailObj;
        [SerializeField] private GameObject diceModel;

        public void Initialize(Dice dice, bool hideDiceFace)
        {
            this.dice = dice;
            diceModel = ReferenceSingleton<PoolHandler>.Instance.GetObject(dice.DiceTier.Dice3DPrefab.name, diceModelHolder);
            diceModel.transform.localRotation = Quaternion.identity;
            SetDiceTossingLayer();
            transform.localScale = Vector3.one * 0.45f;
            UpdateDiceFaces(hideDiceFace);
        }

        public void SetupDiceToRoll()
        {
            SetDiceTossingLayer();
            // StartSpinning resets to the start rotation before the loop begins, and
            // SetDiceVisuals then spawns the trail at the resulting position.
            StartSpinning();
            SetDiceVisuals(true);
        }

        public void InitializeAsDicePreview(Dice dice, bool mainCamera, CompendiumItemState compendiumItemState= CompendiumItemState.Discovered)
        {
            diceModel = ReferenceSingleton<PoolHandler>.Instance.GetObject(dice.DiceTier.Dice3DPrefab.name, diceModelHolder);
            diceModel.transform.localRotation = Quaternion.identity;
            if (mainCamera)
            {
                SetDefaultLayer();
            }
            else
            {
                SetDicePreviewLayer();
            }
            transform.localScale = Vector3.one * 0.5f;
            // The dice is stored before SetDiceVisuals, which reads its tier for the trail prefab.
            this.dice = dice;
            SetDiceVisuals();
            StartSpinning();
            UpdateDiceFaces(false, compendiumItemState);
        }

        public void StartSpinning()
        {
            transform.eulerAngles = diceStartSpinRotation;
            Spin();
        }

        private void Spin()
        {
            // Stopping the running loop first keeps only one spin coroutine alive.
            if (spinCoroutine != null)
            {
                StopCoroutine(spinCoroutine);
            }

            Vector3 startRotation = transform.rotation.eulerAngles;

            int direction = rightDirection ? 1: -1;

            // One full turn per cycle: a start of (0, 30, 0) turning left ends at (0, -330, 0).
            Vector3 endRotation = startRotation + new Vector3(0, 360, 0) * direction;

            spinCoroutine = StartCoroutine(CoroutineUtility.CurveRoutine(spinDuration, (t, v) =>
            {
                transform.eulerAngles = Vector3.Lerp(startRotation, endRotation, v);
            }, () =>
            {
                // Each finished turn starts another from the current rotation. Spinning stops only
                // through StopCoroutine in OnRollDice or a new Spin call.
                Spin();
            }));
            
        }

        public void OnRollDice()
        {
            StopGlowParticle();
            if (spinCoroutine != null)
            {
                StopCoroutine(spinCoroutine);
            }
        }

        public void StoreDicePreview()
        {
            diceTrail.StoreParticlesPreviews();
            StoreDiceModel();
        }

        public void StoreDiceModel()
        {            
            Debug.Log("!!!!!!!!!!!!!!!!!!!StoreDiceModel called: " +this.dice.name);
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(diceModel);
            // Cleared so this die no longer refers to the pooled model.
            diceModel = null;
        }

        public void StoreDiceTrailParticles()
        {
            if (diceTrail != null)
            {
                diceTrail.StoreParticles();
            }
        }

        public void StopGlowParticle()
        {
            diceTrail.StopGlow();
        }
        public void StoreParticlesPreviews()
        {
            diceTrail.StoreParticlesPreviews();
        }          

        private void SetDiceVisuals(bool spawnTrailVFX = true)
        {
            if (spawnTrailVFX)
            {
                // The trail is placed at the die's current position and handed this transform.
                diceTrailObj = ReferenceSingleton<PoolHandler>.Instance.GetObject(dice.DiceTier.DiceTrailPrefab.name, transform.position);
                diceTrail = diceTrailObj.GetComponent<DiceTrail>();                
                diceTrail.Initialize(transform);
            }                
        }

        public void DestroyTrail()
        {
            if (diceTrailObj)
            {
                // The trail object is destroyed here rather than stored in the pool.
                Destroy(diceTrailObj);
                diceTrailObj = null;
            }
        }

        public void UpdateDiceFaces(bool hideDiceFace, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            // A die with no faces leaves all instances untouched. Otherwise instance i takes face
            // i, so the die needs at least as many faces as instances when faces are shown.
            if (dice.GetDiceFaces().Length > 0)
            {
                for (int i = 0; i < diceFaceInstances.Length; i++)
                {
                    diceFaceInstances[i].ToggleHideDiceFace(hideDiceFace);
                    // Hidden faces are only toggled, not refilled.
                    if (!hideDiceFace)
                    {
                        diceFaceInstances[i].SetDiceFace(dice.GetDiceFaces()[i], dice.DiceTier, hideDiceFace, false, compendiumItemState);
                    }
                }
            }            
        }

        public void SetNoOutlineLayer()
        {
            gameObject.transform.SetLayerAndChildLayers(6);
        }

        public void SetDiceTossingLayer()
        {
            // Looks up the first active outline handler below this object on each call, which
            // includes a model already placed under the holder.
            GetComponentInChildren<DiceInstanceOutlineHandler>().SetTransitionOutlineLayerNoColor();
        }

        public void SetDicePreviewLayer()
        {
            gameObject.transform.SetLayerAndChildLayers(10);
        }

        public void SetDefaultLayer()
        {
            gameObject.transform.SetLayerAndChildLayers(0);
        }

        public void ToggleCompanionDice(bool value)
        {
            for (int i = 0; i < diceFaceInstances.Length; i++)
            {                
                diceFaceInstances[i].ToggleCompanionDice(value);
            }
        }

        public void UpdateDice(Dice dice)
        {
            // Swaps the data only; faces and model stay as they are until refreshed.
            this.dice = dice;
        }
    }


}
