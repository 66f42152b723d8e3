/*
 * Plain settings bag for save location and size, graphics debugging, controller disconnects and
 * valid stats.
 */
using System;
using System.Collections.Generic;

public struct AgLibConfig {
    public string CustomSaveDataPath;
    public string CustomSaveFileExtension;
    public bool GraphicsDebug;
    public long SaveDataSize;
    public Func<int> OnControllerDisconnectBeforeApplet;
    public List<string> ValidStats;
}
