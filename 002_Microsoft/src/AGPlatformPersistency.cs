/*
 * Routes save, load, exists, delete and file-listing requests to a file-system backend created
 * when the singleton wakes, after checking each file name against a length and character rule.
 * Each operation has a blocking Sync form that waits on its task, and a callback form whose
 * continuation runs through the caller's synchronization context. Save and delete hold a shared
 * ReaderWriterLockSlim for writing, and load holds it for reading, from the request until the
 * matching Continuation method releases it. PreSave and PostSave bracket each save.
 * GenericPersistency stores every slot as one file under a configured data folder and reports its
 * errors as result values rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;


/// <summary>
/// This represents the platform specific persistency implementation. Not the persistency class that you should be using. See <see cref="AGSaveManager"/>
/// </summary>
internal class AGPlatformPersistency : AGSingletonMonoBehaviour<AGPlatformPersistency>, IAGPlatformPersistency
{
    /// <summary>
    /// Used on the requesting thread, while Log below is the one used inside Task.Run bodies.
    /// </summary>
    private static readonly AGLog<AGPlatformPersistency> NoThreadLog = new AGLog<AGPlatformPersistency>();
    private static readonly AGThreadLog<AGPlatformPersistency> Log = new AGThreadLog<AGPlatformPersistency>();

    /// <summary>
    /// Set once in SingletonAwake. Every operation and GetConfig dereference it, so none of them
    /// may be called before the singleton has woken.
    /// </summary>
    private AbstractAGPersistency Persistency;

    /// <summary>
    /// Entered on the requesting thread and left in the matching Continuation method. With the
    /// default no-recursion policy, a second Enter on a thread that still holds it throws. The
    /// callback methods turn that into a Failure result, while the Sync methods let it propagate.
    /// </summary>
    private readonly ReaderWriterLockSlim ReadWriteLock = new ReaderWriterLockSlim();

    public PersistencyConfig GetConfig()
    {
        return Persistency.Config;
    }

    /// <summary>
    /// Returns a new GenericPersistency on every call. SingletonAwake calls it only when no backend
    /// exists yet.
    /// </summary>
    private AbstractAGPersistency GetPersistency()
    {
        return new GenericPersistency();
    }

    protected override void SingletonAwake()
    {
        base.SingletonAwake();
        # region Persistency
        // The null check keeps a second wake from replacing a backend whose Config has already
        // been set by Init.
        if (Persistency == null)
        {
            Persistency = GetPersistency();
            Persistency.Init();
        }

        #endregion
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Paired with the Init call in SingletonAwake.
        Persistency.DeInit();
    }

    public void Init()
    {
        NoThreadLog.Debug($"################################## {nameof(AGPlatformPersistency)}");
    }

    /// <summary>
    /// ReaderWriterLockSlim reports these properties for the calling thread only. This is therefore
    /// true just when this thread sits between an Enter and the Exit in its Continuation.
    /// </summary>
    public bool IsBusy()
    {
        return ReadWriteLock.IsWriteLockHeld || ReadWriteLock.IsReadLockHeld;
    }

    /// <summary>
    /// Blocks until the check finishes. A rejected name or a backend exception comes back as
    /// (Failure, false), because ExistsFcn catches everything.
    /// </summary>
    public (AGExistsResult result, bool exists) ExistsSync(string fileName)
    {
        var task = Task.Run(ExistsFcn(fileName));
        task.Wait();
        return task.Result;
    }

    public void Exists<TState>(TState state, string fileName, Action<TState, AGExistsResult, bool> callback)
    {
        NoThreadLog.Debug($"Exists {fileName}");
        // No scheduler is passed here, unlike GetFiles, Save, Load and Delete, and no lock is
        // taken.
        Task.Run(ExistsFcn(fileName)).ContinueWith(task => { callback?.Invoke(state, task.Result.result, task.Result.exists); });
    }

    /// <summary>
    /// Returns a factory rather than a started task, so ExistsSync and Exists can each hand the
    /// same work to Task.Run.
    /// </summary>
    private Func<Task<(AGExistsResult result, bool exists)>> ExistsFcn(string fileName)
    {
        return async () =>
        {
            try
            {
                // Throws NotSupportedException for a name outside the rule, which the catch turns
                // into (Failure, false).
                PlatformRulesCheckFileName(fileName);
                return await Persistency.ExistsAsync(fileName);
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(ExistsFcn)} Exception - e:{e}");
                return (AGExistsResult.Failure, false);
            }
        };
    }

    public (AGGetFilesResult result, int foundFiles) GetFilesSync(string[] files)
    {
        NoThreadLog.Debug($"{nameof(GetFilesSync)}2 fileName:{files}");

        // The backend fills the supplied array in place. After the wait, files[0] to
        // files[foundFiles-1] hold the names that were found.
        var task = Task.Run(async () => { return await GetFilesAsync(files); });

        task.Wait();

        GetFilesContinuation(files, task);
        return task.Result;
    }

    public void GetFiles<TState>(TState state, string[] files, Action<TState, AGGetFilesResult, int> onComplete)
    {
        try
        {
            // Throws InvalidOperationException when the calling thread has no synchronization
            // context. The catch then reports (Failure, 0) without starting the listing.
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            NoThreadLog.Debug($"{nameof(GetFiles)} state:{state} maximumFiles:{files.Length}");

            GetFilesAsync(files).ContinueWith(task =>
            {
                GetFilesContinuation(files, task);
                onComplete?.Invoke(state, task.Result.result, task.Result.foundFiles);
            }, scheduler);
        }
        catch (Exception)
        {
            onComplete?.Invoke(state, AGGetFilesResult.Failure, 0);
        }
    }

    internal Task<(AGGetFilesResult result, int foundFiles)> GetFilesAsync(string[] files)
    {
        Log.Debug($"{nameof(GetFilesAsync)} call maximumFiles:{files.Length}");
        return Task.Run(async () =>
        {
            try
            {
                Log.Debug($"{nameof(GetFilesAsync)} START - call maximumFiles:{files.Length}");
                var (result, foundFiles) = await Persistency.GetFilesTask(files);
                // A backend Failure is rethrown so that it reaches the same catch, which always
                // pairs Failure with a found count of 0.
                if (result == AGGetFilesResult.Failure)
                {
                    throw new Exception($"{nameof(GetFilesAsync)} Exception! maximumFiles:{files.Length}");
                }

                Log.Debug($"{nameof(GetFilesAsync)} END - call maximumFiles:{files.Length} found:{foundFiles}");
                
                return (AGGetFilesResult.Success, foundFiles);
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(GetFilesAsync)} Exception - e:{e}");
                return (AGGetFilesResult.Failure, 0);
            }
        });
    }
    private void GetFilesContinuation(string[] files, Task<(AGGetFilesResult result, int foundFiles)> task)
    {
        var ex = task.Exception;

        if (task.Result.result != AGGetFilesResult.Failure)
        {
            NoThreadLog.Debug($"{nameof(GetFilesContinuation)} SUCCESS! [maximumFiles:{files.Length} foundFiles:{task.Result.foundFiles}]");
        }
    }

    public AGSaveResult SaveSync(string fileName, SaveMetaData saveMetaData, byte[] saveData)
    {
        NoThreadLog.Debug($"{nameof(SaveSync)} fileName:{fileName} saveSize:{saveData.LongLength} {nameof(ReadWriteLock.EnterWriteLock)}");
        // The write lock is taken before the save starts and released in SaveContinuation, or
        // before rethrowing if the wait throws, so later locks do not block.
        ReadWriteLock.EnterWriteLock();
        // Every PreSave is matched by a PostSave, either in SaveContinuation or in the catch
        // below.
        Persistency.PreSave();

        // SaveAsync's synchronous ArgumentException for a bad Title is thrown inside this lambda.
        // It faults the task and surfaces from Wait as an AggregateException.
        var task = Task.Run(async () => { return await SaveAsync(fileName, saveMetaData, saveData); });

        try
        {
            task.Wait();
        }
        catch (Exception)
        {
            Persistency.PostSave();
            ReadWriteLock.ExitWriteLock();
            throw;
        }

        SaveContinuation(fileName, task);
        return task.Result;
    }

    public void Save<TState>(TState state, string fileName, SaveMetaData saveMetaData, byte[] saveData, Action<TState, AGSaveResult> onComplete)
    {
        var lockTaken = false;
        try
        {
            // As in GetFiles, a missing synchronization context throws here before the lock is
            // entered, which yields a plain Failure.
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            NoThreadLog.Debug($"{nameof(Save)} state:{state} fileName:{fileName} saveSize:{saveData.LongLength} {nameof(ReadWriteLock.EnterWriteLock)}");
            ReadWriteLock.EnterWriteLock();
            Persistency.PreSave();
            // Set only after both the lock and PreSave have succeeded. It tells the catch whether
            // both must be undone.
            lockTaken = true;


            // SaveAsync throws synchronously for a missing or reserved Title, after the lock is
            // already held; the catch below then releases it and reports Failure without calling SaveContinuation.
            SaveAsync(fileName, saveMetaData, saveData).ContinueWith(saveTaskRes =>
            {
                // Runs through the scheduler captured on the requesting thread. On a
                // single-threaded context such as Unity's main thread, the lock is therefore
                // released by the thread that took it, as ReaderWriterLockSlim requires.
                SaveContinuation(fileName, saveTaskRes);
                onComplete?.Invoke(state, saveTaskRes.Result);
            }, scheduler);
        }
        catch (Exception)
        {
            if (lockTaken)
            {
                Persistency.PostSave();
                ReadWriteLock.ExitWriteLock();
            }
            onComplete?.Invoke(state, AGSaveResult.Failure);
        }
    }

    /// <summary>
    /// Must run exactly once for each EnterWriteLock plus PreSave. It calls PostSave and then
    /// releases the lock whatever the result was.
    /// </summary>
    private void SaveContinuation(string fileName, Task<AGSaveResult> task)
    {
        var ex = task.Exception;

        if (task.Result != AGSaveResult.Failure)
        {
            NoThreadLog.Debug($"{nameof(SaveContinuation)} SUCCESS! [Slot:" + fileName + "]");
        }

        Persistency.PostSave();

        NoThreadLog.Debug($"{nameof(SaveContinuation)} {nameof(ReadWriteLock.ExitWriteLock)}! [Slot:" + fileName + "]"); // NoThreadLog since there is no assert here
        ReadWriteLock.ExitWriteLock();
    }

    internal Task<AGSaveResult> SaveAsync(string fileName, SaveMetaData saveMetaData, byte[] saveData)
    {
        // These checks throw before any task exists, while every failure inside the task becomes
        // AGSaveResult.Failure instead.
        if (string.IsNullOrEmpty(saveMetaData.Title))
        {
            throw new ArgumentException("saveMetaData must have a valid Title. Title:" + saveMetaData.Title);
        }

        // The title reserved for AGPlayerPrefs is accepted only for the AGReservedGameSettings
        // slot that SaveGameSettingsSync writes.
        if (saveMetaData.Title == AGPlayerPrefs.AllGameSettingsBinarySlotMetaData.Title && fileName != "AGReservedGameSettings")
        {
            throw new ArgumentException("saveMetaData.Title:" + saveMetaData.Title +
                                        " is reserved to AGPlayerPrefs. Check AGPlayerPrefs.AllGameSettingsBinarySlotMetaData. You probably should be using all settings within AGPlayerPrefs aPI, and not saving by yourself");
        }

        Log.Debug($"{nameof(SaveAsync)} call fileName:{fileName}");
        return Task.Run(async () =>
        {
            try
            {
                PlatformRulesCheckFileName(fileName);

                var completed = false;
                var dirExists = false;
                // The flags are set from the callback, and the loop below yields until it has run.
                // This works whether the callback fires before ExistsDirAsync returns, as
                // GenericPersistency's does, or later.
                Persistency.ExistsDirAsync(Persistency.Config.DataPath, r =>
                {
                    dirExists = r;
                    completed = true;
                });
                
                while (!completed)
                {
                    await Task.Yield();
                }

                // A missing data folder is created first. A Failure from CreateDirTask throws into
                // the catch and ends the save as Failure.
                if (!dirExists)
                {
                    var createResult = await Persistency.CreateDirTask(Persistency.Config.DataPath);
                    if (createResult == AGCreateDirResult.Failure)
                    {
                        throw new Exception($"{nameof(SaveAsync)} Exception! Create folder failed! Path:{Persistency.Config.DataPath}");
                    }
                }

                Log.Debug($"{nameof(SaveAsync)} START - call fileName:{fileName}");

                byte[] dataBytes = saveData;
                // The bytes go to the backend unchanged. Serialization is the caller's job, as
                // SaveGameSettingsSync does with AGSerializer.
                var result = await Persistency.Save(fileName, saveMetaData, dataBytes);
                
                Log.Debug($"{nameof(SaveAsync)} END - call fileName:{fileName}");
                
                return result;
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(SaveAsync)} Exception - e:{e}");
                return AGSaveResult.Failure;
            }
        });
    }

    public (AGLoadResult result, T data) LoadSync<T>(string fileName)
    {
        NoThreadLog.Debug($"{nameof(LoadSync)} fileName:{fileName} {nameof(ReadWriteLock.EnterReadLock)}");
        // The read lock lets loads overlap one another but not a save or a delete.
        // LoadContinuation releases it after the wait.
        ReadWriteLock.EnterReadLock();

        var task = Task.Run(async () => { return await LoadAsync<T>(fileName); });
        task.Wait();

        LoadContinuation(fileName, task);
        return task.Result;
    }

    public void Load<TState, T>(TState state, string fileName, Action<TState, AGLoadResult, T> onComplete)
    {
        try
        {
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            NoThreadLog.Debug($"{nameof(Load)} state:{state} fileName:{fileName} {nameof(ReadWriteLock.EnterReadLock)}");
            // Entered only after the scheduler has been captured, so a missing context fails
            // before any lock is held.
            ReadWriteLock.EnterReadLock();

            LoadAsync<T>(fileName).ContinueWith(task =>
            {
                LoadContinuation(fileName, task);
                onComplete?.Invoke(state, task.Result.result, task.Result.data);
            }, scheduler);
        }
        catch (Exception)
        {
            // data is default(T), which is null for reference types such as the settings
            // dictionary.
            onComplete?.Invoke(state, AGLoadResult.Failure, default);
        }
    }

    /// <summary>
    /// Releases the read lock taken by LoadSync or Load, whatever the result. Otherwise it only
    /// logs.
    /// </summary>
    private void LoadContinuation<T>(string fileName, Task<(AGLoadResult result, T data)> task)
    {
        var ex = task.Exception;

        if (task.Result.result != AGLoadResult.Failure)
        {
            NoThreadLog.Debug($"{nameof(LoadContinuation)} SUCCESS! [Slot:" + fileName + "]");
        }

        NoThreadLog.Debug($"{nameof(LoadContinuation)} {nameof(ReadWriteLock.ExitReadLock)}! [Slot:" + fileName + "]"); // NoThreadLog since there is no assert here
        ReadWriteLock.ExitReadLock();
    }

    internal Task<(AGLoadResult result, T data)> LoadAsync<T>(string fileName)
    {
        Log.Debug($"{nameof(LoadAsync)} call fileName:{fileName}");
        return Task.Run(async () =>
        {
            try
            {
                PlatformRulesCheckFileName(fileName);
                Log.Debug($"{nameof(LoadAsync)} START - call fileName:{fileName}");

                // The backend already returns (Failure, default) for its own read or
                // deserialization errors. This catch covers the name check and anything else that
                // throws here.
                var result = await Persistency.Load<T>(fileName);
                Log.Debug($"{nameof(LoadAsync)} END - call fileName:{fileName} item1:{result.Item1} item2:{result.Item2}");
                return result;
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(LoadAsync)} Exception - e:{e}");
                return (AGLoadResult.Failure, default(T));
            }
        });
    }

    public AGDeleteResult DeleteSync(string fileName)
    {
        NoThreadLog.Debug($"{nameof(DeleteSync)} fileName:{fileName}");

        // Delete takes the write lock like a save does, but without PreSave or PostSave.
        // DeleteContinuation releases it.
        ReadWriteLock.EnterWriteLock();

        var task = Task.Run(async () => { return await DeleteAsync(fileName); });
        task.Wait();

        DeleteContinuation(fileName, task);
        return task.Result;
    }

    public void Delete<TState>(TState state, string fileName, Action<TState, AGDeleteResult> onComplete)
    {
        try
        {
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            NoThreadLog.Debug($"{nameof(Delete)} state:{state} fileName:{fileName} {nameof(ReadWriteLock.EnterWriteLock)}");
            ReadWriteLock.EnterWriteLock();

            DeleteAsync(fileName).ContinueWith(taskResult =>
            {
                DeleteContinuation(fileName, taskResult);
                onComplete?.Invoke(state, taskResult.Result);
            }, scheduler);
        }
        catch (Exception)
        {
            onComplete?.Invoke(state, AGDeleteResult.Failure);
        }
    }

    private void DeleteContinuation(string fileName, Task<AGDeleteResult> task)
    {
        var ex = task.Exception;

        if (task.Result != AGDeleteResult.Failure)
        {
            NoThreadLog.Debug($"{nameof(DeleteContinuation)} SUCCESS! [Slot:" + fileName + "]");
        }

        NoThreadLog.Debug($"{nameof(DeleteContinuation)} {nameof(ReadWriteLock.ExitWriteLock)}! [Slot:" + fileName + "]");
        // Releases the write lock taken by DeleteSync or Delete, whatever the result.
        ReadWriteLock.ExitWriteLock();
    }

    internal Task<AGDeleteResult> DeleteAsync(string fileName)
    {
        Log.Debug($"{nameof(DeleteAsync)} call fileName:{fileName}");
        return Task.Run(async () =>
        {
            try
            {
                PlatformRulesCheckFileName(fileName);

                Log.Debug($"{nameof(DeleteAsync)} START - call fileName:{fileName}");
                var result = await Persistency.Delete(fileName);
                Log.Debug($"{nameof(DeleteAsync)} END - call fileName:{fileName}");
                return result;
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(DeleteAsync)} Exception - e:{e}");
                return AGDeleteResult.Failure;
            }
        });
    }

    public AGSaveResult SaveGameSettingsSync(Dictionary<string, object> allData)
    {
        // Serializes the whole dictionary with AGSerializer and writes it to the only file name
        // allowed to carry the reserved title. Like SaveSync, it blocks and holds the write lock.
        return SaveSync("AGReservedGameSettings", AGPlayerPrefs.AllGameSettingsBinarySlotMetaData, AGSerializer.ToByteArray(allData, false));
    }

    public (AGLoadResult result, Dictionary<string, object>) LoadGameSettingsSync()
    {
        // A failed existence check or an absent file yields (Success, null), so having no saved
        // settings is not an error. Only an existing file goes through LoadSync and its read lock.
        var (result, exists) = AGSingletonMonoBehaviour<AGPlatformManager>.Instance.Persistency.ExistsSync("AGReservedGameSettings");
        if (result != AGExistsResult.Success || !exists)
        {
            return (AGLoadResult.Success, null);
        }

        return LoadSync<Dictionary<string, object>>("AGReservedGameSettings");
    }

    public void Update()
    {
        // The null-conditional covers calls made before SingletonAwake has created the backend.
        Persistency?.RunUpdate();
    }

    /// <summary>
    /// Every Exists, Save, Load and Delete call runs this inside its try. A null name throws
    /// NullReferenceException on Length and is reported as Failure like any other rejection.
    /// </summary>
    private void PlatformRulesCheckFileName(string fileName)
    {
        #region PS4

        // For example, a 32-character name is rejected even when every character is allowed.
        const int DIR_NAME_MAX_LEN = 31;
        if (fileName.Length > DIR_NAME_MAX_LEN)
        {
            throw new NotSupportedException("fileName:" + fileName +
                                            " not accepted! PS4 has 31 char limit for a DirName (we call fileName). So change this, otherwise it wouldn't work on PS4");
        }

        // Anchored with ^ and \z, so the whole name must consist of letters, digits, '-', '.', '*'
        // or '@'. "slot-1" passes, "my save" fails on the space, and an empty name fails the +
        // quantifier.
        var regex = new Regex(@"(^[a-zA-Z0-9\-\.\*\@]+\z)");

        // A fully anchored pattern matches once or not at all, so a count other than 1 means the
        // name broke the rule.
        if (regex.Matches(fileName).Count != 1)
        {
            throw new NotSupportedException("Couldn't match expected naming rule for PS4 platform. It will likely not work for it. Filename:" + fileName +
                                            ". It just allows for the following regex:" + regex);
        }

        #endregion
    }
}

/// <summary>
/// Places each slot in its own file under Config.DataPath. Every call runs on the thread pool, and
/// errors are logged and returned as Failure.
/// </summary>
internal class GenericPersistency : AbstractAGPersistency
{
    private AGLog<GenericPersistency> NoThreadLog = new AGLog<GenericPersistency>();
    private AGThreadLog<GenericPersistency> Log = new AGThreadLog<GenericPersistency>();

    public override void Init()
    {
        NoThreadLog.Debug("################################## GenericPersistency:");
        // Uses AgLibConfig's custom path and extension when they are set, otherwise Unity's
        // persistentDataPath and ".save". Save, Load and GetFilesTask all read this Config.
        Config = new PersistencyConfig
        {
            DataPath = AGSingletonMonoBehaviour<AGCore>.Instance.AgLibConfig.CustomSaveDataPath ?? UnityEngine.Application.persistentDataPath,
            SaveFileExtension = AGSingletonMonoBehaviour<AGCore>.Instance.AgLibConfig.CustomSaveFileExtension ?? ".save"
        };
    }

    public override void DeInit()
    {
        NoThreadLog.Debug(nameof(DeInit));
    }

    public override Task<(AGExistsResult result, bool exists)> ExistsAsync(string fileName)
    {
        return Task.Run(() =>
        {
            try
            {
                string filePath = GetFilePath(fileName);
                Log.Debug(nameof(GenericPersistency) + " Exists START - call fileName:" + fileName + " filePath:" + filePath);
                // File.Exists answers false rather than throwing for a path it cannot check, so
                // such a path gives (Success, false).
                var exists = File.Exists(filePath);
                    
                Log.Debug(nameof(GenericPersistency) + " Exists END - call fileName:" + fileName);
                return (AGExistsResult.Success, exists);
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(GenericPersistency)} Exists Exception - e:{e}");
                return (AGExistsResult.Failure, false);
            }
        });
    }

    public override bool ExistsDir(string path)
    {
        return Directory.Exists(path);
    }

    /// <summary>
    /// Invokes the callback before returning, so the polling loop in SaveAsync exits without
    /// yielding.
    /// </summary>
    public override void ExistsDirAsync(string path, Action<bool> callback)
    {
        var exists = ExistsDir(path);
        callback?.Invoke(exists);
    }

    public override AGCreateDirResult CreateDir(string path)
    {
        try
        {
            // CreateDirectory also creates missing parent folders and succeeds when the folder
            // already exists.
            Directory.CreateDirectory(path);
            return AGCreateDirResult.Success;
        }
        catch (Exception e)
        {
            Log.Error($"{nameof(CreateDir)} Exception:{e}");
            return AGCreateDirResult.Failure;
        }
    }

    public override Task<AGCreateDirResult> CreateDirTask(string path)
    {
        return Task.Run(() => { return CreateDir(path); });
    }

    /// <summary>
    /// Writes names into the caller's array starting at index 0 and returns how many were written.
    /// Entries beyond that count are left untouched.
    /// </summary>
    public override Task<(AGGetFilesResult result, int foundFiles)> GetFilesTask(string[] files)
    {
        return Task.Run(() =>
        {
            try
            {
                var directoryInfo = new DirectoryInfo(Config.DataPath);
                if (!directoryInfo.Exists)
                {
                    // A missing folder counts as an empty listing, not a failure.
                    Log.Warning("GetFiles called but directory doesn't exists. Returning empty. Path:" + Config.DataPath);
                    return (AGGetFilesResult.Success, 0);
                }

                var dirFiles = directoryInfo.GetFiles("*" + Config.SaveFileExtension);

                // This count still includes reserved and agIgnore files, so it can warn even when
                // the filtered names would fit.
                if (dirFiles.Length > files.Length)
                {
                    Log.Warning($"There are more files in the folder. Found:{dirFiles.Length} but will only return the limit that the buffer accepts:{files.Length}. Path:{Config.DataPath}");
                }
                
                int foundFiles = 0;
                // With files of length 2 and a folder listing a.save, AGReservedGameSettings.save
                // and b.save in that order, the settings file is skipped, files becomes [a, b] and
                // 2 is returned. A further slot file would be dropped.
                for (int i = 0; i < dirFiles.Length && foundFiles < files.Length; i++)
                {
                    var fileInf = dirFiles[i];
                    var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileInf.Name);
                    // Keeps the game-settings slot and any name beginning with agIgnore out of the
                    // save list.
                    if (fileNameWithoutExtension.StartsWith("AGReservedGameSettings") || fileNameWithoutExtension.StartsWith("agIgnore"))
                    {
                        continue;
                    }

                    files[foundFiles] = Path.GetFileNameWithoutExtension(fileInf.Name);
                    foundFiles++;
                }
                return (AGGetFilesResult.Success, foundFiles);
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(GenericPersistency)} {nameof(GetFilesTask)} Exception - e:{e}");
                return (AGGetFilesResult.Failure, 0);
            }
        });
    }

    public override Task<AGSaveResult> Save(string fileName, SaveMetaData saveMetaData, byte[] saveData)
    {
        return Task.Run(() =>
        {
            try
            {
                string filePath = GetFilePath(fileName);
                Log.Debug(nameof(GenericPersistency) + " " + nameof(Save) + " START - call fileName:" + fileName + " filePath:" + filePath);
                // WriteAllBytes creates the file or overwrites it with exactly these bytes.
                File.WriteAllBytes(filePath, saveData);
                Log.Debug(nameof(GenericPersistency) + " " + nameof(Save) + " END - call fileName:" + fileName);
                return AGSaveResult.Success;
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(GenericPersistency)} {nameof(Save)} Exception - e:{e}");
                return AGSaveResult.Failure;
            }
        });
    }

    public override Task<(AGLoadResult result, T data)> Load<T>(string fileName)
    {
        return Task.Run(() =>
        {
            try
            {
                string filePath = GetFilePath(fileName);
                Log.Debug(nameof(GenericPersistency) + " " + nameof(Load) + " START - call fileName:" + fileName + " filePath:" + filePath);
                    
                using (var fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Log.Debug(nameof(GenericPersistency) + " " + nameof(Load) + " OpenFile - call fileName:" + fileName);
                    // The buffer is sized from the stream length. It is deserialized with the same
                    // false flag that SaveGameSettingsSync passes when serializing.
                    byte[] dataBytes = new byte[fileStream.Length];
                    fileStream.Read(dataBytes, 0, dataBytes.Length);

                    var read = AGSerializer.FromByteArray<T>(dataBytes, false);
                    Log.Debug(nameof(GenericPersistency) + " " + nameof(Load) + " END - call fileName:" + fileName);
                    return (AGLoadResult.Success, read);
                }
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(GenericPersistency)} {nameof(Load)} Exception. {nameof(T)}:{typeof(T)} FileName:{fileName} Exception:{e}");
                return (AGLoadResult.Failure, default(T));
            }
        });
    }

    public override Task<AGDeleteResult> Delete(string fileName)
    {
        return Task.Run(() =>
        {
            try
            {
                var filePath = GetFilePath(fileName);
                Log.Debug(nameof(GenericPersistency) + " " + nameof(Delete) + " START - call fileName:" + fileName + " filePath:" + filePath);

                // File.Delete does not throw for a file that is absent, so deleting a missing slot
                // reports Success.
                File.Delete(filePath);
                Log.Debug(nameof(GenericPersistency) + " " + nameof(Delete) + " END - call fileName:" + fileName);

                return AGDeleteResult.Success;
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(GenericPersistency)} {nameof(Delete)} Exception - e:{e}");
                return AGDeleteResult.Failure;
            }
        });
    }
}
