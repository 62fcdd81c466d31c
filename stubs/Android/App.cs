// Stand-in for Android.App and the phone's main thread: activities with their lifecycle, the
// application context, and the state of the phone that the device program (stubs/Device) shows.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : ContextWrapper
    {
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        public virtual void OnBackPressed() => Finish();

        public void Finish()
        {
            IsFinishing = true;
            MainThread.Post(() =>
            {
                if (!PhoneState.Activities.Remove(this)) return;
                OnPause();
            });
        }

        /// <summary>Creates the activity named by the intent and runs it up to resumed, as the
        /// system does after the caller's callback returns.</summary>
        internal static void Launch(Intent intent) => MainThread.Post(() =>
        {
            var top = PhoneState.Activities.Count > 0 ? PhoneState.Activities[PhoneState.Activities.Count - 1] : null;
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            PhoneState.Activities.Add(activity);
            if (top != null && !top.IsFinishing) { top.OnPause(); }
            activity.OnCreate(null); activity.OnStart(); activity.OnResume();
        });
    }

    public class Application : ContextWrapper
    {
        public static Context Context { get; } = new Application();
    }

    /// <summary>The phone around the app: screen, data folder, and what it shows besides pages.</summary>
    public static class PhoneState
    {
        public static string DataDir { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "galtevio-phone");
        public static float Density { get; set; } = 2.75f;
        public static int WidthPixels { get; set; } = 1080;
        public static int HeightPixels { get; set; } = 2340;
        public static int SdkInt { get; set; } = 30;
        public static readonly List<Activity> Activities = new List<Activity>();
        /// <summary>Toasts shown, oldest first.</summary>
        public static readonly List<string> Toasts = new List<string>();
        /// <summary>Uris handed to other apps (ActionView intents).</summary>
        public static readonly List<string> OpenedUris = new List<string>();
        /// <summary>Open dialogs (Xamarin.Forms AlertArguments / ActionSheetArguments), newest last.</summary>
        public static readonly List<object> Dialogs = new List<object>();
        /// <summary>Exceptions that escaped a main-thread callback (an app crash on a phone).</summary>
        public static readonly List<Exception> Crashes = new List<Exception>();
        public static void Launch(Type activity) => Activity.Launch(new Intent(Application.Context, activity));
    }

    /// <summary>The phone's UI thread: one thread running a queue of callbacks. Animation frames
    /// are told apart so that a looping animation does not keep the phone from being idle.</summary>
    public static class MainThread
    {
        const int LoopMs = 2000;
        static readonly BlockingCollection<(Action action, bool tick)> queue = new BlockingCollection<(Action, bool)>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static Thread thread;
        static int pending;
        static long last, lastTick, tickingSince = -1;

        public static bool IsCurrent => Thread.CurrentThread == thread;

        public static void Post(Action action) => Enqueue(action, false);

        /// <summary>An animation frame.</summary>
        internal static void PostTick(Action action) => Enqueue(action, true);

        /// <summary>Whether the animation ticker is running (set by it on the main thread).</summary>
        internal static bool Ticking { set => tickingSince = value ? clock.ElapsedMilliseconds : -1; }

        static void Enqueue(Action action, bool tick)
        {
            Start();
            if (!tick) { Interlocked.Increment(ref pending); Interlocked.Exchange(ref last, clock.ElapsedMilliseconds); }
            queue.Add((action, tick));
        }

        static void Start()
        {
            lock (queue)
            {
                if (thread != null) return;
                thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                thread.Start();
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new Looper());
            foreach (var (action, tick) in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { lock (PhoneState.Crashes) PhoneState.Crashes.Add(e); }
                finally
                {
                    if (tick) Interlocked.Exchange(ref lastTick, clock.ElapsedMilliseconds);
                    else { Interlocked.Exchange(ref last, clock.ElapsedMilliseconds); Interlocked.Decrement(ref pending); }
                }
            }
        }

        /// <summary>Waits until nothing but a looping animation (one that has run over 2 s) has
        /// run on the main thread for quietMs; false on timeout.</summary>
        public static bool WaitIdle(int quietMs = 200, int timeoutMs = 10000)
        {
            var end = clock.ElapsedMilliseconds + timeoutMs;
            while (clock.ElapsedMilliseconds < end)
            {
                var now = clock.ElapsedMilliseconds;
                var since = Interlocked.Read(ref tickingSince);
                var animating = since >= 0 ? now - since < LoopMs : now - Interlocked.Read(ref lastTick) < quietMs;
                if (Volatile.Read(ref pending) == 0 && now - Interlocked.Read(ref last) >= quietMs && !animating) return true;
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>Runs func on the main thread and returns its result.</summary>
        public static T Invoke<T>(Func<T> func)
        {
            if (IsCurrent) return func();
            T result = default; Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { result = func(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) throw error;
            return result;
        }

        sealed class Looper : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThread.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke<object>(() => { d(state); return null; });
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
