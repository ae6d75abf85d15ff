/*
 * Checks the two service-date tests of Dongle against a fixed moment instead of the clock.
 */
using System;
using TaldaLia.Device;
using Xunit;

namespace TaldaLia.Tests
{
    public class DongleTests
    {
        private static readonly DateTime probe = new DateTime(2026, 6, 1, 12, 0, 0);

        [Fact]
        public void ServiceDateNearWithinNinetyDaysOrPast()
        {
            Assert.False(Dongle.CheckServiceDateNear(probe.AddDays(95), probe));
            // Exactly 90 days ahead is not near yet; one hour less is.
            Assert.False(Dongle.CheckServiceDateNear(probe.AddDays(90), probe));
            Assert.True(Dongle.CheckServiceDateNear(probe.AddDays(90).AddHours(-1), probe));
            Assert.True(Dongle.CheckServiceDateNear(probe.AddDays(-10), probe));
            // DateTime.MinValue counts as neither near nor expired.
            Assert.False(Dongle.CheckServiceDateNear(DateTime.MinValue, probe));
        }

        [Fact]
        public void ServiceDateExpiredOnlyStrictlyBefore()
        {
            Assert.True(Dongle.CheckServiceDateExpired(probe.AddSeconds(-1), probe));
            // A date equal to the moment is not expired.
            Assert.False(Dongle.CheckServiceDateExpired(probe, probe));
            Assert.False(Dongle.CheckServiceDateExpired(DateTime.MinValue, probe));
        }
    }
}
