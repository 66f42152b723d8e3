/*
 * Implements IPlatformStats by only logging. Init marks the object ready on a thread-pool task,
 * and UpdatePlayerStats reports Success for any input.
 */
using System.Threading.Tasks;
using AGStats;

internal class MockStats : IPlatformStats {
	private static readonly AGThreadLog<MockStats> ThreadLog = new AGThreadLog<MockStats>();
	
	/// <summary>
	/// Written by Init on a pool thread and read through IsReady from other threads.
	/// </summary>
	private bool _isReady;
	public bool IsReady() {
		return _isReady;
	}

	public Task<AGStatsInitResult> Init() {
		return Task.Run(() => {
			ThreadLog.Debug("MOCK - Should init Stats");
			
			_isReady = true;
			return AGStatsInitResult.Success;
		});
	}

	public Task<AGStatsUpdateResult> UpdatePlayerStats(StatsData statsData, int? newValue) {
		return Task.Run(() => {
			ThreadLog.Debug($"MOCK - Should update player stats:{statsData} newValue:{newValue}");
			return AGStatsUpdateResult.Success;
		});
	}
}
