/*
 * Writes timestamped, level-tagged lines to a log file in a given directory, and starts a new file
 * once an hour has passed since the current one was opened. Start must be called first: it stores
 * the directory, deletes .log files created more than a day earlier, and opens the first file.
 * Until Start runs, and after Stop, every log call is dropped because the writer is null. All
 * level methods funnel into Add, which locks the instance so concurrent callers do not interleave
 * lines. Instance lazily creates one shared logger.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;


namespace TaldaLia.Auxiliary
{
	public class Logger
	{
		private const int rolloverIntervall = 60;	// minutes
		private const int keepLogDuration = 1;		// days
		private StreamWriter sw;
		private string path;
		private DateTime rollover;

		enum Level
		{
			Debug,
			Info,
			Warn,
			Error,
			Fatal,
		}

		public void Start(string path)
		{
			this.path = path;
			DirectoryHelper.DeleteFilesCreatedBefore(path, "*.log", DateTime.Now.AddDays(-keepLogDuration));
			OpenFile();
		}

		public void Stop()
		{
			CloseFile();
		}

		public void Debug(string message)
		{
			Add(Level.Debug, message, null);
		}

		public void Debug(string message, Exception ex)
		{
			Add(Level.Debug, message, ex);
		}

		public void Info(string message)
		{
			Add(Level.Info, message, null);
		}

		public void Info(string message, Exception ex)
		{
			Add(Level.Info, message, ex);
		}

		public void Warn(string message)
		{
			Add(Level.Warn, message, null);
		}

		public void Warn(string message, Exception ex)
		{
			Add(Level.Warn, message, ex);
		}

		public void Error(string message)
		{
			Add(Level.Error, message, null);
		}

		public void Error(string message, Exception ex)
		{
			Add(Level.Error, message, ex);
		}

		public void Fatal(string message)
		{
			Add(Level.Fatal, message, null);
		}

		public void Fatal(string message, Exception ex)
		{
			Add(Level.Fatal, message, ex);
		}

		private void Add(Level level, string message, Exception ex)
		{
			lock (this)
			{
				if (sw != null)
				{
					DateTime now = DateTime.Now;

					StringBuilder s = new StringBuilder();
					s.Append(now.ToString("HH:mm:ss.fff"));
					s.Append("  ");
					// Right-aligns the upper-cased level name in six characters, so "INFO" becomes
					// "  INFO" and the messages line up.
					s.Append(string.Format("{0,6}", level.ToString().ToUpper()));
					s.Append("  ");
					s.Append(message);
					if (ex != null)
					{
						s.Append(" ");
						s.Append(ex);
					}
					sw.WriteLine(s);
					// Flushing after every line keeps the file complete up to the last message if
					// the process ends abruptly.
					sw.Flush();

					// Rollover is checked only after writing, so the line that crosses the
					// deadline still lands in the old file.
					if (DateTime.Now > rollover)
					{
						CloseFile();
						OpenFile();
					}
				}
			}
		}

		private void OpenFile()
		{
			CloseFile();

			DateTime now = DateTime.Now;
			sw = new StreamWriter(path + "\\" + CreateFilename(now));
			// The deadline is measured from the file's opening time, so each file covers at most
			// about 60 minutes of logging.
			rollover = now.AddMinutes(rolloverIntervall);
		}

		private void CloseFile()
		{
			if (sw != null)
			{
				sw.Close();
				sw = null;
			}
		}

		private static string CreateFilename(DateTime time)
		{
			return string.Format("PrilanoServiceSoftwareLog_{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}.log", time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
		}

		private static Logger uniqueInstance = null;

		public static Logger Instance
		{
			get
			{
				if (uniqueInstance == null)
				{
					uniqueInstance = new Logger();
				}
				return uniqueInstance;
			}
		}
	}

}
