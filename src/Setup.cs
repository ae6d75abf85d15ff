/*
 * Keeps application-wide state in static members: data folder paths, the Configuration object,
 * LimitSetList and a feature flag. Init must run first, because it fixes the two base folders,
 * creates them and creates an empty Configuration that every folder getter and Load use. Load
 * reads Settings.xml from the user-data folder; if that fails, it imports selected values from an
 * older ApplicationSettings.xml, then creates each configurable folder. Each folder property
 * returns an override path stored in Configuration, or else a subfolder of the user-data folder;
 * its setter creates the folder and stores the override. Save passes Configuration the same
 * Settings.xml path that Load reads.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using log4net;
using System.Reflection;

using TaldaLia.Predefines;



namespace TaldaLia
{
	/// <summary>Summary description for Setup.</summary>
	public abstract class Setup
	{
		/// <summary>
		/// Joined to PredefinesFolderPath by PredefinesFilePath.
		/// </summary>
		private const string predefinesFileName = "Predefines.pbp";
		/// <summary>
		/// Both paths are assigned only in Init and are null before it runs.
		/// </summary>
		private static string applicationDataFolderPath;
		private static string userDataFolderPath;
		
		/// <summary>
		/// Assigned in Init; any folder getter below dereferences it and throws
		/// NullReferenceException if Init has not run.
		/// </summary>
		public static Configuration Configuration { get; private set; }
		
		/// <summary>
		/// Not assigned anywhere in this class.
		/// </summary>
		public static LimitSetList LimitSetList { get; set; }
		
		/// <summary>
		/// Path of folder, in which the application can store common (not for every user) application data
		/// </summary>
		public static string ApplicationDataFolderPath
		{
			get { return applicationDataFolderPath; }
		}
		
		/// <summary>
		/// Path of folder, in which the application can store user data
		/// </summary>
		public static string UserDataFolderPath
		{
			get { return userDataFolderPath; }
		}
		
		/// <summary>
		/// Path of folder, in which the Predefines are stored.
		/// </summary>
		public static string PredefinesFolderPath
		{
			// Predefines and logs share the user-data folder and have no configurable override.
			get { return UserDataFolderPath; }
		}

		/// <summary>
		/// Path of folder, in which the Log files are stored.
		/// </summary>
		public static string LogFolderPath
		{
			get { return UserDataFolderPath; }
		}

		/// <summary>
		/// Path of folder, in which the Configurations are stored.
		/// </summary>
		public static string ConfigurationFolderPath
		{
			get
			{
				// Checking Exists first lets a missing key fall back to the default instead of
				// reading an absent value.
				if (Configuration.Exists("/Configuration/Directory/Configuration"))
				{
					return Configuration.GetString("/Configuration/Directory/Configuration");
				}
				else
				{
					// The default is "<user data folder>\Configuration".
					return UserDataFolderPath + "\\Configuration";
				}
			}

			set
			{
				// The folder is created before the override is stored, and exceptions from
				// CreateDirectory reach the caller, unlike in Init and Load.
				if (!Directory.Exists(value))
				{
					Directory.CreateDirectory(value);
				}
				Configuration.SetString("/Configuration/Directory/Configuration", value);
			}
		}

		/// <summary>
		/// Path of folder, in which the test record lists are stored.
		/// </summary>
		public static string ListFolderPath
		{
			get
			{
				// Same override-or-default pattern as ConfigurationFolderPath, under the key
				// Directory/List.
				if (Configuration.Exists("/Configuration/Directory/List"))
				{
					return Configuration.GetString("/Configuration/Directory/List");
				}
				else
				{
					return UserDataFolderPath + "\\List";
				}
			}

			set
			{
				if (!Directory.Exists(value))
				{
					Directory.CreateDirectory(value);
				}
				Configuration.SetString("/Configuration/Directory/List", value);
			}
		}

		/// <summary>
		/// Path of folder, in which the test reports are stored.
		/// </summary>
		public static string TestReportFolderPath
		{
			get
			{
				// Same pattern, under the key Directory/TestReport, with the default subfolder
				// TestReport.
				if (Configuration.Exists("/Configuration/Directory/TestReport"))
				{
					return Configuration.GetString("/Configuration/Directory/TestReport");
				}
				else
				{
					return UserDataFolderPath + "\\TestReport";
				}
			}

            set
            {
                if (!Directory.Exists(value))
                {
                    Directory.CreateDirectory(value);
                }
                Configuration.SetString("/Configuration/Directory/TestReport", value);
            }
        }

		/// <summary>
		/// Path of folder, in which the update reports are stored.
		/// </summary>
		public static string UpdateReportFolderPath
		{
			get
			{
				// Same pattern, under the key Directory/UpdateReport.
				if (Configuration.Exists("/Configuration/Directory/UpdateReport"))
				{
					return Configuration.GetString("/Configuration/Directory/UpdateReport");
				}
				else
				{
					return UserDataFolderPath + "\\UpdateReport";
				}
			}

			set
			{
				if (!Directory.Exists(value))
				{
					Directory.CreateDirectory(value);
				}
				Configuration.SetString("/Configuration/Directory/UpdateReport", value);
			}
		}

		/// <summary>
		/// Path of folder, in which the firmware files are stored.
		/// </summary>
		public static string FirmwareFolderPath
		{
			get
			{
				// Same pattern, under the key Directory/Firmware.
				if (Configuration.Exists("/Configuration/Directory/Firmware"))
				{
					return Configuration.GetString("/Configuration/Directory/Firmware");
				}
				else
				{
					return UserDataFolderPath + "\\Firmware";
				}
			}

			set
			{
				if (!Directory.Exists(value))
				{
					Directory.CreateDirectory(value);
				}
				Configuration.SetString("/Configuration/Directory/Firmware", value);
			}
		}

		/// <summary>
		/// Path of folder, in which the picture files are stored.
		/// </summary>
		public static string PictureFolderPath
		{
			get
			{
				// Same pattern, under the key Directory/Picture.
				if (Configuration.Exists("/Configuration/Directory/Picture"))
				{
					return Configuration.GetString("/Configuration/Directory/Picture");
				}
				else
				{
					return UserDataFolderPath + "\\Picture";
				}
			}

			set
			{
				if (!Directory.Exists(value))
				{
					Directory.CreateDirectory(value);
				}
				Configuration.SetString("/Configuration/Directory/Picture", value);
			}
		}


		/// <summary>
		/// Path of predefines file
		/// </summary>
		public static string PredefinesFilePath
		{
			// Always "<user data folder>\Predefines.pbp", because PredefinesFolderPath has no
			// override.
			get { return PredefinesFolderPath + "\\" + predefinesFileName; }
		}
		
		/// <summary>
		/// Indicates if element 2 is supported
		/// </summary>
		public static bool Element2Supported { get; set; }
		
		/// <summary>
		/// Initializes the static class.
		/// </summary>
		public static void Init()
		{
			// Both bases are common, per-machine folders from DirectoryHelper rather than per-user
			// folders.
			applicationDataFolderPath = Auxiliary.DirectoryHelper.GetCommonAppDataFolderPath() + "\\Barryvox Service Software";
			userDataFolderPath = Auxiliary.DirectoryHelper.GetCommonDocumentsFolderPath() + "\\Barryvox Service Software";

			// Creation errors are swallowed here, so a folder that cannot be created only shows up
			// later when files are written.
			try { Directory.CreateDirectory(applicationDataFolderPath); } catch (Exception) { }
			try { Directory.CreateDirectory(userDataFolderPath); } catch (Exception) { }

			// Until Load fills it, this Configuration is empty, so every folder getter returns its
			// user-data default.
			Configuration = new Configuration();
		}

		public static void Load()
		{
			// Needs Init to have run. When LoadFile returns true, the import below is skipped
			// entirely.
			if (!Configuration.LoadFile(UserDataFolderPath +"\\" + "Settings.xml"))
			{
				// Configuration could not be loaded, so try to import some values from an old configuration file
				string oldConfigurationFilePath = Auxiliary.DirectoryHelper.GetCommonDocumentsFolderPath() + "\\PULSE Barryvox\\ApplicationSettings.xml";
				// If the old file is also missing, Configuration stays empty and defaults apply.
				if (File.Exists(oldConfigurationFilePath))
				{
					log.Info("Try to import some settings from a configuration file of an older software version!");
					// nodeName1 tracks the current top-level section (depth 1), and nodeName2
					// tracks the current element nested below it.
					string nodeName1 = "None";
					string nodeName2 = "None";
					XmlTextReader xmlTextReader = null;
					try
					{
						xmlTextReader = new XmlTextReader(oldConfigurationFilePath);
						// A null XmlResolver stops the reader from resolving external resources
						// such as DTDs.
						xmlTextReader.XmlResolver = null;
						while (xmlTextReader.Read())
						{
							// Trace for <Root><General><Language>X</Language></General></Root>:
							// General (depth 1) sets nodeName1, Language (depth 2) sets nodeName2,
							// and the text X (depth 3) is stored as /Configuration/Language.
							if (xmlTextReader.Depth == 1)
							{
								// Node depth is 1
								if (xmlTextReader.NodeType == XmlNodeType.Element)
								{
									nodeName1 = xmlTextReader.Name;
								}
								else
								{
									// Any non-element node at depth 1, such as a section's end
									// tag, closes the section, so later text matches no case.
									nodeName1 = "None";
								}
							}
							else
							{
								// Node depth is > 1
								if (xmlTextReader.NodeType == XmlNodeType.Element)
								{
									nodeName2 = xmlTextReader.Name;
								}
								else if (xmlTextReader.NodeType == XmlNodeType.EndElement)
								{
									// Clearing on an end tag stops text that follows a closed
									// element from being stored under its name.
									nodeName2 = "";
								}

							}

							switch (nodeName1)
							{
								case "General":
									if (xmlTextReader.NodeType == XmlNodeType.Text && nodeName2 != null)
									{
										switch (nodeName2)
										{
											case "Language":
												Configuration.SetString("/Configuration/Language", xmlTextReader.Value);
												break;

											case "LicenceSelected":
												// Convert.ToBoolean throws on text other than true
												// or false, which ends the whole import in the catch
												// below.
												Configuration.SetBool("/Configuration/License/Selected",Convert.ToBoolean(xmlTextReader.Value));
												break;
										}
									}
									break;

								case "TesterInfo":
									if (xmlTextReader.NodeType == XmlNodeType.Text && nodeName2 != null)
									{
										switch (nodeName2)
										{
											case "NameAddress":
												Configuration.SetString("/Configuration/Tester/NameAddress", xmlTextReader.Value);
												break;

											case "MailAddress":
												Configuration.SetString("/Configuration/Tester/Mail", xmlTextReader.Value);
												break;

											case "PhoneNumber":
												Configuration.SetString("/Configuration/Tester/Phone", xmlTextReader.Value);
												break;

											case "FaxNumber":
												Configuration.SetString("/Configuration/Tester/Fax", xmlTextReader.Value);
												break;
										}
									}
									break;

								case "WLink":
									if (xmlTextReader.NodeType == XmlNodeType.Text && nodeName2 != null)
									{
										switch (nodeName2)
										{
											case "Region":
												// Enum.Parse throws on a name that is not a
												// WlinkMacs member, which also ends the import.
												Configuration.WLinkRegionDongle = (TaldaLia.Device.DongleConfig.WlinkMacs)Enum.Parse(typeof(TaldaLia.Device.DongleConfig.WlinkMacs), xmlTextReader.Value);
												break;
										}
									}
									break;

								// The Files and Columns sections are recognised but import
								// nothing.
								case "Files":
									if (xmlTextReader.NodeType == XmlNodeType.Text)
									{
									}
									break;

								case "Columns":
									if (xmlTextReader.NodeType == XmlNodeType.Text)
									{
									}
									break;

								case "Dongle":
									if (xmlTextReader.NodeType == XmlNodeType.Text && nodeName2 != null)
									{
										switch (nodeName2)
										{

											case "TestAdapterCheckup":
												// The date is stored as its Ticks count in an Int64
												// setting.
												Configuration.SetInt64("/Configuration/Dongle/TestAdapterCheckup", TaldaLia.Auxiliary.DateTimeHelper.FixedStringToDate(xmlTextReader.Value).Ticks);
												break;
										}
									}
									break;

							}
						}
						xmlTextReader.Close();
						log.Info("Import of old settings succeeded!");
					}
					catch (Exception exception)
					{
						// Values imported before the exception remain in Configuration, and Load
						// continues with creating the folders.
						log.Error("Import of old settings failed.", exception);
					}
				}
			}

			// Runs after both loading and importing, so these paths already reflect any stored
			// overrides; failures are ignored.
			try { Directory.CreateDirectory(ConfigurationFolderPath); } catch (Exception) { }
			try { Directory.CreateDirectory(ListFolderPath); } catch (Exception) { }
			try { Directory.CreateDirectory(TestReportFolderPath); } catch (Exception) { }
			try { Directory.CreateDirectory(UpdateReportFolderPath); } catch (Exception) { }
			try { Directory.CreateDirectory(FirmwareFolderPath); } catch (Exception) { }
			try { Directory.CreateDirectory(PictureFolderPath); } catch (Exception) { }
		}

		public static void Save()
		{
			// Writes to the same path Load reads, so imported settings are kept in Settings.xml
			// from then on.
			Configuration.Save(UserDataFolderPath + "\\" + "Settings.xml");
		}

		/// <summary>
		/// The class is abstract and all its members are static, so this constructor only allows
		/// derivation.
		/// </summary>
		protected Setup() {}

		#region Data

		/// <summary>
		/// Logger named after the Setup type, used by the import in Load.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#endregion Data
	} // end of class Setup
}
