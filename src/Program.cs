using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

using TaldaLia.Control;
using TaldaLia.Predefines;
using TaldaLia.UserInterface;

namespace TaldaLia
{
	/// <summary>
	/// Starts the program: settings, logging, limit sets, the licence agreement, the dongle and
	/// the main window, and stores the settings again on exit.
	/// </summary>
	public static class Program
	{
		private const string logFileName = "Log.txt";
		private const string updateReportLogoFileName = "zennebex_logo_new.png";
		private const string agreementBasicFileName = "AgreementBasiceng.htm";
		private const string agreementProFileName = "AgreementProeng.htm";

		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			Start();
			using (MeltafenControl meltafenControl = new MeltafenControl())
			{
				MainForm mainForm = new MainForm(meltafenControl);
				FormManager.Instance.Add(mainForm, "MainForm", false, true, false);

				if (AgreementAccepted(meltafenControl))
				{
					mainForm.DongleFound = meltafenControl.OpenCommunication();
					Application.Run(mainForm);
					meltafenControl.CloseCommunication();
				}
			}
			Setup.Save();
		}

		/// <summary>
		/// Loads settings, starts logging into the log folder and loads the limit sets. A new
		/// installation gets the files shipped beside the program: the limit sets, the logo of the
		/// update report and the English Basic and Pro licence agreement pages.
		/// </summary>
		public static void Start()
		{
			Setup.Init();
			Setup.Load();

			FileAppender fileAppender = new FileAppender();
			fileAppender.File = Setup.LogFolderPath + "\\" + logFileName;
			fileAppender.Layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
			fileAppender.ActivateOptions();
			BasicConfigurator.Configure(fileAppender);
			log.Info("Program started");

			Install(Setup.PredefinesFilePath);
			Install(Setup.ApplicationDataFolderPath + "\\" + updateReportLogoFileName);
			Install(Setup.ApplicationDataFolderPath + "\\" + agreementBasicFileName);
			Install(Setup.ApplicationDataFolderPath + "\\" + agreementProFileName);
			Setup.LimitSetList = new LimitSetList();
			if (!Setup.LimitSetList.Load(Setup.PredefinesFilePath))
			{
				log.Warn("No limit sets loaded from " + Setup.PredefinesFilePath);
			}

			FormManager.Instance.Storage = new FormManagerStorage();
		}

		private static void Install(string path)
		{
			string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(path.Replace('\\', '/')));
			if (!File.Exists(path) && File.Exists(shipped))
			{
				File.Copy(shipped, path);
			}
		}

		/// <summary>
		/// Shows the licence agreement until it is accepted; false when the user closes it without.
		/// </summary>
		public static bool AgreementAccepted(MeltafenControl meltafenControl)
		{
			bool agreed;
			if (!Setup.Configuration.GetBool("/Configuration/License/Agreed", out agreed) || !agreed)
			{
				using (DisclaimerForm disclaimerForm = new DisclaimerForm(meltafenControl))
				{
					disclaimerForm.ShowDialog();
				}
				Setup.Configuration.GetBool("/Configuration/License/Agreed", out agreed);
			}
			return agreed;
		}

		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
