/*
 * Holds one registered form's settings for FormManager: the form, its owner when added, its
 * storage identifier and three flags fixed at construction, plus a changing last known position
 * and a loaded flag.
 */
using System.Windows.Forms;

namespace TaldaLia.UserInterface
{
    class FormManagerListEntry
    {
        #region Variables

        private readonly Form form;
		/// <summary>
		/// Captured once at registration, so a later change of the form's Owner is not reflected
		/// here.
		/// </summary>
		private readonly Form owner;
        private readonly string identifier;
        private readonly bool relativeToOwner;
        private readonly bool forceOnScreen;
		private readonly bool saveVisible;

        /// <summary>
        /// Last position FormManager saw for the form; Form_Move measures dependent forms' shift
        /// from it and then overwrites it.
        /// </summary>
        private int left;
        private int top;
        /// <summary>
        /// Starts false and is set by Form_Load; FormClosing saves geometry only when it is true.
        /// </summary>
        private bool loaded;
        
        #endregion


        #region Properties

        public Form Form
        {
            get { return form; }
        }

		public Form Owner
		{
			get { return owner; }
		}

		public string Identifier
		{
			get { return identifier; }
		}

        public bool RelativeToOwner
        {
            get { return relativeToOwner; }
        }

        public bool ForceOnScreen
        {
            get { return forceOnScreen; }
        }

        public bool SaveVisible
        {
            get { return saveVisible; }
        }

		public int Left
		{
			get
			{
				return left;
			}
			set
			{
				this.left = value;
			}
		}

		public int Top
		{
			get
			{
				return top;
			}
			set
			{
				this.top = value;
			}
		}

        public bool Loaded
        {
            get { return loaded; }
            set { loaded = value; }
        }

        #endregion


        #region Constructor, deconstructor

        public FormManagerListEntry(Form form, Form owner, string identifier, bool relativeToOwner, bool forceOnScreen, bool saveVisible, int left, int top)
		{
            this.form = form;
			this.owner = owner;
            this.identifier = identifier;
            this.relativeToOwner = relativeToOwner;
            this.forceOnScreen = forceOnScreen;
			this.saveVisible = saveVisible;
			this.left = left;
			this.top = top;
            this.loaded = false;
		}
        
        #endregion
    }
}
