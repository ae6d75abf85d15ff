/*
 * Holds a dongle's licence level, software version, serial number, service date and attached
 * configuration, and turns the licence level into yes/no answers for individual features.
 * IsTestSystem and each LicenceCheck property is a fixed switch over Licence, so the answers
 * change as soon as Licence is set, and any value outside the twelve dongle and test-system
 * members gets false. The setters for licence, version, serial number, service date and
 * configuration raise ChangedEvent. Changes reported by the attached configuration are forwarded
 * through the same event, so a listener needs only one subscription. Two static helpers compare a
 * service date with a probe date and treat DateTime.MinValue as no date.
 */
using System;


namespace TaldaLia.Device
{
    /// <summary>
    /// A new Dongle starts with Licence set to LicenceUnknown and no configuration, so until a
    /// caller assigns Licence every LicenceCheck property and IsTestSystem return false.
    /// </summary>
    public class Dongle
    {
        /// <summary>
        /// Handlers receive the Dongle that changed, so one handler can serve several instances and
        /// read the new values from the argument.
        /// </summary>
        public delegate void ChangedDelegate(Dongle dongle);

        /// <summary>
        /// Raised by TriggerChanged after a notifying setter has stored its value, or when the
        /// attached DongleConfig reports a change. It does not say which value changed, so handlers
        /// re-read whatever they depend on.
        /// </summary>
        public event ChangedDelegate ChangedEvent;

        /// <summary>
        /// The uint base is needed because several constants, such as 0xad71f9c7 and 0x9fa47cd1,
        /// are above int.MaxValue and would not fit the default int base. Every permission switch
        /// below lists the twelve dongle and test-system members by name, so a member added here is
        /// refused by every switch until a case for it is written.
        /// </summary>
        public enum LicenceTypes : uint
        {
            DealerDongle = 0x5189a6b1,
            DealerTestSystem = 0x43746ce1,
            OrganizationDongle = 0x41f17090,
            OrganizationTestSystem = 0x363fcd12,
            OrganizationPlusDongle = 0x37efd219,
            OrganizationPlusTestSystem = 0x29bcdf43,
            ServiceDongle = 0xad71f9c7,
            ServiceTestSystem = 0x7823cd83,
            ProductionDongle = 0x9fa47cd1,
            ProductionTestSystem = 0xab12652c,
            DevelopmentDongle = 0x35a61f09,
            DevelopmentTestSystem = 0x734fa612,
            /// <summary>
            /// Starting value of the licence field. No switch has a case for it, so it reaches the
            /// default branch and yields false everywhere.
            /// </summary>
            LicenceUnknown = 0xdeadbeef,
            // Licence-file levels (LicenseFromLicFile). No dongle reports them and no case below
            // names them, so they are denied everywhere.
            Development,
            /// <summary>
            /// Organization and the other members without an initializer each take the value one
            /// above the member before it, so these four follow on from LicenceUnknown in
            /// declaration order.
            /// </summary>
            Organization,
            OrganizationPlus,
            Service
        }

        /// <summary>
        /// Every switch reads this through the Licence property. Starting at LicenceUnknown keeps
        /// all permissions refused until a real level is assigned.
        /// </summary>
        private LicenceTypes licence = LicenceTypes.LicenceUnknown;
        private SwVersion swVersion;
        private string dongleSerialNb = "";
        /// <summary>
        /// DateTime.MinValue marks that no service date is known. CheckServiceDateNear and
        /// CheckServiceDateExpired both return false for it.
        /// </summary>
        private DateTime dongleServiceDate = DateTime.MinValue;
        /// <summary>
        /// While this is non-null, this Dongle is subscribed to the object's ChangedEvent through
        /// changedDelegate. After construction only the Configuration setter changes the field, so
        /// the field and the subscription stay in step.
        /// </summary>
        private DongleConfig configuration;
        /// <summary>
        /// Created once in the constructor and used for both += and -= in the Configuration setter,
        /// so the handler removed from an old configuration is the same instance that was added to
        /// it.
        /// </summary>
        private DeviceConfig.ChangedDelegate changedDelegate;

        /// <summary>
        /// Plain flag behind IsUSBStickDongle. Changing it raises no ChangedEvent.
        /// </summary>
        private bool isUSBStickDongle;

        /// <summary>
        /// Builds the forwarding delegate here so that it exists before Configuration is first
        /// assigned. The other fields keep the starting values given at their declarations.
        /// </summary>
        public Dongle()
        {
            configuration = null;
            changedDelegate = new DeviceConfig.ChangedDelegate(OnChangedHandler);
            isUSBStickDongle = false;
        }

        /// <summary>
        /// Returns true when the service date is less than 90 whole days after probeDate. A date
        /// that has already passed also gives true, because the difference is then negative. With
        /// probeDate fixed: a serviceDate 30 days later gives 30, true; 100 days later gives 100,
        /// false; 10 days earlier gives -10, true.
        /// </summary>
        public static bool CheckServiceDateNear(DateTime serviceDate, DateTime probeDate)
        {
            // MinValue stands for no known date and is answered with false before any subtraction
            // takes place.
            if (serviceDate == DateTime.MinValue)
            {
                return false;
            }

            // Subtracting the probe date from the service date makes future service dates positive
            // and past ones negative.
            TimeSpan difference = serviceDate - probeDate;

            // TimeSpan.Days drops the partial day and truncates toward zero. So 89 days 23 hours
            // gives 89 and counts as near; exactly 90 days gives 90 and does not; minus 5 hours
            // gives 0 and counts as near.
            return difference.Days < 90;
        }

        /// <summary>
        /// True only when serviceDate lies strictly before probeDate, compared to the tick
        /// including the time of day. Equal timestamps are not expired, and a serviceDate of
        /// MinValue gives false instead of counting as long expired.
        /// </summary>
        public static bool CheckServiceDateExpired(DateTime serviceDate, DateTime probeDate)
        {
            if (serviceDate == DateTime.MinValue)
            {
                return false;
            }

            // For a past date both this method and CheckServiceDateNear return true, so a caller
            // that keeps the two states apart has to test for expiry first.
            return serviceDate < probeDate;
        }

        /// <summary>
        /// The one place that raises ChangedEvent. Each notifying setter calls it after storing its
        /// value, and OnChangedHandler calls it too.
        /// </summary>
        private void TriggerChanged()
        {
            // With no subscribers the event field is null and invoking it would throw a
            // NullReferenceException, so the call is skipped.
            if (ChangedEvent != null)
            {
                ChangedEvent(this);
            }
        }

        /// <summary>
        /// Has the parameterless shape of DeviceConfig.ChangedDelegate. It turns a change in the
        /// attached configuration into a ChangedEvent that carries this Dongle.
        /// </summary>
        private void OnChangedHandler()
        {
            TriggerChanged();
        }

        /// <summary>
        /// Unlike the other settable values, assigning Type raises no ChangedEvent.
        /// </summary>
        public DeviceType Type { get; set; }

        /// <summary>
        /// The level of a validated licence file. It stays LicenceUnknown: no licence file can be
        /// validated in this build.
        /// </summary>
        public LicenceTypes LicenseFromLicFile { get; } = LicenceTypes.LicenceUnknown;

        /// <summary>
        /// IsTestSystem and every LicenceCheck getter switch on this property, so one assignment
        /// changes all the permission answers at once.
        /// </summary>
        public LicenceTypes Licence
        {
            get
            {
                return licence;
            }
            set
            {
                // The value is stored before the event is raised, so handlers that read Licence or
                // a LicenceCheck property see the new level. The event fires on every assignment,
                // even when the same level is assigned again.
                licence = value;
                TriggerChanged();
            }
        }

        /// <summary>
        /// True only for the six TestSystem members. The six Dongle members, LicenceUnknown, the
        /// licence-file levels and any other value give false.
        /// </summary>
        public bool IsTestSystem
        {
            get
            {
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                    case LicenceTypes.OrganizationDongle:
                    case LicenceTypes.OrganizationPlusDongle:
                    case LicenceTypes.ServiceDongle:
                    case LicenceTypes.ProductionDongle:
                    case LicenceTypes.DevelopmentDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                    case LicenceTypes.OrganizationTestSystem:
                    case LicenceTypes.OrganizationPlusTestSystem:
                    case LicenceTypes.ServiceTestSystem:
                    case LicenceTypes.ProductionTestSystem:
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    // Catches LicenceUnknown, the four licence-file levels, and any uint cast to
                    // LicenceTypes that matches no member.
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Stores the value and then raises ChangedEvent, also when the assigned value equals the
        /// current one.
        /// </summary>
        public SwVersion DongleSwVersion
        {
            get
            {
                return swVersion;
            }
            set
            {
                swVersion = value;
                TriggerChanged();
            }
        }

        /// <summary>
        /// Stores the string as given, with no check, and then raises ChangedEvent.
        /// </summary>
        public string DongleSerialNb
        {
            get
            {
                return dongleSerialNb;
            }
            set
            {
                dongleSerialNb = value;
                TriggerChanged();
            }
        }

        /// <summary>
        /// Assigning DateTime.MinValue puts the dongle back in the no-date state, which both static
        /// service-date checks answer with false.
        /// </summary>
        public DateTime DongleServiceDate
        {
            get
            {
                return dongleServiceDate;
            }
            set
            {
                dongleServiceDate = value;
                TriggerChanged();
            }
        }

        /// <summary>
        /// Attaching a configuration subscribes this Dongle to it, so the configuration's changes
        /// come out as this Dongle's ChangedEvent. Assigning null only detaches the old one.
        /// </summary>
        public DongleConfig Configuration
        {
            get
            {
                return configuration;
            }
            set
            {
                // The old configuration is unsubscribed before the field is replaced, so a
                // replaced configuration no longer triggers this Dongle's event. Assigning the
                // same object again removes the handler and adds it back, so it stays subscribed
                // exactly once.
                if (configuration != null)
                {
                    configuration.ChangedEvent -= changedDelegate;
                }
                configuration = value;
                if (configuration != null)
                {
                    // Subscribing after the field is set means every change the new configuration
                    // reports from now on is forwarded.
                    configuration.ChangedEvent += changedDelegate;
                }
                // Raised for every assignment, including null and the object already attached.
                TriggerChanged();
            }
        }

        /// <summary>
        /// Granted to every test system and to the Production and Development dongles. The Dealer,
        /// Organization, OrganizationPlus and Service dongles are refused, although their test
        /// systems are allowed; for example, ServiceDongle gives false while ServiceTestSystem
        /// gives true.
        /// </summary>
        public bool LicenceCheckChangeServiceDate
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    // The first case where a test system is granted what its dongle is refused;
                    // the Organization, OrganizationPlus and Service pairs below follow the same
                    // split.
                    case LicenceTypes.DealerTestSystem:
                        return true;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return true;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted to the Service, Production and Development levels, dongle and test system alike.
        /// Dealer, Organization and OrganizationPlus are refused.
        /// </summary>
        public bool LicenceCheckDeleteVitalHistory
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    // Service is the lowest level granted in this table.
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Grants exactly the same set as LicenceCheckDeleteVitalHistory: Service, Production and
        /// Development, dongle and test system. The two are separate switches, so a change to one
        /// is not carried over to the other.
        /// </summary>
        public bool LicenceCheckChangeWarrentyDate
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Narrower than deleting vital history: only the Production and Development levels are
        /// granted, dongle and test system.
        /// </summary>
        public bool LicenceCheckDeleteServiceHistory
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    // Service may delete vital history but is refused here.
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return false;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Refused only to the two Dealer members. Organization and every level after it are
        /// granted, both dongle and test system.
        /// </summary>
        public bool LicenceCheckChangeInventoryDesignation
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    // Organization is the first level granted; every case from here on returns
                    // true.
                    case LicenceTypes.OrganizationDongle:
                        return true;
                    case LicenceTypes.OrganizationTestSystem:
                        return true;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Service, Production and Development are granted, dongle and test system. The Dealer,
        /// Organization and OrganizationPlus levels are refused.
        /// </summary>
        public bool LicenceCheckShowManufactoringDate
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    // Service is the first level granted in this table.
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Same set as LicenceCheckChangeInventoryDesignation: every named member except the two
        /// Dealer ones.
        /// </summary>
        public bool LicenceCheckShowOperatingDuration
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return true;
                    case LicenceTypes.OrganizationTestSystem:
                        return true;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted only to three test systems: ServiceTestSystem, ProductionTestSystem and
        /// DevelopmentTestSystem. Every dongle is refused, Production and Development included, so
        /// the answer depends both on the level and on whether the licence is a test system.
        /// </summary>
        public bool LicenceCheckShowOperatingProcedure
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    // ProductionDongle is refused although ProductionTestSystem is granted; the
                    // Development pair below splits the same way.
                    case LicenceTypes.ProductionDongle:
                        return false;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return false;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Only Production and Development, dongle and test system, are granted. Service and every
        /// level before it are refused.
        /// </summary>
        public bool LicenceCheckLimitEditor
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return false;
                    // Production is the first level granted here.
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Depends only on whether the licence is a test system: all six TestSystem members give
        /// true and all six Dongle members give false. For every value it therefore returns the
        /// same as IsTestSystem, and changing one of the two switches alone would make them differ.
        /// </summary>
        public bool LicenceCheckFunctionTest
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return true;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return true;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return false;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return false;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Only ProductionTestSystem and DevelopmentTestSystem are granted. Both also pass
        /// LicenceCheckFunctionTest, so no licence is allowed to show values without also being
        /// allowed the function test.
        /// </summary>
        public bool LicenceCheckShowValueInFunctionTest
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return false;
                    case LicenceTypes.ProductionDongle:
                        return false;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return false;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Refused to the Dealer members only. From Organization onward, in the enum's declaration
        /// order, both dongle and test system are granted.
        /// </summary>
        public bool LicenceCheckPictureDownload
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return true;
                    case LicenceTypes.OrganizationTestSystem:
                        return true;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// The narrowest table: DevelopmentDongle and DevelopmentTestSystem are the only grants,
        /// and Production is refused.
        /// </summary>
        public bool LicenceCheckFirmwareDowngrade
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return false;
                    case LicenceTypes.ProductionDongle:
                        return false;
                    case LicenceTypes.ProductionTestSystem:
                        return false;
                    // Development is the only level granted.
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from OrganizationPlus onward in the enum's declaration order: OrganizationPlus,
        /// Service, Production and Development, dongle and test system. Dealer and Organization are
        /// refused.
        /// </summary>
        public bool LicenceCheckAutoConfiguration
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    // OrganizationPlus is the first level granted here.
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from Organization onward and refused to Dealer. Its ShowHide companion starts
        /// one level later, at OrganizationPlus, so an Organization licence may use search mode but
        /// gets false from LicenceCheckSearchModeShowHide.
        /// </summary>
        public bool LicenceCheckSearchMode
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return true;
                    case LicenceTypes.OrganizationTestSystem:
                        return true;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from OrganizationPlus onward. Dealer and Organization, dongle and test system,
        /// are refused.
        /// </summary>
        public bool LicenceCheckSearchModeShowHide
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from OrganizationPlus onward, the same set as its ShowHide companion, unlike the
        /// search-mode pair where the feature starts one level earlier.
        /// </summary>
        public bool LicenceCheckAnalogModeExtended
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Same table as LicenceCheckAnalogModeExtended. It is a separate switch, so keeping the
        /// two equal means editing both.
        /// </summary>
        public bool LicenceCheckAnalogModeExtendedShowHide
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from Organization onward. Its ShowHide companion starts at OrganizationPlus, so
        /// Organization licences get the tone but false from LicenceCheckAnalogToneShowHide.
        /// </summary>
        public bool LicenceCheckAnalogTone
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return true;
                    case LicenceTypes.OrganizationTestSystem:
                        return true;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Refused to Dealer and Organization and granted from OrganizationPlus onward, dongle and
        /// test system alike.
        /// </summary>
        public bool LicenceCheckAnalogToneShowHide
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from Organization onward, one level earlier than
        /// LicenceCheckGroupTestTypeShowHide; this is the same split as for search mode and analog
        /// tone.
        /// </summary>
        public bool LicenceCheckGroupTestType
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return true;
                    case LicenceTypes.OrganizationTestSystem:
                        return true;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from OrganizationPlus onward. OrganizationDongle and OrganizationTestSystem get
        /// false here even though LicenceCheckGroupTestType grants them.
        /// </summary>
        public bool LicenceCheckGroupTestTypeShowHide
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from OrganizationPlus onward. Dealer and Organization licences, and any unnamed
        /// value, get false.
        /// </summary>
        public bool LicenceCheckNoAutoRevertInMotion
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from OrganizationPlus onward, the same set as its ShowHide companion.
        /// </summary>
        public bool LicenceCheckVitalDataExtended
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Same table as LicenceCheckVitalDataExtended, held in a separate switch.
        /// </summary>
        public bool LicenceCheckVitalDataExtendedShowHide
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from OrganizationPlus onward. It is a separate table from
        /// LicenceCheckGroupTestTypeShowHide, although both grant the same set.
        /// </summary>
        public bool LicenceCheckGroupTestShowHide
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted from OrganizationPlus onward, dongle and test system alike. Dealer and
        /// Organization are refused.
        /// </summary>
        public bool LicenceCheckDarkMode
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Same grants as LicenceCheckDarkMode: the OrganizationPlus, Service, Production and
        /// Development levels.
        /// </summary>
        public bool LicenceCheckSilentMode
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Unlike most ShowHide checks, this one starts at Organization: only the two Dealer
        /// members and unnamed values are refused.
        /// </summary>
        public bool LicenceCheckMenuShowHide
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return true;
                    case LicenceTypes.OrganizationTestSystem:
                        return true;
                    case LicenceTypes.OrganizationPlusDongle:
                        return true;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return true;
                    case LicenceTypes.ServiceDongle:
                        return true;
                    case LicenceTypes.ServiceTestSystem:
                        return true;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Granted only to the Production and Development levels, dongle and test system. Service
        /// and every level before it are refused.
        /// </summary>
        public bool LicenceCheckShowBuildInfo
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return false;
                    // Production is the first level granted here.
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Same grants as LicenceCheckShowBuildInfo: the Production and Development levels only.
        /// </summary>
        public bool LicenceCheckShowBootloaderInfo
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return false;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Production and Development levels only, matching the build-info and bootloader-info
        /// checks.
        /// </summary>
        public bool LicenceCheckShowControllerInfo
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return false;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Same four grants as the build, bootloader and controller info checks; every other value,
        /// unknown licences included, gives false.
        /// </summary>
        public bool LicenceCheckShowProductionWarning
        {
            get
            {
                // NOTE: Action allowed by license
                switch (Licence)
                {
                    case LicenceTypes.DealerDongle:
                        return false;
                    case LicenceTypes.DealerTestSystem:
                        return false;
                    case LicenceTypes.OrganizationDongle:
                        return false;
                    case LicenceTypes.OrganizationTestSystem:
                        return false;
                    case LicenceTypes.OrganizationPlusDongle:
                        return false;
                    case LicenceTypes.OrganizationPlusTestSystem:
                        return false;
                    case LicenceTypes.ServiceDongle:
                        return false;
                    case LicenceTypes.ServiceTestSystem:
                        return false;
                    case LicenceTypes.ProductionDongle:
                        return true;
                    case LicenceTypes.ProductionTestSystem:
                        return true;
                    case LicenceTypes.DevelopmentDongle:
                        return true;
                    case LicenceTypes.DevelopmentTestSystem:
                        return true;
                    default:
                        return false;  // unknown
                }
            }
        }

        /// <summary>
        /// Reads and writes isUSBStickDongle directly. It plays no part in any licence check and
        /// raises no ChangedEvent.
        /// </summary>
        public bool IsUSBStickDongle
        {
            get { return isUSBStickDongle; }
            set { isUSBStickDongle = value; }
        }
    }
}
