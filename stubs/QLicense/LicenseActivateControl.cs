// Stand-in for the QLicense library (QLicense.Windows.Controls.LicenseActivateControl), which no
// package source serves. It holds only the members the program calls. It cannot check a licence:
// ValidateLicense refuses every entry.
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace QLicense.Windows.Controls
{
    /// <summary>
    /// Lets the user enter a licence (as Base64 text) and shows this computer's id.
    /// </summary>
    public class LicenseActivateControl : UserControl
    {
        /// <summary>
        /// The licence text the user enters.
        /// </summary>
        public TextBox txtLicense;

        private readonly Label labelUID;
        private readonly TextBox txtUID;
        private readonly Label labelLicense;

        public LicenseActivateControl()
        {
            labelUID = new Label { Text = "Computer ID:", AutoSize = true, Location = new Point(3, 6) };
            txtUID = new TextBox
            {
                ReadOnly = true,
                Location = new Point(90, 3),
                Width = 250,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            labelLicense = new Label { Text = "License:", AutoSize = true, Location = new Point(3, 32) };
            txtLicense = new TextBox
            {
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                Location = new Point(3, 50),
                Size = new Size(337, 90),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };

            Controls.Add(labelUID);
            Controls.Add(txtUID);
            Controls.Add(labelLicense);
            Controls.Add(txtLicense);
            Size = new Size(343, 143);
        }

        /// <summary>
        /// The application the licence must be issued for.
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// The type of the licence object a licence holds.
        /// </summary>
        public Type LicenseObjectType { get; set; }

        /// <summary>
        /// Public key of the certificate that signs licences.
        /// </summary>
        public byte[] CertificatePublicKeyData { get; set; }

        /// <summary>
        /// The entered licence text, without surrounding white space.
        /// </summary>
        public string LicenseBASE64String
        {
            get { return txtLicense.Text.Trim(); }
        }

        /// <summary>
        /// Shows this computer's id: a hash of its name, as four groups of four hex digits.
        /// </summary>
        public void ShowUID()
        {
            byte[] hash;
            using (SHA256 sha = SHA256.Create())
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant()));

            StringBuilder uid = new StringBuilder();
            for (int i = 0; i < 8; i++)
            {
                if (i > 0 && i % 2 == 0)
                    uid.Append('-');
                uid.Append(hash[i].ToString("X2"));
            }
            txtUID.Text = uid.ToString();
        }

        /// <summary>
        /// True when some licence text has been entered.
        /// </summary>
        public bool isLicenceEntered()
        {
            return LicenseBASE64String.Length > 0;
        }

        /// <summary>
        /// When no licence text has been entered, tells the user so and returns true (the caller
        /// stops there); otherwise returns false.
        /// </summary>
        public bool isLicenceEnteredDialogue()
        {
            if (isLicenceEntered())
                return false;
            MessageBox.Show("Please enter a license.", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return true;
        }

        /// <summary>
        /// Checks the entered licence. This stand-in has no way to verify a licence, so it refuses
        /// every entry: the result is always false.
        /// </summary>
        public bool ValidateLicense()
        {
            return false;
        }
    }
}
