// Stand-in for the phone's launcher, compiled into the Android head, which has no Main of its own
// on a phone: finds the [Activity(MainLauncher = true)] class and calls its OnCreate, as a tap on
// the app's icon does.
using System;
using System.Linq;
using System.Reflection;

namespace Android.App
{
    public static class Launcher
    {
        public static void Main()
        {
            Start();
        }

        public static Activity Start()
        {
            var type = typeof(Launcher).Assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            type.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });
            return activity;
        }
    }
}
