/*
 * A lazily created singleton that writes to Unity's console only outside PROD builds. For
 * broadcast messages it also keeps the last 20 in memory and raises OnDebugLogEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Entry point for in-app debugging logger
/// </summary>
public class EvleniaLogger
{
    private static EvleniaLogger _instance = null;

    public static EvleniaLogger instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new EvleniaLogger();
                // Debug mode is fixed when the instance is first created, so the build type is
                // read only once.
                _instance.InDebugMode = (Build.Instance.type == Build.BuildTypes.PROD ? false : true);
            }

            return _instance;
        }
    }

    private bool InDebugMode { get; set; }
    
    public event Action<string> OnDebugLogEvent;

    const int NUM_MESSAGES_TO_KEEP = 20;
    public List<string> logLines = new List<string>();

    public void Log(string msg, bool broadcast = false)
    {
        if(InDebugMode)
        {
            Debug.Log(msg);

            if(broadcast)
            {
                // Example: a 21st broadcast is appended, then the oldest entry is removed, leaving
                // 20.
                logLines.Add(msg);

                // remove if we are above our count
                if(logLines.Count > NUM_MESSAGES_TO_KEEP)
                    logLines.RemoveAt(0);

                if(OnDebugLogEvent != null)
                {
                    OnDebugLogEvent(msg);
                }
            }
        }
    }

    // Format and output up to NUM_MESSAGES_TO_KEEP messages
    public string OutputLogs()
    {
        string output = string.Empty;

        // Lists messages newest first, separated by blank lines. Returns an empty string when
        // nothing was broadcast, which is always the case in PROD, where Log skips everything.
        for(int i = logLines.Count - 1; i >= 0; --i)
        {
            output += logLines[i];
            if(i != 0)
                output += "\n\n";
        }

        return output;
    }
}
