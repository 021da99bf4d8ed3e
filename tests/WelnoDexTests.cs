/*
 * Checks how TrustDeviceItem keeps its checked state and change notifications across two items
 * wrapping separate TrustDevice records.
 */
using System.Collections.Generic;
using TorvoTix;
using WelnoDex.Structure;
using Xunit;

// Only TrustDeviceItem is tested: FreeUpFileList and FreeUpFileItem hold WPF brushes and images, and
// Mono has no PresentationCore to load them.
public class WelnoDexTests
{
    [Fact]
    public void TrustDeviceItemsTellWhenAllAreUnchecked()
    {
        var phone = new TrustDeviceItem(new TrustDevice { DeviceName = "Phone", DeviceMacAddress = "MAC_AABBCCDDEEFF" });
        var tablet = new TrustDeviceItem(new TrustDevice { DeviceName = "Tablet", DeviceMacAddress = "MAC_112233445566" });
        var changed = new List<string>();
        phone.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
        // Nothing has been checked yet, so the shared all-unchecked flag starts out true.
        Assert.True(phone.IsAllUnchecked);

        phone.IsChecked = true;
        tablet.IsChecked = true;
        phone.IsChecked = false;
        // The value is read through the tablet, but it depends on both items, so the flag is
        // shared between instances.
        Assert.False(tablet.IsAllUnchecked);
        tablet.IsChecked = false;
        Assert.True(phone.IsAllUnchecked);
        // Setting the tablet to an unchanged false must leave the flag as it was.
        tablet.IsChecked = false;
        Assert.True(phone.IsAllUnchecked);
        // Only the phone's own two changes show up here, so the tablet's changes don't fire the
        // phone's handler.
        Assert.Equal(new[] { "IsChecked", "IsChecked" }, changed);
    }
}
