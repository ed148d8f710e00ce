/*
 * Defines the analytics contract that a concrete subclass must implement. It covers a session
 * opened with an API key and ended later, logging of events, errors and page views, and switches
 * for user profile and reporting. It has no logic of its own and is disposable.
 */
using System;
using System.Collections;

public abstract class FlurryAgent : IDisposable
{
    public enum Gender
    {
        Male, Female
    }
    public abstract void onStartSession(string apiKey);
    public abstract void onEndSession();
    public abstract void logEvent(string eventId);
    public abstract void logEvent(string eventId, Hashtable parameters);
    public abstract void onError(string errorId, string message, string errorClass);
    public abstract void onPageView();
    public abstract void setUserID(string userId);
    public abstract void setAge(int age);
    public abstract void setGender(Gender gender);
    public abstract void setReportLocation(bool reportLocation);
    public abstract void setCrashReporting(bool enabled);
    public abstract void Dispose();
}
