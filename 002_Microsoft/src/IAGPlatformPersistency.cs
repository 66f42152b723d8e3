/*
 * Declares a platform save-storage contract and the result codes it returns. Most operations come
 * in pairs: a Sync method that returns its result code, often in a tuple with the value, and a
 * generic method that takes a caller state object and an onComplete callback whose parameters are
 * that TState, the same result code and the value. Nearly all result enums offer only Success or
 * Failure.
 */
using System;
using System.Collections.Generic;

public interface IAGPlatformPersistency {
    PersistencyConfig GetConfig();
    AGSaveResult SaveGameSettingsSync(Dictionary<string, object> allData);
    (AGLoadResult result, Dictionary<string, object>) LoadGameSettingsSync();
    bool IsBusy();
    (AGExistsResult result, bool exists) ExistsSync(string fileName);
    void Exists<TState>(TState state, string fileName, Action<TState, AGExistsResult, bool> onComplete);
    (AGGetFilesResult result, int foundFiles) GetFilesSync(string[] files);
    void GetFiles<TState>(TState state, string[] files, Action<TState, AGGetFilesResult, int> onComplete);
    AGSaveResult SaveSync(string fileName, SaveMetaData saveMetaData, byte[] saveData);
    void Save<TState>(TState state, string fileName, SaveMetaData saveMetaData, byte[] saveData, Action<TState, AGSaveResult> onComplete);
    (AGLoadResult result, T data) LoadSync<T>(string fileName);
    void Load<TState, T>(TState state, string fileName, Action<TState, AGLoadResult, T> onComplete);
    AGDeleteResult DeleteSync(string fileName);
    void Delete<TState>(TState state, string fileName, Action<TState, AGDeleteResult> onComplete);
}

public enum AGLoadResult {
    Success,
    /// <summary>
    /// Load can report this case as its own result, distinct from plain Failure.
    /// </summary>
    CorruptedFileDeleted,
    Failure,
}

public enum AGSaveResult {
    Success,
    Failure,
}

public enum AGCreateDirResult {
    Success,
    Failure,
}

public enum AGExistsResult {
    Success,
    Failure,
}

public enum AGGetFilesResult {
    Success,
    Failure,
}

public enum AGDeleteResult {
    Success,
    Failure,
}

public struct PersistencyConfig {
    public string DataPath;
    public string SaveFileExtension;
}

public struct SaveMetaData {
    public string Title;
    public string OptSubTitle;
    public string OptDescription;
}

public enum AGMountResult {
    Success,
    Read_CorruptedFileDeleted,
    Failure,
}

public enum AGUnMountResult {
    Success,
    Failure,
}
