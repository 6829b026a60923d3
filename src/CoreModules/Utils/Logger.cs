/*
 * Thin wrappers over Unity's Debug log; LogException writes the exception as an error with its
 * source in brackets first, as "[Source] ...".
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Logger
{
    public static void Log(string message) => Debug.Log(message);
    public static void LogError(string message) => Debug.LogError(message);
    public static void LogError(string message, Object context) => Debug.LogError(message, context);
    public static void LogException(Exception exception, string source) => Debug.LogError($"[{source}] {exception}");
}
