using System;
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace Melradex.Shared.SchematicsControls.Tests
{
    internal static class Wait
    {
        /// <summary>
        /// Searches and page fetches finish on worker threads; this waits for their result.
        /// </summary>
        public static void Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }
    }
}
