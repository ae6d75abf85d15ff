using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using TaldaLia.Control;
using TaldaLia.Device;
using TaldaLia.Predefines;
using TaldaLia.UserInterface;
using Xunit;
using WinControl = System.Windows.Forms.Control;

namespace TaldaLia.Tests
{
    [Collection(TestSetup.Collection)]
    public class FormsTests
    {
        private static BeaconList OneDevice()
        {
            BeaconList list = new BeaconList();
            Beacon beacon = new Beacon(0x123456);
            beacon.Information.SwVersion = new SwVersion(3, 0);
            beacon.Information.HwVersion = new BeaconHwVersion(1);
            beacon.Configuration = new BeaconConfig();
            list.Add(beacon);
            return list;
        }

        private static object Member(Form form, string name)
        {
            FieldInfo field = form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            return field == null ? null : field.GetValue(form);
        }

        /// <summary>
        /// Each named control that is not docked has a Location in the form's .resx, and each value the .resx holds is
        /// the live one, except what the code or toolkit changes at run time: Text the code extends ("Settings
        /// (00:12:34:56)") must begin with the resx text; single-line text boxes, combo boxes and date pickers take
        /// their height from the font, and the form its height from the code (UpdateForm per mode, LimitEditorForm
        /// capped to the screen): of these Sizes only the width counts; a docked control's place is the dock's.
        /// </summary>
        private static IEnumerable<string> Differences(Form form)
        {
            ResourceSet resources = new ComponentResourceManager(form.GetType()).GetResourceSet(CultureInfo.InvariantCulture, true, true);
            Stack<WinControl> controls = new Stack<WinControl>(form.Controls.Cast<WinControl>());
            while (controls.Count > 0)
            {
                WinControl control = controls.Pop();
                foreach (WinControl child in control.Controls)
                {
                    controls.Push(child);
                }
                if (control.Name != "" && control.Dock == DockStyle.None && resources.GetObject(control.Name + ".Location") == null)
                {
                    yield return form.GetType().Name + " " + control.Name + ": no Location in the resx";
                }
            }
            foreach (DictionaryEntry entry in resources)
            {
                string key = (string)entry.Key;
                string name = key.Substring(0, key.LastIndexOf('.'));
                string property = key.Substring(name.Length + 1);
                object target = name == "$this" ? form : Member(form, name);
                WinControl control = target as WinControl;
                PropertyInfo info = target == null ? null : target.GetType().GetProperty(property);
                object live = info == null ? null : info.GetValue(target);
                bool widthOnly = name == "$this" || (control is TextBoxBase && !((TextBoxBase)control).Multiline) || control is ComboBox || control is DateTimePicker;
                bool same = property == "Text" ? live is string && ((string)live).StartsWith((string)entry.Value)
                    : live is Size && widthOnly ? ((Size)live).Width == ((Size)entry.Value).Width
                    : (control != null && control.Dock != DockStyle.None && (live is Point || live is Size)) || Equals(live, entry.Value);
                if (!same)
                {
                    yield return form.GetType().Name + " " + key + ": resx '" + entry.Value + "', shown '" + live + "'";
                }
            }
        }

        [Fact]
        public void EachFormOpensAndShowsWhatItsResxSays()
        {
            TestSetup.Init();
            LimitSetList limits = Setup.LimitSetList ?? new LimitSetList { new LimitSet { HwVersion = new BeaconHwVersion(1), SwVersion = new SwVersion(3, 0) } };
            Func<MeltafenControl, BeaconFunctionTestResult> result = mc => new BeaconFunctionTestResult(mc.ActiveDongle, mc.ActiveTester);
            Func<MeltafenControl, Form>[] makers =
            {
                mc => new AboutForm(mc),
                mc => new AutoConfigForm(mc),
                mc => new ConfigForm(mc, OneDevice()),
                mc => new DisclaimerForm(mc),
                mc => new FunctionTestForm(mc, FunctionTestForm.StartOptions.Normal),
                mc => new FunctionTestImpossibleForm(result(mc)),
                mc => new FunctionTestStepFormBNG(mc, result(mc), false),
                mc => new FunctionTestStepFormMELTAFEN(mc, result(mc), false),
                mc => new LicenseForm(mc),
                mc => new LimitEditorForm(limits),
                mc => new PictureDownloadForm(mc, OneDevice()),
                mc => new PrintOptionsForm(mc),
                mc => new SelectLicenceForm(mc),
                mc => new ServiceForm(mc, OneDevice()),
                mc => new UpdateForm(mc, OneDevice()),
                mc => new UpdateForm(mc),
            };
            List<string> problems = new List<string>();
            List<string> popups = new List<string>();
            // each .resx once: the emergency restore puts its own caption over the UpdateForm one
            HashSet<Type> checkedTypes = new HashSet<Type>();
            foreach (Func<MeltafenControl, Form> maker in makers)
            {
                // One MeltafenControl per form: a step form leaves its function test task queued (no hardware runs it),
                // and the next step form's abort would meet a task of the other kind.
                MeltafenControl mc = new MeltafenControl();
                mc.ActiveDongle.Configuration = new DongleConfig();
                // SelectLicenceForm closes itself unless the dongle names a licence type
                mc.ActiveDongle.Licence = Dongle.LicenceTypes.OrganizationDongle;
                Form form = null;
                // closes any dialog the form opens (the emergency restore's "Remark" box), so that none blocks the test
                Form[] earlier = Application.OpenForms.Cast<Form>().ToArray();
                Timer closer = new Timer { Interval = 200 };
                closer.Tick += (sender, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form && !earlier.Contains(f)).ToList())
                    {
                        popups.Add(form.GetType().Name + ": " + open.Text);
                        open.Close();
                    }
                };
                try
                {
                    form = maker(mc);
                    // the function test forms start their test from this timer; without hardware it ends in modal dialogs
                    (Member(form, "timerStartTest") as Timer)?.Stop();
                    closer.Start();
                    form.Show();
                    Application.DoEvents();
                    if (!form.Visible)
                    {
                        problems.Add(form.GetType().Name + " closed itself");
                    }
                    if (checkedTypes.Add(form.GetType()))
                    {
                        problems.AddRange(Differences(form));
                    }
                }
                catch (Exception e)
                {
                    problems.Add(e.ToString());
                }
                finally
                {
                    if (form != null)
                    {
                        form.Close();
                        form.Dispose();
                    }
                    closer.Dispose();
                    mc.Dispose();
                }
            }
            Assert.Empty(problems);
            Assert.Equal(new[] { "UpdateForm: Remark" }, popups);
        }
    }
}
