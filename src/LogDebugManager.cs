/*
 * Provides a singleton log interface whose every method has an empty body, so calls such as the
 * skills' missing-file errors produce no output.
 */
using UnityEngine;


public class LogDebugManager : SingletonClass<LogDebugManager>
{
    public void LogListShow(string msg)
    {
    }

    public void LogListShowError(string msg)
    {
    }

    public void LogListShowInfo(string msg)
    {
    }

    public void LogListShowWarning(string msg)
    {
    }

    public void LogListShowException(string msg)
    {
    }

    public void LogListShowError(LogErrorMsg error)
    {
    }

    public void LogListShowWarning(LogWarningMsg error, params object[] args)
    {
    }
}
