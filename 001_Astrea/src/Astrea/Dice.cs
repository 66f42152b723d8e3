/*
 * Defines a die asset as an array of faces, where each face holds one or two battle actions with
 * values, and keeps a second face array for modded dice. IsModdedDie decides which array is
 * active: the modded faces are used only outside daily runs and only when that array is non-empty,
 * and nearly every other method reads or writes through that choice via GetDiceFaces. Helpers
 * check faces for missing actions, toggle value modifiers, and list the faces flagged KeepChanges
 * as save records. Other helpers copy faces or clone the whole asset, and build a name ID from the
 * die's name.
 */
using Astrea.BattleActions;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class Dice : ScriptableObject
    {
        [Header("Dice Data")]
        public string DiceName;
        public DiceFace[] DiceFaces = new DiceFace[0];   //ignore mods
        /// <summary>
        /// Marked NonSerialized, so Unity neither saves nor clones it; a fresh instance starts with
        /// the empty array, which makes IsModdedDie false until something fills it.
        /// </summary>
        [NonSerialized] public DiceFace[] DiceFacesModded = new DiceFace[0];
        public DiceFace[] DiceFacesModdedMirror = new DiceFace[0];
        public bool enableCustomDiceNameID;
        [ShowIf(nameof(enableCustomDiceNameID))] public string customDiceNameID;
        public bool RemoveAfterBattle;
        public DiceTier DiceTier;
        public bool MuteDiceForDemo = true;
        
        [HideInInspector]
        [ShowNonSerializedField] public bool MissingSomething = false;

        public bool Mod = false;

        /// <summary>
        /// Reads GameController.IsDailyRun on every call, so the active face set can change mid-run
        /// if that flag changes. During a daily run this is always false, even when modded faces
        /// exist.
        /// </summary>
        public bool IsModdedDie()
        {
            if (!ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun && DiceFacesModded.Length > 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pass ignoreMod = true to get the base DiceFaces regardless of run mode or mod state.
        /// </summary>
        public DiceFace[] GetDiceFaces(bool ignoreMod = false)
        {
            if (!ignoreMod && IsModdedDie()) {
                return DiceFacesModded;
            }
            return DiceFaces;
        }

        /// <summary>
        /// Picks its target with the same IsModdedDie test, so during a daily run it overwrites the
        /// base faces even if a modded array is loaded.
        /// </summary>
        public void SetDiceFaces(DiceFace[] diceFaces)
        {
            if (IsModdedDie()) {
                this.DiceFacesModded = diceFaces;
            } else {
                this.DiceFaces = diceFaces;
            }
        }

        /// <summary>
        /// Only the active face set is checked; the second action is tested only on faces that
        /// enable it.
        /// </summary>
        public bool IsAnyDiceFaceNull()
        {
            for (int i = 0; i < GetDiceFaces().Length; i++) {
                if (GetDiceFaces()[i].BattleAction == null) {
                    return true;
                }
                if (GetDiceFaces()[i].EnableSecondAction && GetDiceFaces()[i].SecondBattleAction == null) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Forwards the same modifier list to every face of the active set; each face decides how
        /// to toggle.
        /// </summary>
        public void ToggleActionValueModifier(List<ActionValueModifier> actionValueModifiers)
        {
            for (int i = 0; i < GetDiceFaces().Length; i++) {
                GetDiceFaces()[i].ToggleActionValueModifier(actionValueModifiers);
            }
        }

        public void ResetActionValueModifiers()
        {
            for (int i = 0; i < GetDiceFaces().Length; i++) {
                GetDiceFaces()[i].ResetActionValueModifiers();
            }
        }

        /// <summary>
        /// Produces save records only for faces flagged KeepChanges, and FaceIndex is the position
        /// in the active array. Example: six faces with faces 1 and 4 flagged give two records,
        /// with FaceIndex 1 and 4.
        /// </summary>
        public List<DiceFaceSave> GetForgedFaces()
        {
            List<DiceFaceSave> savedDiceFaces = new List<DiceFaceSave>();
            for (int i = 0; i < GetDiceFaces().Length; i++) {
                DiceFace diceFace = GetDiceFaces()[i];
                if (diceFace.KeepChanges) {
                    DiceFaceSave diceFaceSave = new DiceFaceSave
                    {
                        FaceIndex = i,
                        FaceName = diceFace.FaceName,
                        ActionValue = diceFace.ActionValue
                    };
                    if (diceFace.BattleAction != null) {
                        diceFaceSave.BattleActionName = diceFace.BattleAction.name;
                    } else {
                        // With no first action the record is still added, but BattleActionName
                        // stays at its default.
                        Debug.Log("---- diceFace.BattleAction is NULL ----");
                    }
                    if (diceFace.EnableSecondAction) {
                        diceFaceSave.EnableSecondAction = diceFace.EnableSecondAction;
                        diceFaceSave.SecondActionValue = diceFace.SecondActionValue;
                        diceFaceSave.SecondBattleActionName = diceFace.SecondBattleAction.name;
                    } savedDiceFaces.Add(diceFaceSave);
                }
            } return savedDiceFaces;
        }

        /// <summary>
        /// Returns -1 when no face in the active set compares equal to the argument.
        /// </summary>
        public int GetDiceFaceIndex(DiceFace diceFace)
        {
            for (int i = 0; i < GetDiceFaces().Length; i++) {
                if (diceFace == GetDiceFaces()[i]) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// These copies carry only the name, values, actions and the KeepChanges flag. Value
        /// modifiers, the New* fields and Timeless are not copied, unlike the DiceFace copy
        /// constructor.
        /// </summary>
        public DiceFace[] CopyDiceFacesAsNewInstances()
        {
            DiceFace[] result = new DiceFace[GetDiceFaces().Length];
            for (int i = 0; i < result.Length; i++) {
                DiceFace diceFace = GetDiceFaces()[i];
                if (diceFace.EnableSecondAction) {
                    result[i] = new DiceFace(diceFace.FaceName, diceFace.ActionValue, diceFace.BattleAction, diceFace.SecondActionValue, diceFace.SecondBattleAction);
                } else {
                    result[i] = new DiceFace(diceFace.FaceName, diceFace.ActionValue, diceFace.BattleAction);
                }
                result[i].KeepChanges = diceFace.KeepChanges;
            } return result;
        }

        /// <summary>
        /// Same copy for a single face, but KeepChanges is not carried over; an index outside the
        /// active array throws.
        /// </summary>
        public DiceFace CopyDiceFaceAsNewInstances(int index)
        {
            DiceFace diceFace = GetDiceFaces()[index];
            if (diceFace.EnableSecondAction)
                return new DiceFace(diceFace.FaceName, diceFace.ActionValue, diceFace.BattleAction, diceFace.SecondActionValue, diceFace.SecondBattleAction);
            else
                return new DiceFace(diceFace.FaceName, diceFace.ActionValue, diceFace.BattleAction);
        }

        /// <summary>
        /// Without a custom ID the name drops every "+", space and "Die". For example, "Fire Die+"
        /// becomes "FireDie" and then "Fire", which returns "Fire_N".
        /// </summary>
        public virtual string GetNameID()
        {
            if (enableCustomDiceNameID)
                return $"{customDiceNameID}_N";
            else
                return $"{DiceName.Replace("+", "").Replace(" ", "").Replace("Die", "")}_N";
        }

        /// <summary>
        /// Strips only "+" characters; spaces and "Die" stay, unlike GetNameID.
        /// </summary>
        public string GetModdedName()
        {
            return DiceName.Replace("+", "");
        }

        /// <summary>
        /// Compares only each face's first action; second actions are not searched.
        /// </summary>
        public bool DiceHasAction(BattleAction battleAction)
        {
            for (int i = 0; i < GetDiceFaces().Length; i++) {
                if (GetDiceFaces()[i].BattleAction == battleAction)
                    return true;
            }
            return false;
        }

        public bool DiceHasKeepChangesFlag()
        {
            for (int i = 0; i < GetDiceFaces().Length; i++) {
                if (GetDiceFaces()[i].KeepChanges)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Instantiate copies only serialized data, so the NonSerialized DiceFacesModded would come
        /// back empty. This method copies it by hand whenever the source counts as modded.
        /// </summary>
        public Dice InstantiateScriptableObjectTryingToCopyDiceFacesModded()
        {
            Dice instance;
            if (this is PlayerDice)
            {
                // Magnetized is set from the source after cloning, so the clone keeps the source's
                // value.
                instance = Instantiate(this) as PlayerDice;
                (instance as PlayerDice).Magnetized = (this as PlayerDice).Magnetized;
            }
            else
            {
                instance = Instantiate(this);
            }
            if (this.IsModdedDie())
            {
                instance.DiceFacesModded = new DiceFace[this.DiceFacesModded.Length];
                for (int i = 0; i < instance.DiceFacesModded.Length; i++)
                {
                    // Each face goes through the copy constructor, so later edits to the clone's
                    // faces leave the source's faces untouched.
                    instance.DiceFacesModded[i] = new DiceFace(this.DiceFacesModded[i]);
                }
            }
            return instance;
        }

    }

    /// <summary>
    /// A serializable face that adds a non-serialized Timeless flag to ActionFace.
    /// </summary>
    [Serializable]
    public class DiceFace : ActionFace
    {
        [NonSerialized] public bool Timeless;

        /// <summary>
        /// New* actions are copied only when the source's matching action is non-null. All
        /// second-action fields are copied only when the source enables a second action; otherwise
        /// the new face keeps its defaults.
        /// </summary>
        public DiceFace(DiceFace diceFace)
        {
            FaceName = diceFace.FaceName;
            ActionValue = diceFace.ActionValue;
            ActionValueModifier = diceFace.ActionValueModifier;
            NewActionValue = diceFace.NewActionValue;
            if (diceFace.BattleAction != null)
            {
                BattleAction = diceFace.BattleAction;
                NewBattleAction = diceFace.NewBattleAction;
            }
            if(diceFace.EnableSecondAction)
            {
                EnableSecondAction = true;
                SecondActionValue = diceFace.SecondActionValue;
                SecondActionValueModifier = diceFace.SecondActionValueModifier;
                NewSecondActionValue = diceFace.NewSecondActionValue;
                if (diceFace.SecondBattleAction != null)
                {
                    SecondBattleAction = diceFace.SecondBattleAction;
                    NewSecondBattleAction = diceFace.NewSecondBattleAction;
                }
            }
            KeepChanges = diceFace.KeepChanges;
            KeepChangesForBattle = diceFace.KeepChangesForBattle;
            Timeless = diceFace.Timeless;
        }

        /// <summary>
        /// A null action is skipped, so the field keeps its default value.
        /// </summary>
        public DiceFace(string FaceName, int ActionValue, BattleAction BattleAction)
        {
            this.FaceName = FaceName;
            this.ActionValue = ActionValue;
            if (BattleAction != null)
            {
                this.BattleAction = BattleAction;
            }
        }

        /// <summary>
        /// Always enables the second action, even when SecondBattleAction is null.
        /// </summary>
        public DiceFace(string FaceName, int ActionValue, BattleAction BattleAction, int SecondActionValue, BattleAction SecondBattleAction)
        {
            this.FaceName = FaceName;
            this.ActionValue = ActionValue;
            if (BattleAction != null)
            {
                this.BattleAction = BattleAction;
            }
            EnableSecondAction = true;
            this.SecondActionValue = SecondActionValue;
            if (SecondBattleAction != null)
            {
                this.SecondBattleAction = SecondBattleAction;
            }
        }
    }
}
