// Stand-in for AndroidX.AppCompat.App and AndroidX.Fragment.App: the activity base of Forms
// activities and the fragment transaction that page changes are animated with.
namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Android.App.Activity { }

    /// <summary>One page change; keeps the animation resources set for it.</summary>
    public class FragmentTransaction
    {
        /// <summary>enter, exit, popEnter, popExit animation resource ids (0 = none).</summary>
        public int[] Animations { get; private set; } = new int[4];

        public FragmentTransaction SetCustomAnimations(int enter, int exit) => SetCustomAnimations(enter, exit, 0, 0);

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
        {
            Animations = new[] { enter, exit, popEnter, popExit };
            return this;
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity { }
}
