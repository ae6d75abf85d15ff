namespace TaldaLia.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("TaldaLia.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static Bitmap GetBitmap(string name)
        {
            return (Bitmap)ResourceManager.GetObject(name, resourceCulture);
        }

        internal static Bitmap Add { get { return GetBitmap("Add"); } }

        internal static Bitmap arrow_left { get { return GetBitmap("arrow_left"); } }

        internal static Bitmap background { get { return GetBitmap("background"); } }

        internal static Bitmap ModelB_frontal_small { get { return GetBitmap("ModelB_frontal_small"); } }

        internal static Bitmap ModelS_frontal_small { get { return GetBitmap("ModelS_frontal_small"); } }

        internal static Bitmap Book_StackOfReportsHS { get { return GetBitmap("Book_StackOfReportsHS"); } }

        internal static Bitmap BreakpointHS { get { return GetBitmap("BreakpointHS"); } }

        internal static Bitmap DataContainer_MoveNextHS { get { return GetBitmap("DataContainer_MoveNextHS"); } }

        internal static Bitmap DeleteHS { get { return GetBitmap("DeleteHS"); } }

        internal static Bitmap DeviceTypeELEMENT { get { return GetBitmap("DeviceTypeELEMENT"); } }

        internal static Bitmap DeviceTypeIconElement { get { return GetBitmap("DeviceTypeIconElement"); } }

        internal static Bitmap DeviceTypeIconPulse { get { return GetBitmap("DeviceTypeIconPulse"); } }

        internal static Bitmap DeviceTypeIconPulse1 { get { return GetBitmap("DeviceTypeIconPulse1"); } }

        internal static Bitmap DeviceTypePULSE { get { return GetBitmap("DeviceTypePULSE"); } }

        internal static Bitmap EditTableHS { get { return GetBitmap("EditTableHS"); } }

        internal static Bitmap FindHS { get { return GetBitmap("FindHS"); } }

        internal static Bitmap FormRunHS { get { return GetBitmap("FormRunHS"); } }

        internal static Bitmap Help { get { return GetBitmap("Help"); } }

        internal static Bitmap Import_small1 { get { return GetBitmap("Import_small1"); } }

        internal static Bitmap info_icon { get { return GetBitmap("info_icon"); } }

        internal static Bitmap Info_Simple_bw_svg { get { return GetBitmap("Info_Simple_bw_svg"); } }

        internal static Bitmap InsertPictureHS { get { return GetBitmap("InsertPictureHS"); } }

        internal static Bitmap zennebex_logo { get { return GetBitmap("zennebex_logo"); } }

        internal static Bitmap zennebex_logo_new { get { return GetBitmap("zennebex_logo_new"); } }

        internal static Bitmap zennebex_logo_small { get { return GetBitmap("zennebex_logo_small"); } }

        internal static Bitmap NewDocumentHS { get { return GetBitmap("NewDocumentHS"); } }

        internal static Bitmap openfolderHS { get { return GetBitmap("openfolderHS"); } }

        internal static Bitmap OptionsHS { get { return GetBitmap("OptionsHS"); } }

        internal static Bitmap PrintHS { get { return GetBitmap("PrintHS"); } }

        internal static Bitmap PropertiesHS { get { return GetBitmap("PropertiesHS"); } }

        internal static Bitmap Remove { get { return GetBitmap("Remove"); } }

        internal static Bitmap RestartHS { get { return GetBitmap("RestartHS"); } }

        internal static Bitmap saveHS { get { return GetBitmap("saveHS"); } }

        internal static Bitmap Splashscreen { get { return GetBitmap("Splashscreen"); } }

        internal static Bitmap sticker_serial { get { return GetBitmap("sticker_serial"); } }

        internal static Bitmap sticker_wlink { get { return GetBitmap("sticker_wlink"); } }

        internal static Bitmap Tools_small { get { return GetBitmap("Tools_small"); } }

        internal static Bitmap wait_animated { get { return GetBitmap("wait_animated"); } }

        internal static Bitmap Web { get { return GetBitmap("Web"); } }
    }
}
