// Stand-in for the Facebook SDK (Facebook.Unity): Init marks the SDK initialised and calls back;
// ActivateApp records the activation by printing it.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Console.WriteLine("facebook: initialised");
            onInitComplete();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("facebook: app activated");
        }
    }
}
