/*
 * Collects log messages from any thread in a static concurrent queue and writes them through AGLog
 * during its own Update. Debug, Info, Warning and Error only add the text with a level to the
 * queue. Update then drains the queue, including messages added while the drain is running.
 */
using UnityEngine;
using System.Collections.Concurrent;

[System.Serializable]
public class AGThreadLogManager : AGSingletonMonoBehaviour<AGThreadLogManager>
{
    [SerializeField]
    private AGLog<AGThreadLogManager> Log = new AGLog<AGThreadLogManager>();

    [SerializeField]
    private static ConcurrentQueue<(string text, LogLevel logLevel)> Messages = new ConcurrentQueue<(string text, LogLevel logLevel)>();

    internal enum LogLevel : int
    {
        DEBUG,
        WARNING,
        ERROR,
        INFO,
    }

    public void Init()
    {
        Log.Debug($"################################## {nameof(AGThreadLogManager)}");
    }

    public void Debug(string text)
    {
        Messages.Enqueue((text, LogLevel.DEBUG));
    }

    public void Info(string text)
    {
        Messages.Enqueue((text, LogLevel.INFO));
    }

    public void Warning(string text)
    {
        Messages.Enqueue((text, LogLevel.WARNING));
    }

    public void Error(string text)
    {
        Messages.Enqueue((text, LogLevel.ERROR));
    }

    public void Update()
    {
        // Keeps looping while producers on other threads add messages, so a steady stream of
        // messages can lengthen a single Update.
        while (!Messages.IsEmpty)
        {
            if (Messages.TryDequeue(out var message))
            {
                // Each message goes through Log at its own level, so WARNING, ERROR and INFO are
                // written where AGLog keeps them (editor and development builds), like other AGLog output.
                switch (message.logLevel)
                {
                    case LogLevel.WARNING:
                        Log.Warning(message.text);
                        break;
                    case LogLevel.ERROR:
                        Log.Error(message.text);
                        break;
                    case LogLevel.INFO:
                        Log.Info(message.text);
                        break;
                    case LogLevel.DEBUG:
                        Log.Debug(message.text);
                        break;
                }
            }
        }
    }
}
