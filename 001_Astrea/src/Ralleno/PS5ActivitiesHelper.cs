/*
 * Runs as a single persistent Unity object that tracks its own initialization and the settings of
 * one main activity for PS5 activities. Initialize, called by Unity at load, only marks
 * initialization as started and resets per-user state. Update finishes it once
 * Astrea.GameInitializer reports ready, then raises OnInitialized. The main-activity methods read
 * the stored user ID, activity ID and event name from the instance and pass them to the general
 * per-user methods, turning enum outcomes into lowercase strings on the way.
 * HasPendingActivityLaunch answers queries against a static map of launch intents for each user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ralleno
{
	public class PS5ActivitiesHelper : MonoBehaviour
	{
		/// <summary>
		/// Default event names, used as the default values of the event-name parameters below.
		/// </summary>
		public const string DEFAULT_EVENT_NAME_START_ACTIVITY = "activityStart";
		public const string DEFAULT_EVENT_NAME_RESUME_ACTIVITY = "activityResume";
		public const string DEFAULT_EVENT_NAME_END_ACTIVITY = "activityEnd";
		public const string DEFAULT_EVENT_NAME_TERMINATE_ACTIVITIES = "activityTerminate";
		public const string DEFAULT_EVENT_NAME_UPDATE_ACTIVITY_AVAILABILITY = "activityAvailabilityChange";

		public enum PS5ActivityOutcome
		{
			Completed,
			Abandoned,
			Failed
		}

		public delegate void RequestLaunchActivity( int userID, string activityName );
		public static RequestLaunchActivity OnRequestLaunchActivity;

		public static bool Initialized
		{
			get;
			private set;
		}

		public static System.Action OnInitialized;

		/// <summary>
		/// Main activity settings read by the main-activity methods; the user ID starts at -1 and
		/// Initialize resets it to -1.
		/// </summary>
		private string mainActivityID = "";
		private int mainUserID = -1;

		private string mainStartActivityEventName = "";
		private string mainResumeActivityEventName = "";
		private string mainEndActivityEventName = "";
		private string mainTerminateActivitiesEventName = "";
		private string mainUpdateActivityAvailabilityEventName = "";

		public static string MainActivityID
		{
			get
			{
				return Instance.mainActivityID;
			}
		}

		private static PS5ActivitiesHelper instance = null;
		/// <summary>
		/// Reading Instance creates a new GameObject with this component when none exists, so any
		/// static call that touches it also creates the object and starts its Update loop.
		/// </summary>
		private static PS5ActivitiesHelper Instance
		{
			get
			{
				if( instance == null )
				{
					instance = new GameObject( "PS5ActivitiesHelper" ).AddComponent<PS5ActivitiesHelper>();
				}

				return instance;
			}
		}

		/// <summary>
		/// Initialize sets initializing. Update clears it and sets Initialized. Together the two
		/// keep Initialize from starting a second time.
		/// </summary>
		private static bool initializing = false;
		private bool initializeAutoManagedActivity = false;
		private bool updateInProgress = false;

		/// <summary>
		/// Maps a user ID to the activity IDs with a pending launch for that user;
		/// HasPendingActivityLaunch reads it under a lock on the dictionary itself.
		/// </summary>
		private static Dictionary<int, List<string>> launchActivityIntents = new Dictionary<int, List<string>>();

		#region Public interface

		/// <summary>
		/// With no load type given, Unity calls this after the first scene loads. Touching Instance
		/// here creates the helper object, whose Update completes the initialization started here.
		/// </summary>
		[RuntimeInitializeOnLoadMethod]
		public static void Initialize()
		{
			if( Initialized || initializing )
			{
				return;
			}

			initializing = true;

			launchActivityIntents.Clear();

			Instance.mainUserID = -1;
			Instance.updateInProgress = false;
		}

		/// <summary>
		/// Keeps one helper: a second copy destroys its own GameObject before reaching
		/// DontDestroyOnLoad, and the kept one survives scene changes. When Instance creates the
		/// object, Awake runs inside AddComponent and already sets instance to the new component.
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

		public static void AutoManageMainActivity( int userID, string mainActivityID, string mainStartActivityEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_START_ACTIVITY,
			string mainResumeActivityEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_RESUME_ACTIVITY, string mainEndActivityEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_END_ACTIVITY,
			string mainTerminateActivitiesEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_TERMINATE_ACTIVITIES,
			string mainUpdateActivityAvailabilityEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_UPDATE_ACTIVITY_AVAILABILITY )
		{
		}

		public static void StartActivity( int userID, string activityID, string startActivityEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_START_ACTIVITY )
		{
		}

		public static void ResumeActivity( int userID, string activityID, string resumeActivityEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_RESUME_ACTIVITY )
		{
		}

		public static void EndActivity( int userID, string activityID, PS5ActivityOutcome outcome, string endActivityEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_END_ACTIVITY )
		{
			// The enum name is lowercased, so Completed becomes "completed".
			PS5ActivitiesHelper.EndActivity( userID, activityID, outcome.ToString().ToLowerInvariant(), endActivityEventName );
		}

		public static void EndActivity( int userID, string activityID, string outcome, string endActivityEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_END_ACTIVITY )
		{
		}

		public static void TerminateActivities( int userID, string terminateActivitiesEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_TERMINATE_ACTIVITIES )
		{
		}

		public static void ActivityEvent( int userID, string activityEventName, string activityID = null, Dictionary<string, string> eventProperties = null )
		{
		}

		public static void StartMainActivity()
		{
			PS5ActivitiesHelper.StartActivity( PS5ActivitiesHelper.Instance.mainUserID, PS5ActivitiesHelper.Instance.mainActivityID, PS5ActivitiesHelper.Instance.mainStartActivityEventName );
		}

		public static void ResumeMainActivity()
		{
			PS5ActivitiesHelper.ResumeActivity( PS5ActivitiesHelper.Instance.mainUserID, PS5ActivitiesHelper.Instance.mainActivityID, PS5ActivitiesHelper.Instance.mainResumeActivityEventName );
		}

		public static void EndMainActivity( PS5ActivityOutcome outcome )
		{
			PS5ActivitiesHelper.EndMainActivity( outcome.ToString().ToLowerInvariant() );
		}

		public static void EndMainActivity( string outcome )
		{
			PS5ActivitiesHelper.EndActivity( PS5ActivitiesHelper.Instance.mainUserID, PS5ActivitiesHelper.Instance.mainActivityID, outcome, PS5ActivitiesHelper.Instance.mainEndActivityEventName );
		}

		public static void SetMainActivityAvailable( bool available )
		{
			// Exactly one of the two lists is created, holding only the main activity ID, and the
			// other stays null.
			List<string> availableActivities = null;
			List<string> unavailableActivities = null;

			if( available )
			{
				availableActivities = new List<string>();
				availableActivities.Add( PS5ActivitiesHelper.Instance.mainActivityID );
			}
			else
			{
				unavailableActivities = new List<string>();
				unavailableActivities.Add( PS5ActivitiesHelper.Instance.mainActivityID );
			}

			PS5ActivitiesHelper.UpdateActivityAvailability( PS5ActivitiesHelper.Instance.mainUserID, availableActivities, unavailableActivities, PS5ActivitiesHelper.Instance.mainUpdateActivityAvailabilityEventName );
		}

		public static void UpdateActivityAvailability( int userID, List<string> availableActivities, List<string> unavailableActivities, string updateActivityAvailabilityEventName = PS5ActivitiesHelper.DEFAULT_EVENT_NAME_UPDATE_ACTIVITY_AVAILABILITY )
		{
		}

		/// <summary>
		/// Either filter may be left out: a null or empty activityID matches any activity, and a
		/// negative userID matches any user. With both left out, any entry in the map counts, even
		/// one whose list is empty. Example: (null, 3) is true when user 3 has at least one intent;
		/// ("a", -1) is true when any user's list contains "a".
		/// </summary>
		public static bool HasPendingActivityLaunch( string activityID = null, int userID = -1 )
		{
			lock( launchActivityIntents )
			{
				if( string.IsNullOrEmpty( activityID ) && userID < 0 )
				{
					return launchActivityIntents.Count > 0;
				}

				foreach( var kvp in launchActivityIntents )
				{
					if( userID < 0 || kvp.Key == userID )
					{
						if( string.IsNullOrEmpty( activityID ) && kvp.Value.Count > 0 )
						{
							return true;
						}

						if( kvp.Value.Contains( activityID ) )
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		#endregion

		/// <summary>
		/// Only writes a debug log line naming the activity.
		/// </summary>
		public static void TestLaunchActivity( int userID, string activityID )
		{
			Debug.Log( "PS5ActivitiesHelper: test game launch event with activity [" + activityID + "]" );
		}

		#region Monobehaviour Functionality
		/// <summary>
		/// Completes initialization on the first frame where Initialize has run and
		/// Astrea.GameInitializer.initialized is true. Initialized is set before OnInitialized is
		/// raised, so handlers already see it as true.
		/// </summary>
		private void Update()
		{
			if( !Initialized && initializing && Astrea.GameInitializer.initialized )
			{
				initializing = false;
				Initialized = true;

				if( OnInitialized != null )
				{
					OnInitialized.Invoke();
				}
			}
		}

		/// <summary>
		/// Only the registered instance resets the static state, so a destroyed duplicate leaves it
		/// alone. Afterwards Initialize can start again and the next Instance access creates a new
		/// object. Clearing OnInitialized drops all subscribers.
		/// </summary>
		private void OnDestroy()
		{
			initializeAutoManagedActivity = false;

			if( instance == this )
			{
				OnInitialized = null;

				Initialized = false;
				initializing = false;

				instance = null;
			}
		}
		#endregion
	}
}
