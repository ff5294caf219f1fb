// Stand-in for the Firebase SDK (namespaces Firebase and Firebase.Analytics): the dependency check
// answers Available, and every analytics call records its event or setting with its parameters by
// printing it.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase
{
    /// <summary>
    /// CheckAndFixDependenciesAsync returns an already completed task that holds Available, so a
    /// continuation on it runs at once and UnavailableOther never comes back, whereas the Firebase
    /// SDK checks the device and can report other states.
    /// </summary>
    public enum DependencyStatus
    {
        Available,
        UnavailableOther,
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;
        public Parameter(string name, long value) { text = name + "=" + value; }
        public Parameter(string name, string value) { text = name + "=" + value; }
        public Parameter(string name, double value) { text = name + "=" + value; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string EventPostScore = "post_score";
        public const string EventJoinGroup = "join_group";
        public const string EventLevelUp = "level_up";
        public const string ParameterScore = "score";
        public const string ParameterGroupId = "group_id";
        public const string ParameterLevel = "level";
        public const string ParameterCharacter = "character";
        public const string UserPropertySignUpMethod = "sign_up_method";

        static void Record(string what) { Console.WriteLine("analytics: " + what); }

        public static void LogEvent(string name) { Record(name); }
        public static void LogEvent(string name, string parameterName, double parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, int parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, params Parameter[] parameters) { Record(name + " " + string.Join(" ", parameters.Select(p => p.text))); }
        public static void SetAnalyticsCollectionEnabled(bool enabled) { Record("collection enabled=" + enabled); }
        public static void SetUserProperty(string name, string property) { Record("user property " + name + "=" + property); }
        public static void SetUserId(string userId) { Record("user id=" + userId); }
        public static void SetMinimumSessionDuration(TimeSpan timeSpan) { Record("minimum session=" + timeSpan); }
        public static void SetSessionTimeoutDuration(TimeSpan timeSpan) { Record("session timeout=" + timeSpan); }
    }
}
