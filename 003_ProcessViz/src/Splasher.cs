/*
 * Keeps one splash window in a static slot that startup code assigns, then shows and closes
 * through this class. Both calls do nothing while the slot is null.
 */
using Microsoft.Practices.Prism;
using System;
using System.Windows;
using System.Windows.Threading;

namespace ProcessViz
{
    /// <summary>
    /// helper class for application's startup.
    /// </summary>
    public static class Splasher
    {
        private static Window mSplash;

        public static Window Splash
        {
            get { return mSplash; }
            set { mSplash = value; }
        }

        /// <summary>
        /// Call this method to show the Splash window.
        /// </summary>
        public static void ShowSplash()
        {
            if (mSplash != null)
            {
                mSplash.Show();
            }
        }

        /// <summary>
        /// call this method to close the spalsh window.
        /// </summary>
        public static void CloseSplash()
        {
            if (mSplash != null)
            {
                mSplash.Close();

                // Disposed only when the window implements IDisposable. The slot still holds the
                // closed window afterwards.
                if (mSplash is IDisposable)
                {
                    (mSplash as IDisposable).Dispose();
                }
            }
        }
    }
}
