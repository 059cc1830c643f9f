// Stand-in for the Android API: just what MainActivity.cs and Resource.Designer.cs use.
using System;

namespace Android.App
{
    public class Activity
    {
        /// <summary>
        /// Empty in this stub; Android's own OnCreate sets up the activity and must be called.
        /// </summary>
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
