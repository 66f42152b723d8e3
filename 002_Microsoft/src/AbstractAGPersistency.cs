/*
 * Base contract for save storage backends: existence checks, directory creation, file counting,
 * save, load and delete, mostly returning result enums through Tasks. PreSave, PostSave and
 * RunUpdate are empty hooks that subclasses may override. Config supplies the data path and file
 * extension.
 */
using System;
using System.IO;
using System.Threading.Tasks;

internal abstract class AbstractAGPersistency
{
    public PersistencyConfig Config;
    public abstract void Init();
    public abstract void DeInit();

    public abstract Task<(AGExistsResult result, bool exists)> ExistsAsync(string fileName);

    public abstract bool ExistsDir(string path);
    public abstract void ExistsDirAsync(string path, Action<bool> callback);

    public abstract AGCreateDirResult CreateDir(string path);
    public abstract Task<AGCreateDirResult> CreateDirTask(string path);

    public abstract Task<(AGGetFilesResult result, int foundFiles)> GetFilesTask(string[] files);
    public virtual string GetFilePath(string fileName)
    {
        // With DataPath "saves", fileName "slot1" and SaveFileExtension ".sav" this gives
        // "saves/slot1.sav", using the platform's path separator; Config must be set first, or
        // this throws NullReferenceException.
        return Path.Combine(Config.DataPath, fileName + Config.SaveFileExtension);
    }

    public abstract Task<AGSaveResult> Save(string fileName, SaveMetaData saveMetaData, byte[] saveData);

    public virtual void PreSave()
    {

    }
    public virtual void PostSave()
    {

    }

    public virtual void RunUpdate()
    {

    }

    public abstract Task<(AGLoadResult result, T data)> Load<T>(string fileName);

    public abstract Task<AGDeleteResult> Delete(string fileName);
}
