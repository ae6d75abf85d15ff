using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using log4net;
using System.Reflection;

using TaldaLia.Device;



namespace TaldaLia
{
	/// <summary>
	/// The settings store behind Setup.Configuration. A key is a path such as
	/// "/Configuration/Directory/List": every part of it is one XML element, so the file written
	/// by Save reads &lt;Configuration&gt;&lt;Directory&gt;&lt;List&gt;...&lt;/List&gt;&lt;/Directory&gt;&lt;/Configuration&gt;.
	/// Values are kept as text; numbers are written with the invariant culture.
	/// The scheduler thread writes settings too (the dongle region), so every access is locked.
	/// </summary>
	public class Configuration
	{
		/// <summary>
		/// What GetString does with a key that is not there: None throws a KeyNotFoundException,
		/// EmptyStringIfNotFound returns "".
		/// </summary>
		public enum GetValueOptions { None, EmptyStringIfNotFound }

		private const string rootElementName = "Configuration";
		private const string languageKey = "/Configuration/Language";
		private const string wlinkRegionKey = "/Configuration/WLink/Region";

		private XmlDocument document;
		private readonly object syncRoot = new object();

		/// <summary>
		/// Starts with an empty &lt;Configuration&gt; element, which LoadFile replaces with the
		/// loaded file.
		/// </summary>
		public Configuration()
		{
			document = new XmlDocument();
			document.AppendChild(document.CreateElement(rootElementName));
		}

		#region Properties

		/// <summary>
		/// W-Link region of the dongle, stored by its name under /Configuration/WLink/Region (the
		/// same name the import of old settings parses). Without a stored, known name this is
		/// RegionEu, the region a new DongleConfig starts with.
		/// </summary>
		public DongleConfig.WlinkMacs WLinkRegionDongle
		{
			get
			{
				string name;
				DongleConfig.WlinkMacs region;
				if (GetString(wlinkRegionKey, out name) && Enum.TryParse(name, out region) && Enum.IsDefined(typeof(DongleConfig.WlinkMacs), region))
				{
					return region;
				}
				return DongleConfig.WlinkMacs.RegionEu;
			}

			set { SetString(wlinkRegionKey, value.ToString()); }
		}

		/// <summary>
		/// Three-letter language code (ISO 639-2/T, e.g. "deu", "eng") that the help and agreement
		/// file names carry. It is taken from the culture name stored under /Configuration/Language
		/// (e.g. "de" or "ja"), or from the current UI culture when no usable name is stored.
		/// </summary>
		public string LanguageIso639_3
		{
			get
			{
				string language;
				if (GetString(languageKey, out language))
				{
					try
					{
						return new CultureInfo(language).ThreeLetterISOLanguageName;
					}
					catch (ArgumentException)
					{
						log.Warn("Unknown language in settings: " + language);
					}
				}
				return CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Replaces all settings with those of the file. Returns false, and keeps the current
		/// settings, when the file is missing or is not well-formed XML.
		/// </summary>
		public bool LoadFile(string path)
		{
			if (!File.Exists(path))
			{
				log.Info("No settings file " + path);
				return false;
			}

			try
			{
				XmlDocument loadedDocument = new XmlDocument();
				// No external DTDs or entities are fetched for the settings file.
				loadedDocument.XmlResolver = null;
				loadedDocument.Load(path);
				lock (syncRoot)
				{
					document = loadedDocument;
				}
				log.Info("Settings loaded from " + path);
				return true;
			}
			catch (Exception exception)
			{
				log.Error("Settings could not be loaded from " + path, exception);
				return false;
			}
		}

		/// <summary>
		/// Writes all settings to the file, indented. IO errors are passed on to the caller.
		/// </summary>
		public void Save(string path)
		{
			XmlWriterSettings writerSettings = new XmlWriterSettings();
			writerSettings.Indent = true;
			lock (syncRoot)
			{
				using (XmlWriter xmlWriter = XmlWriter.Create(path, writerSettings))
				{
					document.Save(xmlWriter);
				}
			}
			log.Info("Settings saved to " + path);
		}

		/// <summary>
		/// True when the key is there. Args, if any, are formatted into the key as with
		/// string.Format.
		/// </summary>
		public bool Exists(string key, params object[] args)
		{
			lock (syncRoot)
			{
				return (FindElement(FormatKey(key, args), false) != null);
			}
		}

		/// <summary>
		/// Throws a KeyNotFoundException when the key is not there, so callers check Exists first.
		/// Args, if any, are formatted into the key as with string.Format.
		/// </summary>
		public string GetString(string key, params object[] args)
		{
			return GetString(FormatKey(key, args), GetValueOptions.None);
		}

		public string GetString(string key, GetValueOptions options)
		{
			string value;
			if (GetString(key, out value))
			{
				return value;
			}
			if (options == GetValueOptions.EmptyStringIfNotFound)
			{
				return "";
			}
			throw new KeyNotFoundException("Setting not found: " + key);
		}

		/// <summary>
		/// False, with value null, when the key is not there.
		/// </summary>
		public bool GetString(string key, out string value)
		{
			lock (syncRoot)
			{
				XmlElement element = FindElement(key, false);
				value = (element != null) ? element.InnerText : null;
				return (element != null);
			}
		}

		/// <summary>
		/// False, with value false, when the key is not there or holds no "True"/"False".
		/// </summary>
		public bool GetBool(string key, out bool value)
		{
			string text;
			value = false;
			return (GetString(key, out text) && bool.TryParse(text.Trim(), out value));
		}

		/// <summary>
		/// False, with value 0, when the key is not there or holds no integer.
		/// </summary>
		public bool GetInt(string key, out int value)
		{
			string text;
			value = 0;
			return (GetString(key, out text) && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value));
		}

		/// <summary>
		/// False, with value 0, when the key is not there or holds no integer.
		/// </summary>
		public bool GetInt64(string key, out long value)
		{
			string text;
			value = 0;
			return (GetString(key, out text) && long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value));
		}

		/// <summary>
		/// Creates the key, and any missing element on its path, when it is not there yet.
		/// </summary>
		public void SetString(string key, string value)
		{
			lock (syncRoot)
			{
				FindElement(key, true).InnerText = value;
			}
		}

		public void SetBool(string key, bool value)
		{
			SetString(key, value.ToString());
		}

		public void SetInt64(string key, long value)
		{
			SetString(key, value.ToString(CultureInfo.InvariantCulture));
		}

		private static string FormatKey(string key, object[] args)
		{
			if ((args == null) || (args.Length == 0))
			{
				return key;
			}
			return string.Format(CultureInfo.InvariantCulture, key, args);
		}

		/// <summary>
		/// Walks the key's parts down from the document, e.g. "/Configuration/Tester/Mail" to
		/// &lt;Configuration&gt;&lt;Tester&gt;&lt;Mail&gt;. A part that is no valid XML name is
		/// encoded (XmlConvert.EncodeLocalName). Returns null for a missing key unless create is set.
		/// </summary>
		private XmlElement FindElement(string key, bool create)
		{
			XmlNode node = document;
			foreach (string part in key.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string name = XmlConvert.EncodeLocalName(part);
				XmlElement child = node[name];
				if (child == null)
				{
					if (!create)
					{
						return null;
					}
					child = (XmlElement)node.AppendChild(document.CreateElement(name));
				}
				node = child;
			}
			return (node as XmlElement);
		}

		#endregion Methods

		#region Data

		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#endregion Data
	} // end of class Configuration
}
