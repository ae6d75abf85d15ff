/*
 * Keeps a list of LimitSet entries, each identified by tester model, device model, hardware index
 * and software major/minor version, and stores them with two file-wide settings in a DES-encrypted
 * XML file. Save walks the list and writes a fixed layout: a General section holding the file
 * version and checkup interval, then one LimitSet element per entry with four identifying
 * attributes and one child group per measured quantity. Load decrypts that layout and reads it
 * node by node. It uses element depth to track which group and which leaf element the current text
 * belongs to, and appends each finished LimitSet to the list. Find returns the first entry whose
 * identifying values all match. Load and Save share the one key and IV set in the constructor, so
 * Load can read a file from Save only while that constant is unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using log4net;
using TaldaLia.Device;

namespace TaldaLia.Predefines
{
    /// <summary>
    /// List of limits.
    /// </summary>
    public class LimitSetList : List<LimitSet>
    {
        #region Constants
        /// <summary>
        /// Encryption decryption key.
        /// </summary>
        private const string desCryptoKey = "DESKEY00"; // 8 byte;
        #endregion

        #region Locals
        /// <summary>
        /// Created once per list and used by both Load and Save. Each call builds its own decryptor
        /// or encryptor from it, so the key and IV set in the constructor apply to every file this
        /// instance reads or writes.
        /// </summary>
        private readonly DESCryptoServiceProvider desCryptoServiceProvider;
        #endregion

        #region Init
        /// <summary>
        /// Constructor.
        /// </summary>
        public LimitSetList()
        {
            desCryptoServiceProvider = new DESCryptoServiceProvider();
            // DES takes a 64-bit key, so the constant must stay exactly eight ASCII characters.
            // Any other length makes this assignment throw, and the list can no longer be
            // constructed. Changing the characters but keeping the length still leaves files
            // written with the old value unreadable by Load.
            desCryptoServiceProvider.Key = Encoding.ASCII.GetBytes(desCryptoKey);
            // The same eight bytes serve as the initialization vector, which matches the 8-byte
            // DES block. The encryptor and the decryptor must see the same IV, or the first
            // decrypted block comes out garbled and the XML reader fails at once.
            desCryptoServiceProvider.IV = Encoding.ASCII.GetBytes(desCryptoKey);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets/sets test adapter checkup interval.
        /// </summary>
        public int TestAdapterCheckupInterval { get; set; }

        /// <summary>
        /// Gets/sets file format version.
        /// </summary>
        public int FileVersion { get; set; }
        #endregion

        #region Publics
        /// <summary>
        /// Find the limit set for tester model, device model, hardware index and software version.
        /// </summary>
        public LimitSet Find(TesterModel testerModel, DeviceModel model, int hwIndex, int swMajor, int swMinor)
        {
            // Linear scan in list order. When several entries share the same five identifying
            // values, the one added first wins; after Load, that is the one appearing earliest in
            // the file.
            foreach (LimitSet limitSet in this)
            {
                // All five values must match exactly. For example, a call with hwIndex 2, swMajor
                // 3, swMinor 12 matches an entry loaded with hardware index attribute "2" and
                // software attribute "3.12", provided the two models match too. Entries created by
                // Load always have HwVersion and SwVersion set before they are added.
                if ((limitSet.TesterModel == testerModel) && (limitSet.Model == model) &&
                    (limitSet.HwVersion.HwIndex == hwIndex) &&
                    (limitSet.SwVersion.Major == swMajor) && (limitSet.SwVersion.Minor == swMinor))
                {
                    return limitSet;
                }
            }
            // Null when nothing matches, including on an empty list, so callers must check the
            // result before using it.
            return null;
        }

        /// <summary>
        /// Load the predefine limits.
        /// </summary>
        public bool Load(string filename)
        {
            // Holds the name of the depth-2 element being read, i.e. the group such as Environment
            // or Current. It returns to "None" when the reader leaves the group, so text outside
            // any recognized group matches no case in the switch below.
            String currentXmlFieldGroup = "None";
            // Holds the name of the current leaf element (Min, Max, MeasureTime and so on). The
            // value arrives as a separate text node on a later Read call, which is why the name
            // has to be remembered between iterations.
            String currentXmlElementName = "None";
            // Set only when a LimitSet start tag is read. If a group that writes into it, such as
            // Device, appears before the first LimitSet, the null reference throws and Load ends
            // with false.
            LimitSet currentLimitSet = null;
            try
            {
                // Opened read-only. FileMode.Open throws for a missing file, and the catch below
                // turns that into a false result.
                var encryptedStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                ICryptoTransform transform1 = desCryptoServiceProvider.CreateDecryptor();
                // The XML reader pulls its bytes straight through the decrypting stream, so the
                // plain text is never written to disk. A wrong key or a damaged file shows up as
                // an exception from Read, which the catch below turns into a false result.
                XmlTextReader xmlTextReader = new XmlTextReader(new CryptoStream(encryptedStream, transform1, CryptoStreamMode.Read));
                // With no resolver set, external DTDs or entities referenced by the file are not
                // fetched.
                xmlTextReader.XmlResolver = null;
                // Each Read advances one node, including whitespace, comments, end tags and text.
                // Save's layout puts DATA at depth 0, General and LimitSet at depth 1, groups at
                // depth 2, leaf elements at depth 3 and their text at depth 4. The depth branches
                // first update the tracked context, and the switch then acts on text nodes using
                // that context.
                while (xmlTextReader.Read())
                {
                    // At depth 1 only LimitSet start and end tags do anything. The General tags
                    // pass through, and the File and GoldenDevice groups beneath General are
                    // handled like any other depth-2 group.
                    if (xmlTextReader.Depth == 1)
                    {
                        if (xmlTextReader.NodeType == XmlNodeType.Element)
                        {
                            if (xmlTextReader.Name == "LimitSet") // LimitSet
                            {
                                // A new LimitSet begins at each start tag. Every value parsed
                                // afterwards goes into it until the next start tag replaces it.
                                currentLimitSet = new LimitSet();
                                // Attributes are read by position, not by name, so the file must
                                // list hardware version, software version, model and tester model
                                // in that order, as Save writes them. With two or three attributes
                                // only the first two are used. Any other count rejects the whole
                                // file.
                                if ((xmlTextReader.AttributeCount == 2) || (xmlTextReader.AttributeCount == 3) || (xmlTextReader.AttributeCount == 4))
                                {
                                    // Convert.ToInt32 throws on text that is not an integer, for
                                    // example an empty attribute. That ends the load with false.
                                    int hwIndex = Convert.ToInt32(xmlTextReader.GetAttribute(0));
                                    currentLimitSet.HwVersion = new BeaconHwVersion(hwIndex);
                                    // Splits on either a dot or a comma, so "3.12" and "3,12" both
                                    // give the parts "3" and "12". A value with no separator
                                    // yields a single part, so indexing the second part throws and
                                    // the load fails.
                                    string[] swStr = xmlTextReader.GetAttribute(1).Split(new char[] { '.', ',' });
                                    // ushort.Parse accepts only 0..65535. "3.12" gives major 3 and
                                    // minor 12, and anything past the second part, as in "3.12.1",
                                    // is ignored.
                                    currentLimitSet.SwVersion = new SwVersion(ushort.Parse(swStr[0]), ushort.Parse(swStr[1]));
                                    // Only the four-attribute form carries the device model and
                                    // tester model. Shorter forms take the defaults in the else
                                    // branch.
                                    if (xmlTextReader.AttributeCount == 4)
                                    {
                                        // Exact, case-sensitive comparison, so any text other than
                                        // "ELEMENT" selects Pulse. Save writes enum names in upper
                                        // case, so Element round-trips as "ELEMENT".
                                        if(xmlTextReader.GetAttribute(2).Equals("ELEMENT"))
                                            currentLimitSet.Model = DeviceModel.Element;
                                        else
                                            currentLimitSet.Model = DeviceModel.Pulse;
                                        // Likewise, any text other than "TESTER_1_0" selects
                                        // Tester_2_0. For example, "tester_1_0" in lower case
                                        // would select Tester_2_0.
                                        if(xmlTextReader.GetAttribute(3).Equals("TESTER_1_0"))
                                            currentLimitSet.TesterModel = TesterModel.Tester_1_0;
                                        else
                                            currentLimitSet.TesterModel = TesterModel.Tester_2_0;
                                    }
                                    else
                                    {
                                        // Entries with two or three attributes get Pulse.
                                        // TesterModel is not assigned and keeps whatever value a
                                        // new LimitSet carries.
                                        currentLimitSet.Model = DeviceModel.Pulse;
                                    }
                                }
                                else
                                {
                                    // Thrown inside the try, so it is caught below, logged, and
                                    // turned into a false result rather than reaching the caller.
                                    // Entries completed before this point stay in the list.
                                    throw new Exception("wrong/old predefine file, no hw sw attributes available");
                                }
                            }
                        }
                        else if (xmlTextReader.NodeType == XmlNodeType.EndElement)
                        {
                            // Only an explicit end tag completes an entry. A self-closing LimitSet
                            // element produces no EndElement node, so it is never added.
                            if (xmlTextReader.Name == "LimitSet")
                            {
                                // Appends without checking for duplicates and without clearing
                                // earlier content. Loading twice into the same list leaves two
                                // copies of each entry, and Find then returns the earlier one.
                                Add(currentLimitSet);
                            }
                        }
                    }
                    else if (xmlTextReader.Depth == 2)
                    {
                        // A group start tag. Its name picks the switch case that will handle the
                        // text nodes two levels deeper.
                        if (xmlTextReader.NodeType == XmlNodeType.Element)
                        {
                            currentXmlFieldGroup = xmlTextReader.Name;
                        }
                        else
                        {
                            // Any other depth-2 node, such as the group's end tag or the
                            // indentation whitespace between groups, clears the group. That way
                            // text that follows is not credited to the group just left.
                            currentXmlFieldGroup = "None";
                        }
                    }
                    else
                    {
                        // Handles depth 0 and depth 3 and deeper. In practice this records leaf
                        // element names at depth 3; the DATA root at depth 0 also passes through
                        // here, and its name matches no case.
                        if (xmlTextReader.NodeType == XmlNodeType.Element)
                        {
                            currentXmlElementName = xmlTextReader.Name;
                        }
                        else if (xmlTextReader.NodeType == XmlNodeType.EndElement)
                        {
                            // Cleared at the leaf's end tag, so only text directly inside a leaf
                            // element can match one of the names in the switch.
                            currentXmlElementName = "";
                        }
                    }

                    // Special treatment for with/without value
                    if (currentXmlFieldGroup != null)
                    {
                        // Every case reacts only to text nodes, with the leaf name choosing the
                        // target property. Unknown group or leaf names fall through without
                        // effect, so extra elements in the file are ignored rather than rejected.
                        switch (currentXmlFieldGroup)
                        {
                            // File
                            case "File":
                                // FileVersion sits under General, outside any LimitSet, so this
                                // group sets the list's own property and never touches
                                // currentLimitSet.
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    if (currentXmlElementName == "FileVersion")
                                    {
                                        // Parsed as a base-10 signed 16-bit number, so the value
                                        // must lie in -32768..32767 even though the property is an
                                        // int. For example, "40000" overflows, the exception ends
                                        // the load, and Load returns false.
                                        FileVersion = Convert.ToInt16(xmlTextReader.Value, 10);
                                    }
                                }
                                break;

                            // GoldenDevice
                            case "GoldenDevice":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    if (currentXmlElementName == "CheckupInterval")
                                    {
                                        // Same 16-bit signed range as the file version. The result
                                        // is stored on the list itself, not on any LimitSet.
                                        TestAdapterCheckupInterval = Convert.ToInt16(xmlTextReader.Value, 10);
                                    }
                                }
                                break;

                            // Device
                            case "Device":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    if (currentXmlElementName == "ServiceInterval")
                                    {
                                        // From this group onward, values go into currentLimitSet,
                                        // so these groups have meaning only inside a LimitSet
                                        // element.
                                        currentLimitSet.DeviceServiceInterval = Convert.ToInt16(xmlTextReader.Value, 10);
                                    }
                                }
                                break;

                            // Tester
                            case "Tester":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    if (currentXmlElementName == "PowerCycleTime")
                                    {
                                        // Unsigned 16-bit parse, so the text must be 0..65535. For
                                        // example, "-1" throws and aborts the whole load, not just
                                        // this value.
                                        currentLimitSet.TesterPowerCycleTime = Convert.ToUInt16(xmlTextReader.Value, 10);
                                    }
                                }
                                break;

                            // Environment
                            case "Environment":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    // Leaf names such as Min, Max and MeasureTime recur in several
                                    // groups. The enclosing group alone decides which property a
                                    // value fills.
                                    switch (currentXmlElementName)
                                    {
                                        case "Min":
                                            currentLimitSet.EnvironmentValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "Max":
                                            currentLimitSet.EnvironmentValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MeasureTime":
                                            currentLimitSet.EnvironmentMeasureTime = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // Current
                            case "Current":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "Min":
                                            currentLimitSet.CurrentValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "Max":
                                            currentLimitSet.CurrentValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // MinVoltage
                            case "MinVoltage":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "Min":
                                            // Voltage bounds are parsed as signed 16-bit values,
                                            // so negative limits are accepted here. The
                                            // antenna-related bounds in the same group are parsed
                                            // as unsigned.
                                            currentLimitSet.MinVoltageValueMin = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "Max":
                                            currentLimitSet.MinVoltageValueMax = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MinAntX":
                                            // MinAntX and MaxAntX must be non-negative 16-bit
                                            // values, 0..65535.
                                            currentLimitSet.MinVoltageXAntTxValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxAntX":
                                            currentLimitSet.MinVoltageXAntTxValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // MaxVoltage
                            case "MaxVoltage":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "Min":
                                            currentLimitSet.MaxVoltageValueMin = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "Max":
                                            currentLimitSet.MaxVoltageValueMax = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MinAntX":
                                            currentLimitSet.MaxVoltageXAntTxValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxAntX":
                                            currentLimitSet.MaxVoltageXAntTxValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // Antenna
                            case "Antenna":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "MinX":
                                            currentLimitSet.AntennaXAntRxValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxX":
                                            currentLimitSet.AntennaXAntRxValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MinY":
                                            currentLimitSet.AntennaYAntRxValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxY":
                                            currentLimitSet.AntennaYAntRxValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MinZ":
                                            currentLimitSet.AntennaZAntRxValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxZ":
                                            currentLimitSet.AntennaZAntRxValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // Frequency
                            case "Frequency":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "Min":
                                            // Frequency bounds use a 32-bit unsigned parse,
                                            // allowing values up to 4294967295. The MeasureTime in
                                            // the same group is still limited to 16 bits.
                                            currentLimitSet.FrequencyValueMin = Convert.ToUInt32(xmlTextReader.Value, 10);
                                            break;
                                        case "Max":
                                            currentLimitSet.FrequencyValueMax = Convert.ToUInt32(xmlTextReader.Value, 10);
                                            break;
                                        case "MeasureTime":
                                            currentLimitSet.FrequencyMeasureTime = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // Backlight
                            case "Backlight":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "MinOff":
                                            currentLimitSet.BacklightOffValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxOff":
                                            currentLimitSet.BacklightOffValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MinDelta":
                                            currentLimitSet.BacklightDeltaValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxDelta":
                                            currentLimitSet.BacklightDeltaValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // LightSensor
                            case "LightSensor":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "MinEnvironment":
                                            // LightSensor uses MinEnvironment and MaxEnvironment
                                            // instead of plain Min and Max. Its MinDelta and
                                            // MaxDelta names also appear under Backlight and
                                            // SenderLed.
                                            currentLimitSet.LightSensorEnvironmentValueMin =
                                                Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxEnvironment":
                                            currentLimitSet.LightSensorEnvironmentValueMax =
                                                Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MinDelta":
                                            currentLimitSet.LightSensorDeltaValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxDelta":
                                            currentLimitSet.LightSensorDeltaValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // SenderLed
                            case "SenderLed":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "MinOff":
                                            currentLimitSet.SenderLedOffValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxOff":
                                            currentLimitSet.SenderLedOffValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MinDelta":
                                            currentLimitSet.SenderLedDeltaValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxDelta":
                                            currentLimitSet.SenderLedDeltaValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // Button
                            case "Button":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    if (currentXmlElementName == "TimeoutTime")
                                    {
                                        // Button, like Device, Tester and Wlink, carries a single
                                        // leaf value in its group.
                                        currentLimitSet.ButtonTimeoutTime = Convert.ToUInt16(xmlTextReader.Value, 10);
                                    }
                                }
                                break;

                            // Speaker
                            case "Speaker":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "Min":
                                            currentLimitSet.SpeakerValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "Max":
                                            currentLimitSet.SpeakerValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MeasureTime":
                                            currentLimitSet.SpeakerMeasureTime = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // EarPhone
                            case "EarPhone":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "Min":
                                            currentLimitSet.EarPhoneValueMin = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "Max":
                                            currentLimitSet.EarPhoneValueMax = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MeasureTime":
                                            currentLimitSet.EarPhoneMeasureTime = Convert.ToUInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;

                            // Wlink
                            case "Wlink":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    if (currentXmlElementName == "SwitchTime")
                                    {
                                        currentLimitSet.WlinkSwitchTime = Convert.ToUInt16(xmlTextReader.Value, 10);
                                    }
                                }
                                break;

                            // Acceleration
                            case "Acceleration":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "MinXdiff":
                                            // Acceleration difference limits are parsed as signed
                                            // 16-bit values, so they may be negative.
                                            currentLimitSet.AccelerationXdiffValueMin = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxXdiff":
                                            currentLimitSet.AccelerationXdiffValueMax = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MinYdiff":
                                            currentLimitSet.AccelerationYdiffValueMin = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxYdiff":
                                            currentLimitSet.AccelerationYdiffValueMax = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MinZdiff":
                                            currentLimitSet.AccelerationZdiffValueMin = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "MaxZdiff":
                                            currentLimitSet.AccelerationZdiffValueMax = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;
                            // Batteries
                            case "Batteries":
                                if ((xmlTextReader.NodeType == XmlNodeType.Text) && (currentXmlElementName != null))
                                {
                                    switch (currentXmlElementName)
                                    {
                                        case "Min":
                                            // Battery bounds are also signed 16-bit values,
                                            // -32768..32767.
                                            currentLimitSet.BatteriesValueMin = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                        case "Max":
                                            currentLimitSet.BatteriesValueMax = Convert.ToInt16(xmlTextReader.Value, 10);
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                }
                // Reached only when the whole document was read without an exception. Only then
                // does Load report success.
                xmlTextReader.Close();
                return true;
            }
            catch (Exception e)
            {
                // Every failure ends here, whether a missing file, wrong key, malformed XML, bad
                // attribute count or out-of-range number. The caller sees only false, and the
                // details go to the log. Entries and file-wide settings read before the failure
                // remain in place.
                log.Error("Read predefines file failed.", e);
                return false;
            }
        }

        /// <summary>
        /// Save the predefine limits.
        /// </summary>
        public bool Save(string filename)
        {
            XmlTextWriter xmlTextWriter = null;
            try
            {
                // FileMode.Create replaces any existing file. If an exception occurs later, the
                // file is left empty or partly written.
                var encryptedStream = new FileStream(filename, FileMode.Create, FileAccess.Write);
                ICryptoTransform transform1 = desCryptoServiceProvider.CreateEncryptor();
                // Text is encoded as UTF-16 before encryption. The declaration written by
                // WriteStartDocument names that encoding, which the reader in Load uses to decode
                // it.
                xmlTextWriter = new XmlTextWriter(new CryptoStream(encryptedStream, transform1, CryptoStreamMode.Write), Encoding.Unicode);
                // Indentation adds whitespace nodes between elements. Load's depth-2 branch treats
                // whitespace there as leaving the group, which is harmless because it only occurs
                // between groups.
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlTextWriter.WriteStartDocument();
                // Written at depth 0. Load ignores it because it is neither an element, an end tag
                // nor text.
                xmlTextWriter.WriteComment("Barryvox Predifines File");
                // Root element. Everything below sits one level deeper, which is the depth
                // numbering Load expects: General and LimitSet at depth 1.
                xmlTextWriter.WriteStartElement("DATA");

                // General
                xmlTextWriter.WriteStartElement("General");
                // File
                xmlTextWriter.WriteStartElement("File");
                // FileVersion
                xmlTextWriter.WriteStartElement("FileVersion");
                // Written as an int, but Load only accepts values that fit in a signed 16-bit
                // number.
                xmlTextWriter.WriteString(FileVersion.ToString());
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
                // GoldenDevice
                xmlTextWriter.WriteStartElement("GoldenDevice");
                // TestAdapterCheckupInterval
                xmlTextWriter.WriteStartElement("CheckupInterval");
                // Same range rule as the file version. A larger interval would save without error
                // but make the file fail to load.
                xmlTextWriter.WriteString(TestAdapterCheckupInterval.ToString());
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();

                // Closes General. The LimitSet elements follow as its siblings at depth 1.
                xmlTextWriter.WriteEndElement();

                // Entries are written in list order, and Load keeps that order. Find's first-match
                // choice is therefore the same after a save and reload.
                foreach (LimitSet limitSet in this)
                {
                    // LimitSet
                    xmlTextWriter.WriteStartElement("LimitSet");
                    // The attribute order must stay hardware version, software version, model,
                    // tester model, because Load reads them by position. Load parses the first as
                    // an integer and splits the second at a dot or comma, so the ToString output
                    // of these version types must have that form for the file to load again.
                    xmlTextWriter.WriteAttributeString("HwVersion", limitSet.HwVersion.ToString());
                    xmlTextWriter.WriteAttributeString("SwVersion", limitSet.SwVersion.ToString());
                    // Upper-casing the enum name gives "ELEMENT" for Element, the exact text Load
                    // compares against. Pulse is written as "PULSE" and read back through Load's
                    // fallback branch.
                    xmlTextWriter.WriteAttributeString("Model", limitSet.Model.ToString().ToUpper());
                    // Gives "TESTER_1_0" for Tester_1_0, which Load matches exactly. Every other
                    // tester model is written under its own name and read back as Tester_2_0.
                    xmlTextWriter.WriteAttributeString("TesterModel", limitSet.TesterModel.ToString().ToUpper());

                    // Device

                    // DeviceServiceInterval
                    xmlTextWriter.WriteStartElement("Device");
                    // Each group wraps its leaf elements one level deeper. Load matches on the
                    // group name at depth 2 and the leaf name at depth 3, so renaming either here
                    // needs the same change in Load.
                    xmlTextWriter.WriteStartElement("ServiceInterval");
                    xmlTextWriter.WriteString(limitSet.DeviceServiceInterval.ToString());
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteEndElement();

                    // Tester

                    // TesterPowerCycleTime
                    xmlTextWriter.WriteStartElement("Tester");
                    xmlTextWriter.WriteStartElement("PowerCycleTime");
                    xmlTextWriter.WriteString(limitSet.TesterPowerCycleTime.ToString());
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteEndElement();

                    // Environment
                    xmlTextWriter.WriteStartElement("Environment");

                    // EnvironmentValueMin
                    xmlTextWriter.WriteStartElement("Min");
                    // Min, Max and MeasureTime recur in several groups. Load tells them apart only
                    // by the enclosing group, so each leaf must stay inside its own group element.
                    xmlTextWriter.WriteString(limitSet.EnvironmentValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // EnvironmentValueMax
                    xmlTextWriter.WriteStartElement("Max");
                    xmlTextWriter.WriteString(limitSet.EnvironmentValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // EnvironmentMeasureTime
                    xmlTextWriter.WriteStartElement("MeasureTime");
                    xmlTextWriter.WriteString(limitSet.EnvironmentMeasureTime.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // Current
                    xmlTextWriter.WriteStartElement("Current");

                    // CurrentValueMin
                    xmlTextWriter.WriteStartElement("Min");
                    // Every value written here must parse back with the width Load uses for it.
                    // CurrentValueMin, for instance, must lie in 0..65535.
                    xmlTextWriter.WriteString(limitSet.CurrentValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // CurrentValueMax
                    xmlTextWriter.WriteStartElement("Max");
                    xmlTextWriter.WriteString(limitSet.CurrentValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // MinVoltage
                    xmlTextWriter.WriteStartElement("MinVoltage");

                    // MinVoltageValueMin
                    xmlTextWriter.WriteStartElement("Min");
                    // MinVoltage and MaxVoltage bounds may be negative, since Load reads them as
                    // signed 16-bit values.
                    xmlTextWriter.WriteString(limitSet.MinVoltageValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // MinVoltageValueMax
                    xmlTextWriter.WriteStartElement("Max");
                    xmlTextWriter.WriteString(limitSet.MinVoltageValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // MinVoltageXAntTxValueMin
                    xmlTextWriter.WriteStartElement("MinAntX");
                    xmlTextWriter.WriteString(limitSet.MinVoltageXAntTxValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // MinVoltageXAntTxValueMax
                    xmlTextWriter.WriteStartElement("MaxAntX");
                    xmlTextWriter.WriteString(limitSet.MinVoltageXAntTxValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // MaxVoltage
                    xmlTextWriter.WriteStartElement("MaxVoltage");

                    // MaxVoltageValueMin
                    xmlTextWriter.WriteStartElement("Min");
                    xmlTextWriter.WriteString(limitSet.MaxVoltageValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // MaxVoltageValueMax
                    xmlTextWriter.WriteStartElement("Max");
                    xmlTextWriter.WriteString(limitSet.MaxVoltageValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // MaxVoltageXAntTxValueMin
                    xmlTextWriter.WriteStartElement("MinAntX");
                    xmlTextWriter.WriteString(limitSet.MaxVoltageXAntTxValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // MaxVoltageXAntTxValueMax
                    xmlTextWriter.WriteStartElement("MaxAntX");
                    xmlTextWriter.WriteString(limitSet.MaxVoltageXAntTxValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // Antenna
                    xmlTextWriter.WriteStartElement("Antenna");

                    // AntennaXAntRxValueMin
                    xmlTextWriter.WriteStartElement("MinX");
                    // Antenna leaf names carry the axis (MinX, MaxY, MinZ and so on) instead of
                    // using one subgroup per axis. This keeps every leaf at depth 3, as Load
                    // expects.
                    xmlTextWriter.WriteString(limitSet.AntennaXAntRxValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // AntennaXAntRxValueMax
                    xmlTextWriter.WriteStartElement("MaxX");
                    xmlTextWriter.WriteString(limitSet.AntennaXAntRxValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // AntennaYAntRxValueMin
                    xmlTextWriter.WriteStartElement("MinY");
                    xmlTextWriter.WriteString(limitSet.AntennaYAntRxValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // AntennaYAntRxValueMax
                    xmlTextWriter.WriteStartElement("MaxY");
                    xmlTextWriter.WriteString(limitSet.AntennaYAntRxValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // AntennaZAntRxValueMin
                    xmlTextWriter.WriteStartElement("MinZ");
                    xmlTextWriter.WriteString(limitSet.AntennaZAntRxValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // AntennaZAntRxValueMax
                    xmlTextWriter.WriteStartElement("MaxZ");
                    xmlTextWriter.WriteString(limitSet.AntennaZAntRxValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // Frequency
                    xmlTextWriter.WriteStartElement("Frequency");

                    // FrequencyValueMin
                    xmlTextWriter.WriteStartElement("Min");
                    // Frequency is the one group whose bounds Load reads with a 32-bit parse.
                    xmlTextWriter.WriteString(limitSet.FrequencyValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // FrequencyValueMax
                    xmlTextWriter.WriteStartElement("Max");
                    xmlTextWriter.WriteString(limitSet.FrequencyValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // FrequencyMeasureTime
                    xmlTextWriter.WriteStartElement("MeasureTime");
                    xmlTextWriter.WriteString(limitSet.FrequencyMeasureTime.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // Backlight
                    xmlTextWriter.WriteStartElement("Backlight");

                    // BacklightOffValueMin
                    xmlTextWriter.WriteStartElement("MinOff");
                    // Backlight and SenderLed share the leaf names MinOff, MaxOff, MinDelta and
                    // MaxDelta. Load tells them apart by the group.
                    xmlTextWriter.WriteString(limitSet.BacklightOffValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // BacklightOffValueMax
                    xmlTextWriter.WriteStartElement("MaxOff");
                    xmlTextWriter.WriteString(limitSet.BacklightOffValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // BacklightDeltaValueMin
                    xmlTextWriter.WriteStartElement("MinDelta");
                    xmlTextWriter.WriteString(limitSet.BacklightDeltaValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // BacklightDeltaValueMax
                    xmlTextWriter.WriteStartElement("MaxDelta");
                    xmlTextWriter.WriteString(limitSet.BacklightDeltaValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // LightSensor
                    xmlTextWriter.WriteStartElement("LightSensor");

                    // LightSensorEnvironmentValueMin
                    xmlTextWriter.WriteStartElement("MinEnvironment");
                    // The environment bounds here use their own leaf names. The delta bounds reuse
                    // MinDelta and MaxDelta.
                    xmlTextWriter.WriteString(limitSet.LightSensorEnvironmentValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // LightSensorEnvironmentValueMax
                    xmlTextWriter.WriteStartElement("MaxEnvironment");
                    xmlTextWriter.WriteString(limitSet.LightSensorEnvironmentValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // LightSensorDeltaValueMin
                    xmlTextWriter.WriteStartElement("MinDelta");
                    xmlTextWriter.WriteString(limitSet.LightSensorDeltaValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // LightSensorDeltaValueMax
                    xmlTextWriter.WriteStartElement("MaxDelta");
                    xmlTextWriter.WriteString(limitSet.LightSensorDeltaValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // SenderLed
                    xmlTextWriter.WriteStartElement("SenderLed");

                    // SenderLedOffValueMin
                    xmlTextWriter.WriteStartElement("MinOff");
                    xmlTextWriter.WriteString(limitSet.SenderLedOffValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // SenderLedOffValueMax
                    xmlTextWriter.WriteStartElement("MaxOff");
                    xmlTextWriter.WriteString(limitSet.SenderLedOffValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // SenderLedDeltaValueMin
                    xmlTextWriter.WriteStartElement("MinDelta");
                    xmlTextWriter.WriteString(limitSet.SenderLedDeltaValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // SenderLedDeltaValueMax
                    xmlTextWriter.WriteStartElement("MaxDelta");
                    xmlTextWriter.WriteString(limitSet.SenderLedDeltaValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // Button
                    xmlTextWriter.WriteStartElement("Button");

                    // ButtonTimeoutTime
                    xmlTextWriter.WriteStartElement("TimeoutTime");
                    // A group with a single leaf value, read back by Load's Button case.
                    xmlTextWriter.WriteString(limitSet.ButtonTimeoutTime.ToString());
                    xmlTextWriter.WriteEndElement();
                    
                    xmlTextWriter.WriteEndElement();

                    // Speaker
                    xmlTextWriter.WriteStartElement("Speaker");

                    // SpeakerValueMin
                    xmlTextWriter.WriteStartElement("Min");
                    xmlTextWriter.WriteString(limitSet.SpeakerValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // SpeakerValueMax
                    xmlTextWriter.WriteStartElement("Max");
                    xmlTextWriter.WriteString(limitSet.SpeakerValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // SpeakerMeasureTime
                    xmlTextWriter.WriteStartElement("MeasureTime");
                    xmlTextWriter.WriteString(limitSet.SpeakerMeasureTime.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // EarPhone
                    xmlTextWriter.WriteStartElement("EarPhone");

                    // EarPhoneValueMin
                    xmlTextWriter.WriteStartElement("Min");
                    xmlTextWriter.WriteString(limitSet.EarPhoneValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // EarPhoneValueMax
                    xmlTextWriter.WriteStartElement("Max");
                    xmlTextWriter.WriteString(limitSet.EarPhoneValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // EarPhoneMeasureTime
                    xmlTextWriter.WriteStartElement("MeasureTime");
                    xmlTextWriter.WriteString(limitSet.EarPhoneMeasureTime.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // Wlink

                    // WlinkSwitchTime
                    xmlTextWriter.WriteStartElement("Wlink");
                    xmlTextWriter.WriteStartElement("SwitchTime");
                    // Wlink carries only the switch time. Load's Wlink case reads this one leaf.
                    xmlTextWriter.WriteString(limitSet.WlinkSwitchTime.ToString());
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteEndElement();

                    // Acceleration
                    xmlTextWriter.WriteStartElement("Acceleration");

                    // AccelerationXdiffValueMin
                    xmlTextWriter.WriteStartElement("MinXdiff");
                    // Acceleration differences may be negative. Load reads these six values as
                    // signed 16-bit numbers.
                    xmlTextWriter.WriteString(limitSet.AccelerationXdiffValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // AccelerationXdiffValueMax
                    xmlTextWriter.WriteStartElement("MaxXdiff");
                    xmlTextWriter.WriteString(limitSet.AccelerationXdiffValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // AccelerationYdiffValueMin
                    xmlTextWriter.WriteStartElement("MinYdiff");
                    xmlTextWriter.WriteString(limitSet.AccelerationYdiffValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // AccelerationYdiffValueMax
                    xmlTextWriter.WriteStartElement("MaxYdiff");
                    xmlTextWriter.WriteString(limitSet.AccelerationYdiffValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    // AccelerationZdiffValueMin
                    xmlTextWriter.WriteStartElement("MinZdiff");
                    xmlTextWriter.WriteString(limitSet.AccelerationZdiffValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // AccelerationZdiffValueMax
                    xmlTextWriter.WriteStartElement("MaxZdiff");
                    xmlTextWriter.WriteString(limitSet.AccelerationZdiffValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    
                    // Batteries
                    xmlTextWriter.WriteStartElement("Batteries");

                    // BatteriesValueMin
                    xmlTextWriter.WriteStartElement("Min");
                    // Battery bounds are read back as signed 16-bit values.
                    xmlTextWriter.WriteString(limitSet.BatteriesValueMin.ToString());
                    xmlTextWriter.WriteEndElement();

                    // BatteriesValueMax
                    xmlTextWriter.WriteStartElement("Max");
                    xmlTextWriter.WriteString(limitSet.BatteriesValueMax.ToString());
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // Closes LimitSet with an explicit end tag, because the element has children.
                    // Load adds an entry only when it reaches that end tag.
                    xmlTextWriter.WriteEndElement();
                }

                // Closes the DATA root. Nothing follows it apart from the end of the document.
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndDocument();
                // Closing the writer also closes the CryptoStream beneath it, which writes the
                // final padded cipher block. Without this the file would end short and fail to
                // decrypt in Load.
                xmlTextWriter.Close();
                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into a false result. The target file may
                // already be truncated or only partly written at this point.
                log.Error("Write predefines failed.", e);
                return false;
            }
        }
        #endregion

        #region Logger
        /// <summary>
        /// Static logger named after the declaring type through reflection and shared by all
        /// instances. Only the catch blocks of Load and Save write to it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
