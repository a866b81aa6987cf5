/*
 * Forwards Unity assert, error and exception messages, with their stack traces, to EvleniaLogger;
 * in PROD builds the log callback is never registered.
 */
using UnityEngine;
using System;

public class AssertLogger : MonoBehaviour {  

    void Start() {
        if (Build.Instance.type != Build.BuildTypes.PROD) {
            Application.RegisterLogCallback(HandleLogCallback);
        }
    }

    void HandleLogCallback(string logString, string stackTrace, LogType logType) {
        if ( logType == LogType.Assert || logType == LogType.Error || logType == LogType.Exception) {
            EvleniaLogger.instance.Log(logString + "\n" + stackTrace, true);
        }
    }
}
