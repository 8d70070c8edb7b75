/*
 * Gives a fix that brings up the no-chart dialog and recreates that dialog fragment as a rotation
 * would. It then checks that the message text survives and that the button still closes the dialog
 * without any logged error.
 */
using System.Linq;
using Android.StandIn;
using Android.Support.V4.App;
using Android.Widget;
using Teldanor.Tests.App;
using Xunit;

namespace Teldanor.Tests.Dialogs
{
    [Collection("Device")]
    public class NoChartsDialogTests
    {
        [Fact]
        public void DialogMadeAgainAfterARotationKeepsItsTextAndItsButtonsClose()
        {
            using var app = new AppRun();
            Device.GiveFix(10, 10, 5, 45);
            // Single() fails the test if no dialog fragment or more than one is shown.
            Device.Recreate(((FragmentActivity)Device.CurrentActivity).SupportFragmentManager.Fragments.OfType<DialogFragment>().Single());
            Assert.Equal("There is no chart for this position.", app.View<TextView>("txtNoChartsMessage").Text);
            // The handlers stay with the fragment that was shown first.
            app.Tap("btnGoToPositionNS");
            // Dialogs is read under a lock, like Toasts below.
            lock (Device.Dialogs) Assert.Empty(Device.Dialogs);
            Assert.Empty(Device.Errors);
            // The next test starts with no toasts.
            lock (Device.Toasts) Device.Toasts.Clear();
            Device.Describe();
        }
    }
}
