/*
 * Checks that Version's static edition state stays freeware until OnVersionChanged receives
 * arguments with IsShareware set, and that the e.IsFreeware seen by VersionChanged handlers
 * matches Version.IsFreeware afterwards.
 */
using WPF.Controls;
using Xunit;

namespace AlraVio.Tests
{
    public class EditionTests
    {
        [Fact]
        public void EditionIsFreeUntilTheLicenceCodeReportsShareware()
        {
            Assert.True(Version.IsFreeware);
            bool reported = false;
            Version.VersionChangedEventHandler handler = (s, e) => reported = e.IsFreeware;
            Version.VersionChanged += handler;
            try
            {
                Version.OnVersionChanged(this, new Version.VersionChangedEventArgs());
                Assert.True(reported);
                Assert.True(Version.IsFreeware);

                Version.OnVersionChanged(this, new Version.VersionChangedEventArgs { IsShareware = true });
                Assert.False(reported);
                Assert.False(Version.IsFreeware);
            }
            finally
            {
                Version.VersionChanged -= handler;
                // Raising default arguments again after the handler is removed puts the shared
                // static edition back to freeware for later tests.
                Version.OnVersionChanged(this, new Version.VersionChangedEventArgs());
            }
        }
    }
}
