/*
 * Checks Firebase dependencies on Start and, if they are available, enables analytics once. Setup
 * applies fixed user properties and session timings, then logs a login event. Each other public
 * method logs one event with fixed sample parameters that do not come from game state. The static
 * LogEvent sends a named event without parameters and does not check firebaseInitialized.
 */
using Firebase;
using Firebase.Analytics;
using System;
using UnityEngine;
public class FirebaseAnalytics: MonoBehaviour {

    protected bool firebaseInitialized = false;

    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    // Use this for initialization
    public virtual void Start () {
		// The continuation runs after the async check finishes. Setup happens only when the status
		// is Available; otherwise an error is logged and nothing else runs.
		FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
			dependencyStatus = task.Result;
			if (dependencyStatus == DependencyStatus.Available)
			{
				InitializeFirebase();
			}
			else
			{
				Debug.LogError(
				  "Could not resolve all Firebase dependencies: " + dependencyStatus);
			}
		});
    }

    private void InitializeFirebase()
	{
		// The flag makes a second call return without repeating setup or logging another login.
		if (firebaseInitialized)
		{
			return;
		}
		Debug.Log("Enabling data collection.");
		Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

		Debug.Log("Set user properties.");
		// Set the user's sign up method.
		Firebase.Analytics.FirebaseAnalytics.SetUserProperty(
		  Firebase.Analytics.FirebaseAnalytics.UserPropertySignUpMethod,
		  "Google");
		// Set the user ID.
		Firebase.Analytics.FirebaseAnalytics.SetUserId("UserId");

		// Set default session duration values.
		Firebase.Analytics.FirebaseAnalytics.SetMinimumSessionDuration(new TimeSpan(0, 0, 10));
		// A session must last at least 10 seconds to count, and 30 minutes of inactivity ends it.
		Firebase.Analytics.FirebaseAnalytics.SetSessionTimeoutDuration(new TimeSpan(0, 30, 0));

        firebaseInitialized = true;
        // The login event is logged only after setup has finished.
        AnalyticsLogin();
    }

    private void OnDestroy()
    {

    }
    public void AnalyticsLogin() {
        Debug.Log("Logging a login event.");
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLogin);
    }

    public void AnalyticsProgress() {
        Debug.Log("Logging a progress event.");
        // The values sent are fixed: progress 0.4 here, score 42 below, and level 5 in
        // AnalyticsLevelUp.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("progress", "percent", 0.4f);
    }

    public void AnalyticsScore() {
        Debug.Log("Logging a post-score event.");
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventPostScore, Firebase.Analytics.FirebaseAnalytics.ParameterScore, 42);
    }
    
    public void AnalyticsGroupJoin() {
        Debug.Log("Logging a group join event.");
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventJoinGroup, Firebase.Analytics.FirebaseAnalytics.ParameterGroupId, "spoon_welders");
    }

    public void AnalyticsLevelUp() {
        Debug.Log("Logging a level up event.");
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLevelUp,
        new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, 5L),
        new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterCharacter, "mrspoon"),
        new Parameter("hit_accuracy", 3.14f));
    }

    /// <summary>
    /// Static, so callers need no instance of this component.
    /// </summary>
    static public void LogEvent(string name){
        Firebase.Analytics.FirebaseAnalytics.LogEvent(name);
    }

}
