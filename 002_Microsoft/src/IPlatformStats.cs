/*
 * Internal stats contract with a readiness check, async Init and async player-stat updates taking
 * an optional new value; Failure is each result's default.
 */
using System;
using System.Threading.Tasks;
using AGStats;
using StatsId = System.String;

internal interface IPlatformStats {
    bool IsReady();
    Task<AGStatsInitResult> Init();
    Task<AGStatsUpdateResult> UpdatePlayerStats(StatsData statsData, int? newValue);
}

public enum AGStatsInitResult {
    Failure,
    Success,
}

public enum AGStatsUpdateResult {
    Failure,
    Success,
}
