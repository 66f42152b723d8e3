/*
 * Keeps a local record of single-player activities, keyed by activity ID, with their availability,
 * current and previous state and end outcome, and turns changes in that record into calls on
 * PS5ActivitiesHelper. AddActivity and SetActivityState only change the record and set
 * per-activity dirty flags. UpdateActivityStatesOnline then sends the flagged changes, either at
 * once or later when callers pass allowOnlineUpdate = false. Activities must be added after
 * InitializeAfterSaveDataLoad, which clears the record, and before SetActivityState, which ignores
 * unknown IDs. Whether a running activity is started or resumed is worked out from its previous
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ralleno
{
	public class PS5ActivitiesSinglePlayerStateManager : MonoBehaviour
	{
		/// <summary>
		/// None means no state yet: AddActivity rejects it and SetActivityState never stores it.
		/// </summary>
		public enum ActivityState
		{
			None,
			NotStarted,
			Running,
			Ended,
			PastNotCompleted,
			PastCompleted
		}

		/// <summary>
		/// The two needsOnline flags mark changes not yet sent and are cleared only by
		/// UpdateActivityStatesOnline.
		/// </summary>
		private class ActivityData
		{
			public bool available;
			public ActivityState activityState;
			public ActivityState previousActivityState;
			public PS5ActivitiesHelper.PS5ActivityOutcome activityOutcome;
			public bool needsOnlineAvailabilityUpdate;
			public bool needsOnlineStateUpdate;
		}

		/// <summary>
		/// Set by InitializeAfterSaveDataLoad and passed as the user in every helper call.
		/// </summary>
		private int userID = -1;

		private static PS5ActivitiesSinglePlayerStateManager instance;
		public static PS5ActivitiesSinglePlayerStateManager Instance
		{
			get
			{
				if( instance == null )
				{
					instance = new GameObject( "PS5ActivitiesSinglePlayerStateManager" ).AddComponent<PS5ActivitiesSinglePlayerStateManager>();
				}

				return instance;
			}
		}

		private Dictionary<string, ActivityData> activities = new Dictionary<string, ActivityData>();

		/// <summary>
		/// Same single-instance rule as PS5ActivitiesHelper: duplicates destroy themselves and the
		/// kept object survives scene loads.
		/// </summary>
		private void Awake()
		{
			if( instance == null )
			{
				instance = this;
			}
			else if( instance != this )
			{
				Destroy( gameObject );
				return;
			}

			DontDestroyOnLoad( gameObject );
		}

		/// <summary>
		/// Call after save data has been loaded to set our user ID. This will also send an "Activity Terminate" event.
		/// </summary>
		public static void InitializeAfterSaveDataLoad( int userID )
		{
			Debug.Log( "PS5ActivitiesSinglePlayerStateManager.InitializeAfterSaveDataLoad" );

			// Clearing first drops any activity added before the save data loaded, so activities
			// must be added again after this call.
			PS5ActivitiesSinglePlayerStateManager.Instance.activities.Clear();
			PS5ActivitiesSinglePlayerStateManager.Instance.userID = userID;
			
			PS5ActivitiesHelper.TerminateActivities( PS5ActivitiesSinglePlayerStateManager.Instance.userID, "activityTerminate" );
		}
		
		/// <summary>
		/// The initial state goes into previousActivityState and activityState is left at None, so
		/// the first SetActivityState bases the start-or-resume choice on it. Example: added as
		/// NotStarted, then set to Running, previous stays NotStarted and the helper gets
		/// StartActivity; added as PastNotCompleted, it gets ResumeActivity. An empty ID or a None
		/// initial state is ignored.
		/// </summary>
		public static void AddActivity( string activityID, bool available, ActivityState initialActivityState, bool allowOnlineUpdate = true )
		{
			Debug.LogFormat( "PS5ActivitiesSinglePlayerStateManager.AddActivity({0}, {1}, {2}, {3})", activityID, available, initialActivityState, allowOnlineUpdate );

			if( string.IsNullOrEmpty( activityID ) )
			{
				return;
			}

			if( initialActivityState == ActivityState.None )
			{
				return;
			}

			// A second add for an existing ID is ignored, except in the case below.
			bool ignoreAlreadyExistsError = false;

			if( PS5ActivitiesSinglePlayerStateManager.Instance.activities.ContainsKey( activityID ) )
			{
				ignoreAlreadyExistsError = true;

				// Workaround: the main activity may get added twice. If it has no state yet, let the second add
				// update it instead of ignoring it, so a new activity can still be started from it.
				if( activityID == PS5ActivitiesHelper.MainActivityID &&
					PS5ActivitiesSinglePlayerStateManager.Instance.activities[activityID].previousActivityState == ActivityState.None &&
					PS5ActivitiesSinglePlayerStateManager.Instance.activities[activityID].activityState == ActivityState.None )
				{
					ignoreAlreadyExistsError = false;
				}
			}

			if( ignoreAlreadyExistsError )
			{
				return;
			}

			if( PS5ActivitiesSinglePlayerStateManager.Instance.activities.ContainsKey( activityID ) )
			{
				// Just update/override
				PS5ActivitiesSinglePlayerStateManager.Instance.activities[activityID].available = available;
				// Availability is always flagged here, even if the value did not change, so the
				// next update resends it.
				PS5ActivitiesSinglePlayerStateManager.Instance.activities[activityID].needsOnlineAvailabilityUpdate = true;
				PS5ActivitiesSinglePlayerStateManager.Instance.activities[activityID].previousActivityState = initialActivityState;
			}
			else
			{
				ActivityData data = new ActivityData();

				data.available = available;
				data.needsOnlineAvailabilityUpdate = true;
				data.previousActivityState = initialActivityState;

				PS5ActivitiesSinglePlayerStateManager.Instance.activities.Add( activityID, data );
			}

			// With allowOnlineUpdate false the flags stay set and are sent by the next
			// UpdateActivityStatesOnline call, whoever makes it.
			if( allowOnlineUpdate )
			{
				UpdateActivityStatesOnline();
			}
		}

		/// <summary>
		/// Empty or unknown IDs are ignored. Availability is flagged only when it changes, and a
		/// state is recorded only when it differs from the current one and is not None.
		/// </summary>
		public static void SetActivityState( string activityID, bool available, ActivityState activityState, PS5ActivitiesHelper.PS5ActivityOutcome activityOutcome = PS5ActivitiesHelper.PS5ActivityOutcome.Completed, bool allowOnlineUpdate = true )
		{
			Debug.LogFormat( "SetActivityState.SetActivityState({0}, {1}, {2}, {3}, {4})", activityID, available, activityState, activityOutcome, allowOnlineUpdate );

			if( string.IsNullOrEmpty( activityID ) )
			{
				return;
			}

			if( !PS5ActivitiesSinglePlayerStateManager.Instance.activities.ContainsKey( activityID ) )
			{
				return;
			}

			ActivityData data = PS5ActivitiesSinglePlayerStateManager.Instance.activities[activityID];

			bool needsAvailabilityUpdate = false;
			bool needsStateUpdate = false;

			if( available != data.available )
			{
				data.available = available;
				needsAvailabilityUpdate = true;
			}

			if( activityState != data.activityState && activityState != ActivityState.None )
			{
				// The current state becomes the previous one only when there was one, so the first
				// state set keeps the initial state from AddActivity as previous.
				if( data.activityState != ActivityState.None )
				{
					data.previousActivityState = data.activityState;
				}

				data.activityState = activityState;

				needsStateUpdate = true;
			}

			// The outcome is stored on every call, even when the state does not change, and is
			// used when the activity is later sent as ended.
			data.activityOutcome = activityOutcome;

			// Flags are OR-ed in so that changes held back by an earlier call with
			// allowOnlineUpdate false are not lost.
			data.needsOnlineAvailabilityUpdate |= needsAvailabilityUpdate;
			data.needsOnlineStateUpdate |= needsStateUpdate;

			if( allowOnlineUpdate )
			{
				UpdateActivityStatesOnline();
			}
		}

		public static bool IsActivityAvailable( string activityID )
		{
			// Unknown IDs report unavailable; a null ID makes the Dictionary lookup throw
			// ArgumentNullException.
			return PS5ActivitiesSinglePlayerStateManager.Instance.activities.ContainsKey( activityID ) && PS5ActivitiesSinglePlayerStateManager.Instance.activities[activityID].available;
		}

		public static ActivityState GetActivityState( string activityID )
		{
			if( PS5ActivitiesSinglePlayerStateManager.Instance.activities.ContainsKey( activityID ) )
			{
				return PS5ActivitiesSinglePlayerStateManager.Instance.activities[activityID].activityState;
			}

			// Also returned for an added activity whose state has not been set yet.
			return ActivityState.None;
		}

		/// <summary>
		/// Sorts flagged activities into two lists that are made only when needed, sends state
		/// events, clears the flags, and ends with at most one availability call. forceUpdate
		/// resends every activity's availability and state, flagged or not.
		/// </summary>
		public static void UpdateActivityStatesOnline( bool forceUpdate = false )
		{
			Debug.LogFormat( "PS5ActivitiesSinglePlayerStateManager.UpdateActivityStatesOnline({0})", forceUpdate );
			
			List<string> availableActivities = null;
			List<string> unavailableActivities = null;

			foreach( var kvp in PS5ActivitiesSinglePlayerStateManager.Instance.activities )
			{
				string activityID = kvp.Key;
				ActivityData activityData = kvp.Value;
				
				if( activityData.needsOnlineAvailabilityUpdate || forceUpdate )
				{
					if( activityData.available )
					{
						if( availableActivities == null )
						{
							availableActivities = new List<string>();
						}

						availableActivities.Add( activityID );
					}
					else
					{
						if( unavailableActivities == null )
						{
							unavailableActivities = new List<string>();
						}

						unavailableActivities.Add( activityID );
					}

					activityData.needsOnlineAvailabilityUpdate = false;
				}

				if( activityData.needsOnlineStateUpdate || forceUpdate )
				{
					Debug.LogFormat( "PS5ActivitiesSinglePlayerStateManager.UpdateActivityStatesOnline: update activity [{0}], current state [{1}], previous state [{2}]", activityID, activityData.activityState, activityData.previousActivityState );

					// NotStarted and both Past states send no state event, but their flag is still
					// cleared. Ended is sent only when the previous state was not Ended. Example:
					// added as Ended and then set to Ended, previous stays Ended and no
					// EndActivity call is made.
					if( activityData.activityState == ActivityState.Running )
					{
						// No beginning or ending state info, determine from current and last
						if( activityData.previousActivityState == ActivityState.NotStarted || activityData.previousActivityState == ActivityState.Ended )
						{
							PS5ActivitiesHelper.StartActivity( PS5ActivitiesSinglePlayerStateManager.Instance.userID, activityID );
						}
						else
						{
							PS5ActivitiesHelper.ResumeActivity( PS5ActivitiesSinglePlayerStateManager.Instance.userID, activityID );
						}
					}
					else if( activityData.activityState == ActivityState.Ended && activityData.previousActivityState != ActivityState.Ended )
					{
						PS5ActivitiesHelper.EndActivity( PS5ActivitiesSinglePlayerStateManager.Instance.userID, activityID, activityData.activityOutcome );
					}

					activityData.needsOnlineStateUpdate = false;
				}
			}

			// Skipped when no activity was flagged for availability, so no call is made with both
			// lists null.
			if( availableActivities != null || unavailableActivities != null )
			{
				PS5ActivitiesHelper.UpdateActivityAvailability( PS5ActivitiesSinglePlayerStateManager.Instance.userID, availableActivities, unavailableActivities );
			}
		}
	}
}
