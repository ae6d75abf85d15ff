/*
 * Checks that FormManager restores a form's place. A first form registered under an identifier is
 * moved, resized and closed; a second form registered under the same identifier must then open
 * with that location and size.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TaldaLia.UserInterface;
using Xunit;

namespace TaldaLia.Tests
{
    [Collection(TestSetup.Collection)]
    public class FormManagerTests
    {
        /// <summary>
        /// Both forms share this identifier, which is what links the second form to the first one's
        /// place.
        /// </summary>
        private const string identifier = "FormManagerTests.Probe";

        /// <summary>
        /// FormManager is internal, so its three calls go through reflection.
        /// </summary>
        private static void Register(Form form)
        {
            Type type = typeof(FormManagerStorage).Assembly.GetType("TaldaLia.UserInterface.FormManager", true);
            object manager = type.GetProperty("Instance").GetValue(null);
            type.GetProperty("Storage").SetValue(manager, new FormManagerStorage());
            type.GetMethod("Add").Invoke(manager, new object[] { form, identifier, false, true, false });
        }

        [Fact]
        public void NewFormWithTheSameIdentifierOpensWhereTheLastOneClosed()
        {
            TestSetup.Init();
            using (Form first = new Form())
            {
                // A manual start position keeps Windows from placing the form itself when it is
                // shown.
                first.StartPosition = FormStartPosition.Manual;
                Register(first);
                first.Show();
                // The form is moved after Show, so the values restored later can only come from
                // what the form had when it closed.
                first.Location = new Point(123, 145);
                first.Size = new Size(260, 210);
                first.Close();
            }

            using (Form second = new Form())
            {
                second.StartPosition = FormStartPosition.Manual;
                Register(second);
                second.Show();
                Assert.Equal(new Point(123, 145), second.Location);
                Assert.Equal(new Size(260, 210), second.Size);
                second.Close();
            }
        }
    }
}
