/*
 * Drives the feedback for one action instance. It records whether the face's battle action must be
 * used, shakes a chosen transform through a coroutine, and decides on end-turn hover whether to
 * play a brightness animation. All die state is read through the linked ActionInstance, so that
 * reference has to be assigned before any property is read. mustUse stays false until
 * UpdateOutlineAndMustUse runs. The hover handlers read it, and outline toggling and the animation
 * are empty virtual hooks that derived types override.
 */
using UnityEngine;
using DG.Tweening;
using GalreNia.Variables;

namespace Astrea
{
	public class ActionInstanceOutlineHandler : MonoBehaviour 
	{
		#region Fields

		/// <summary>
		/// Both values are passed straight to CoroutineUtility.ShakeRoutineEnumerator as its
		/// duration and amount.
		/// </summary>
		[Header("Shake")]
		[SerializeField] float shakeAmount = default( float );
		[SerializeField] float shakeDuration = default( float );
		[SerializeField] Transform transformToShake = null;

		#region Components
        [Header( "Components" )]
        [SerializeField] protected ActionInstance actionInstance = null;
        [SerializeField] protected Material playerDiceOutline = null;
        [SerializeField] protected Material mustUseOutline = null;
        [SerializeField] protected Material highlightOutline = null;
        #endregion

        #region Brightness Animation
        [Header( "Brightness Animation" )]
        [SerializeField] protected FloatReference brightnessOnDurationReference = null;
        [SerializeField] protected AnimationCurveReference brightnessOnCurveReference = null;
        [SerializeField] protected FloatReference brightnessStayBrightDurationReference = null;
        [SerializeField] protected FloatReference brightnessOffDurationReference = null;
        [SerializeField] protected AnimationCurveReference brightnessOffCurveReference = null;
        /// <summary>
        /// Written only by UpdateOutlineAndMustUse. It is read by MustUse and by the must-use hover
        /// handler.
        /// </summary>
        protected bool mustUse = false;
        #endregion

        #region Shake Variables
        /// <summary>
        /// Non-null while a shake runs. The completion callback clears it, and so does
        /// StopShakeCoroutine; Shake reads it to decide whether to save or restore the resting
        /// position.
        /// </summary>
        protected Coroutine shakeCoroutine = null;
        /// <summary>
        /// Captured only when no shake is running, so restarting mid-shake returns to the true rest
        /// point and not to a shaken offset.
        /// </summary>
        private Vector3 originalLocalPosition;
        #endregion

        #region Runtime
        protected Material playerDiceOutlineRuntime = null;
        protected Material mustUseOutlineRuntime = null;
        protected Material highlightOutlineRuntime = null;
        #endregion
        #endregion

        #region Properties
        protected ActionFace actionFace
        {
            get { return this.actionInstance.ActionFace; }
        }

        public bool actionEnabled
        {
            get { return this.actionInstance.ActionEnabled; }
        }

        protected DiceOwnerEnum diceOwnerEnum
        {
            get { return this.actionInstance.DiceOwnerEnum; }
        }

        protected bool dragging
        {
            get { return this.actionInstance.Dragging; }
        }

        public bool MustUse
        {
            get{ return this.mustUse; }
        }
        #endregion

        #region Outline Methods
        public virtual void UpdateOutlineAndMustUse()
        {
            // The flag is recomputed on each call, so a face that loses its mandatory interaction
            // clears it again.
            if( this.actionFace.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum() )
            {
                this.mustUse = true;
                return;
            }

            this.mustUse = false;
        }
        #endregion

        #region Shake Methods
        public void StopShakeCoroutine()
        {
            if( this.shakeCoroutine != null )
            {
                // StopAllCoroutines halts every coroutine this component started, not only the
                // shake.
                this.StopAllCoroutines();
                this.shakeCoroutine = null;
                this.transformToShake.localPosition = Vector3.zero;
            }
        }

        public void Shake()
        {
            // A die that is being discarded never shakes.
            if( this.actionInstance.Discarding )
                return;

            // When a shake is restarted, the old coroutine is stopped and the transform is put
            // back at the saved rest position before the new shake begins. When no shake is
            // running, the current position becomes the rest position.
            if( this.shakeCoroutine != null )
            {
                StopCoroutine( this.shakeCoroutine );
                this.transformToShake.localPosition = this.originalLocalPosition;
            }
            else
            {
                this.originalLocalPosition = this.transformToShake.localPosition;
            }

            // The callback nulls the handle when the shake ends on its own, so the next call saves
            // a fresh rest position.
            this.shakeCoroutine = StartCoroutine( CoroutineUtility.ShakeRoutineEnumerator( this.transformToShake, this.shakeDuration, this.shakeAmount, delegate {
                this.shakeCoroutine = null;
            }));
        }
        #endregion

        #region Brightness Animation
        public void OnMouseOverEndTurnMustUse()
        {
            // Enemy dice never brighten on hover.
            if( this.diceOwnerEnum == DiceOwnerEnum.ENEMY )
                return;

            if( this.mustUse && !this.dragging && this.actionEnabled )
            {
                this.PlayActionBrightnessAnimation();
            }
        }

        public void OnMouseOverEndTurn()
        {
            if( this.diceOwnerEnum == DiceOwnerEnum.ENEMY )
                return;

            // The face has to be enabled and not being dragged, and its battle action has to
            // return dice action logic for the face's modified value.
            if( this.actionEnabled && this.actionFace.BattleAction.GetDiceActionLogic( this.actionFace.ModifiedActionValue ) != null && !this.dragging )
            {
                this.PlayActionBrightnessAnimation();
            }
        }

        /// <summary>
        /// The base version does nothing, and the animation flag is unused here.
        /// </summary>
        public virtual void ToggleOutline( bool toggle, bool animation = true )
        {

        }

        protected virtual void PlayActionBrightnessAnimation()
        {
        }
        #endregion
    }
}
