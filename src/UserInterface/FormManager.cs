/*
 * Keeps one shared registry of forms and saves and restores each form's window state, position,
 * size and, optionally, visibility through an IFormManagerStorage, under keys made of the form's
 * identifier plus a suffix such as .Left or .Width. Storage must be set before Add, because Add
 * may read visibility and the handlers it hooks read and write storage. Load restores the window
 * and fits it to the screens, Move drags forms placed relative to their owner along with that
 * owner, and FormClosing writes the values back. For a form marked relative to a registered owner,
 * the position is stored as an offset from that owner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace TaldaLia.UserInterface
{
    class FormManager
    {
        #region Variables

        /// <summary>
        /// Used by Add and by every event handler; set through Storage.
        /// </summary>
        private IFormManagerStorage storage;

        /// <summary>
        /// One entry per Add call, looked up by form reference; nothing here removes entries.
        /// </summary>
        private List<FormManagerListEntry> formsList = new List<FormManagerListEntry>();

        private static FormManager uniqueInstance;

        #endregion

        #region Properties

        public IFormManagerStorage Storage
        {
            set { storage = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The owner is taken from form.Owner at this moment, so it must be set before registering;
        /// a form added twice gets two entries and two sets of handlers, and FindListEntry returns
        /// only the first.
        /// </summary>
        public void Add(Form form, string identifier, bool relativeToOwner, bool forceOnScreen, bool saveVisible)
        {
            formsList.Add(new FormManagerListEntry(form, form.Owner, identifier, relativeToOwner, forceOnScreen, saveVisible, form.Left, form.Top));

            form.FormClosing += new FormClosingEventHandler(Form_FormClosing);
            form.Move += new EventHandler(Form_Move);
            form.Load += new EventHandler(Form_Load);

            int value;
            // A stored visibility of zero hides the form and any other value shows it; nothing
            // changes when saveVisible is false or no value is stored.
            if (saveVisible && storage.TryRead(identifier + ".Visible", out value))
            {
                form.Visible = (0 != value);
            }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Window position and size
            Form form = (Form)sender;
            int windowState;
            int left;
            int top;
            int width;
            int height;
            bool onScreen;
            FormManagerListEntry item = this.FindListEntry(form);
            Screen[] allScreens = Screen.AllScreens;
            // Stays the first screen unless the top-left check below finds the screen that
            // contains the corner.
            Screen currentScreen = allScreens[0];

            // Marks the entry so FormClosing will save its geometry; a form closed without ever
            // loading keeps its stored values.
            item.Loaded = true;

            if (storage.TryRead(item.Identifier + ".WindowState", out windowState))
            {
                form.WindowState = (FormWindowState)windowState;
            }
            if (storage.TryRead(item.Identifier + ".Left", out left) && storage.TryRead(item.Identifier + ".Top", out top))
            {
                // Correct provided position (depending on the provided window owner)
                //  -> there can be a difference between last provided position and 
                //     position provided in the string files
                if ((this.FindListEntry(item.Owner) != null) && item.RelativeToOwner)
                {
                    // The offset is added to the owner's current position; for example, an owner
                    // at 100,50 and a stored offset of 20,30 give 120,80. This branch needs the
                    // owner to be registered as well.
                    form.Left = item.Owner.Left + left;
                    form.Top = item.Owner.Top + top;
                }
                else
                {
                    form.Location = new Point(left, top);
                }
            }

            if (item.ForceOnScreen)
            {
                // Check top left corner is on any screen
                onScreen = false;
                foreach (Screen screen in allScreens)
                {
                    if (screen.Bounds.Contains(new Point(form.Left, form.Top)))
                    {
                        onScreen = true;
                        currentScreen = screen;
                        break;
                    }
                }

                // Restore position if window had been moved out of any available screen
                if (!onScreen)
                {
                    // A window whose top-left corner is on no screen is moved to the origin, and
                    // currentScreen stays the first screen.
                    form.Left = 0;
                    form.Top = 0;
                }
            }
            // Size is applied after the position check so that the fit below measures the restored
            // size.
            if (storage.TryRead(item.Identifier + ".Width", out width) && storage.TryRead(item.Identifier + ".Height", out height))
            {
                form.Width = width;
                form.Height = height;
            }

            if (item.ForceOnScreen)
            {
                // Check right bottom corner is on the same screen as top left
                onScreen = false;
                foreach (Screen screen in allScreens)
                {
                    if (screen.Bounds.Contains(new Point(form.Right, form.Bottom)))
                    {
                        onScreen = true;
                        break;
                    }
                }
                // When the bottom-right corner is on no screen, each overhanging edge is pulled in
                // to currentScreen's edge but never below the minimum size. For example, a form
                // 500 wide with a minimum width of 200 becomes 400 wide when it overhangs by 100,
                // and 200 wide when it overhangs by 350.
                if (!onScreen)
                {
                    if (form.Right > currentScreen.Bounds.Right)
                    {
                        if (form.Width - (form.Right - currentScreen.Bounds.Right) > form.MinimumSize.Width)
                        {
                            form.Width -= (form.Right - currentScreen.Bounds.Right);
                        }
                        else
                        {
                            form.Width = form.MinimumSize.Width;
                        }
                    }
                    if (form.Bottom > currentScreen.Bounds.Bottom)
                    {
                        if (form.Height - (form.Bottom - currentScreen.Bounds.Bottom) > form.MinimumSize.Height)
                        {
                            form.Height -= (form.Bottom - currentScreen.Bounds.Bottom);
                        }
                        else
                        {
                            form.Height = form.MinimumSize.Height;
                        }
                    }
                }
            }
        }

        private void Form_Move(object sender, EventArgs e)
        {
            Form form = (Form)sender;

            FormManagerListEntry item = FindListEntry(form);

            // Move windows relative to each other
            foreach (FormManagerListEntry formItem in formsList)
            {
                // Each form registered relative to this one is shifted by how far this form moved
                // since its last recorded position; moving those forms raises their own Move
                // events, so forms placed relative to them follow too.
                if ((formItem.Owner == form) && formItem.RelativeToOwner)
                {
                    formItem.Form.Left += (form.Left - item.Left);
                    formItem.Form.Top += (form.Top - item.Top);
                }
            }

            // The recorded position is updated only after the loop, because the loop measures its
            // shifts from the old values.
            item.Left = form.Left;
            item.Top = form.Top;
        }

        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            Form form = (Form)sender;
            FormManagerListEntry item = this.FindListEntry(form);
            // The owner's entry gives the reference point for relative positions, using the
            // owner's last recorded position rather than its live one.
            FormManagerListEntry itemOwner = this.FindListEntry(item.Owner);

            // Only consider windows that have been loaded
            if (item.Loaded)
            {
                // Store regular window settings
                storage.TryWrite(item.Identifier + ".WindowState", (int)form.WindowState);

                // Store window position and size
                if ((itemOwner != null) && item.RelativeToOwner)
                {
                    // Stored as an offset from the owner so that Form_Load can add it back to
                    // wherever the owner is next time.
                    storage.TryWrite(item.Identifier + ".Left", form.Left - itemOwner.Left);
                    storage.TryWrite(item.Identifier + ".Top", form.Top - itemOwner.Top);
                }
                else
                {
                    storage.TryWrite(item.Identifier + ".Left", form.Left);
                    storage.TryWrite(item.Identifier + ".Top", form.Top);
                }
                storage.TryWrite(item.Identifier + ".Width", form.Width);
                storage.TryWrite(item.Identifier + ".Height", form.Height);
            }

            // Optionally save if window is visible or not
            if (item.SaveVisible)
            {
                // Visibility is written even for forms that never loaded, as 1 or 0 to match how
                // Add reads it.
                if (form.Visible)
                {
                    storage.TryWrite(item.Identifier + ".Visible", 1);
                }
                else
                {
                    storage.TryWrite(item.Identifier + ".Visible", 0);
                }
            }

        }

        /// <summary>
        /// Linear search by reference that returns the first matching entry, or null when the form
        /// was never added.
        /// </summary>
        private FormManagerListEntry FindListEntry(Form form)
        {
            foreach (FormManagerListEntry item in formsList)
            {
                if (item.Form == form)
                {
                    return (item);
                }
            }
            return (null);
        }

        #endregion

        /// <summary>
        /// Creates the single shared manager on first access, so every caller gets the same
        /// registry and storage.
        /// </summary>
        public static FormManager Instance
        {
            get
            {
                if (uniqueInstance == null)
                {
                    uniqueInstance = new FormManager();
                }

                return (uniqueInstance);
            }
        }

    }
}
