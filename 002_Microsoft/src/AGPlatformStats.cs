/*
 * Singleton entry point for player statistics. On the first SingletonAwake it picks an
 * implementation, here MockStats, and runs its Init on a thread-pool task, logging the end on the
 * Unity synchronization context. UpdateStats runs the update on a background task. That task first
 * checks that the implementation is ready and that the stat id is in AGCore's ValidStats list, and
 * it turns any exception into a Failure result. onComplete is then invoked with the caller's state
 * on the captured context. IsReady reports false until an implementation exists and reports itself
 * ready.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AGStats;

public class AGPlatformStats : AGSingletonMonoBehaviour<AGPlatformStats> {
	private static readonly AGLog<AGPlatformStats> Log = new AGLog<AGPlatformStats>();
	private static readonly AGThreadLog<AGPlatformStats> ThreadLog = new AGThreadLog<AGPlatformStats>();
	
	private IPlatformStats _implementation;

	/// <summary>
	/// Returns a MockStats without checking the platform.
	/// </summary>
	private IPlatformStats GetImplementation() {
		Log.Debug("This platform doesn't support Stats. Will use a MockStats, so you can check logs and see when Stats would happen");
		return new MockStats();
	}

	protected override void SingletonAwake() {
		base.SingletonAwake();
		if (_implementation == null) {
			_implementation = GetImplementation();
			InitStats(_implementation);
		}
	}

	public void Init() {
		Log.Debug($"################################## {GetType().Name}");
	}

	internal bool IsReady() {
		return _implementation != null && _implementation.IsReady();
	}
	
	private void InitStats(IPlatformStats implementation) {
		try {
			// FromCurrentSynchronizationContext throws when the calling thread has no
			// synchronization context. That exception lands in the empty catch, so initialization
			// does not start.
			TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();
			
			Log.Debug("InitStats START");
			InitStatsAsync()
				.ContinueWith(taskRes => {
					Log.Debug("InitStats END");
				}, scheduler);
		}
		catch (Exception) {
		}
	}

	private Task<AGStatsUpdateResult> InitStatsAsync() {
		ThreadLog.Debug("InitStatsAsync call");
		return Task
		      .Run(async () => {
			      try {
				      await _implementation.Init();
				      ThreadLog.Debug("InitStatsAsync Success");
				      return AGStatsUpdateResult.Success;
			      }
			      catch (Exception e) {
				      ThreadLog.Error($"InitStatsAsync Exception - e:{e}");
				      return AGStatsUpdateResult.Failure;
			      }
		      });
	}
	
	/// <summary>
	/// The continuation and onComplete run on the caller's synchronization context. If capturing
	/// that context throws, onComplete gets Failure at once and no update is attempted.
	/// </summary>
	public void UpdateStats<TState>(TState state, StatsData statsData, int? newValue, Action<TState, AGStatsUpdateResult> onComplete) {
		try {
			TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();
			
			Log.Debug($"UpdateStats statsData:{statsData}");
			UpdateStatsAsync(statsData, newValue)
				.ContinueWith(taskRes => {
					UpdateStatsContinuation(statsData, taskRes);
					onComplete?.Invoke(state, taskRes.Result);
				}, scheduler);
		}
		catch (Exception) {
			onComplete?.Invoke(state, AGStatsUpdateResult.Failure);
		}
	}
	
	private void UpdateStatsContinuation(StatsData statsData, Task<AGStatsUpdateResult> task) {
		// Reading Exception marks any fault on the task as observed.
		_ = task.Exception;
		if (task.Result == AGStatsUpdateResult.Success) {
			Log.Debug($"UpdateStatsContinuation SUCCESS! statsData:{statsData}");
		}
	}
	
	private Task<AGStatsUpdateResult> UpdateStatsAsync(StatsData statsData, int? newValue) {
		Log.Debug($"UpdateStatsAsync call statsData:{statsData}");
		return Task
		      .Run(async () => {
			      try {
				      // A call made before Init's task has set the implementation ready fails here
				      // instead of waiting.
				      if (!_implementation.IsReady()) {
					      throw new Exception("Implementation is not ready yet! Verify now!");
				      }

				      // Reads AGCore's config from a thread-pool thread. An id that is not listed
				      // in ValidStats becomes a Failure result.
				      if (!AGSingletonMonoBehaviour<AGCore>.Instance.AgLibConfig.ValidStats.Contains(statsData.StatsId)) {
					      throw new Exception($"Stats not in the list of the valid stats! StatsData:{statsData}");
				      }
			      
				      await _implementation.UpdatePlayerStats(statsData, newValue);
				      ThreadLog.Debug("UpdateStatsAsync Success");
				      return AGStatsUpdateResult.Success;
			      }
			      catch (Exception e) {
				      ThreadLog.Error($"UpdateStatsAsync Exception - e:{e}");
				      return AGStatsUpdateResult.Failure;
			      }
		      });
	}
}
