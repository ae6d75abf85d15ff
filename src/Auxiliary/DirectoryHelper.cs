/*
 * Finds shared Windows special folders through the shell32 SHGetSpecialFolderPath function, and
 * deletes files in a directory that are older than a cutoff. The CSIDL constants are the shell
 * folder identifiers passed as nFolder. The two delete methods differ only in whether they compare
 * creation time or last-write time. Both swallow every exception and report how many files were
 * actually removed.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;


namespace TaldaLia.Auxiliary
{
	public abstract class DirectoryHelper
	{
		private const int CSIDL_DESKTOP = 0;
		private const int CSIDL_INTERNET = 1;
		private const int CSIDL_PROGRAMS = 2;
		private const int CSIDL_CONTROLS = 3;
		private const int CSIDL_PRINTERS = 4;
		private const int CSIDL_PERSONAL = 5;
		private const int CSIDL_FAVORITES = 6;
		private const int CSIDL_STARTUP = 7;
		private const int CSIDL_RECENT = 8;
		private const int CSIDL_SENDTO = 9;
		private const int CSIDL_BITBUCKET = 10;
		private const int CSIDL_STARTMENU = 11;
		/// <summary>
		/// Shares the value 5 with CSIDL_PERSONAL, so both names select the same shell folder.
		/// </summary>
		private const int CSIDL_MYDOCUMENTS = 5;
		private const int CSIDL_MYMUSIC = 13;
		private const int CSIDL_MYVIDEO = 14;
		private const int CSIDL_DESKTOPDIRECTORY = 16;
		private const int CSIDL_DRIVES = 17;
		private const int CSIDL_NETWORK = 18;
		private const int CSIDL_NETHOOD = 19;
		private const int CSIDL_FONTS = 20;
		private const int CSIDL_TEMPLATES = 21;
		private const int CSIDL_COMMON_STARTMENU = 22;
		private const int CSIDL_COMMON_PROGRAMS = 23;
		private const int CSIDL_COMMON_STARTUP = 24;
		private const int CSIDL_COMMON_DESKTOPDIRECTORY = 25;
		private const int CSIDL_APPDATA = 26;
		private const int CSIDL_PRINTHOOD = 27;
		private const int CSIDL_LOCAL_APPDATA = 28;
		private const int CSIDL_ALTSTARTUP = 29;
		private const int CSIDL_COMMON_ALTSTARTUP = 30;
		private const int CSIDL_COMMON_FAVORITES = 31;
		private const int CSIDL_INTERNET_CACHE = 32;
		private const int CSIDL_COOKIES = 33;
		private const int CSIDL_HISTORY = 34;
		private const int CSIDL_COMMON_APPDATA = 35;
		private const int CSIDL_WINDOWS = 36;
		private const int CSIDL_SYSTEM = 37;
		private const int CSIDL_PROGRAM_FILES = 38;
		private const int CSIDL_MYPICTURES = 39;
		private const int CSIDL_PROFILE = 40;
		private const int CSIDL_SYSTEMX86 = 41;
		private const int CSIDL_PROGRAM_FILESX86 = 42;
		private const int CSIDL_PROGRAM_FILES_COMMON = 43;
		private const int CSIDL_PROGRAM_FILES_COMMONX86 = 44;
		private const int CSIDL_COMMON_TEMPLATES = 45;
		private const int CSIDL_COMMON_DOCUMENTS = 46;
		private const int CSIDL_COMMON_ADMINTOOLS = 47;
		private const int CSIDL_ADMINTOOLS = 48;
		private const int CSIDL_CONNECTIONS = 49;
		private const int CSIDL_COMMON_MUSIC = 53;
		private const int CSIDL_COMMON_PICTURES = 54;
		private const int CSIDL_COMMON_VIDEO = 55;
		private const int CSIDL_RESOURCES = 56;
		private const int CSIDL_RESOURCES_LOCALIZED = 57;
		private const int CSIDL_COMMON_OEM_LINKS = 58;
		private const int CSIDL_CDBURN_AREA = 59;
		private const int CSIDL_COMPUTERSNEARME = 61;
		/// <summary>
		/// These flag bits can be ORed with a folder identifier and lie above every identifier
		/// value listed here.
		/// </summary>
		private const int CSIDL_FLAG_CREATE = 0x8000;
		private const int CSIDL_FLAG_DONT_VERIFY = 0x4000;
		private const int CSIDL_FLAG_DONT_UNEXPAND = 0x2000;
		private const int CSIDL_FLAG_NO_ALIAS = 0x1000;
		private const int CSIDL_FLAG_PER_USER_INIT = 0x0800;

		/// <summary>
		/// The function fills the caller-supplied StringBuilder with the folder path and returns
		/// whether it succeeded.
		/// </summary>
		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);

		public static string GetCommonAppDataFolderPath()
		{
			// 260 characters matches MAX_PATH, the buffer size the function expects. Its bool
			// result is not consulted, so the caller gets whatever text the function left in the
			// buffer.
			StringBuilder path = new StringBuilder(260);
			// Passing fCreate as true asks the shell to create the folder if it does not exist
			// yet.
			SHGetSpecialFolderPath(IntPtr.Zero, path, CSIDL_COMMON_APPDATA, true);
			return path.ToString();
		}

		public static string GetCommonDocumentsFolderPath()
		{
			StringBuilder path = new StringBuilder(260);
			SHGetSpecialFolderPath(IntPtr.Zero, path, CSIDL_COMMON_DOCUMENTS, true);
			return path.ToString();
		}

		/// <summary>
		/// Deletes files in path that match the wildcard pattern and were created strictly before
		/// timeCut, and returns the count deleted. A file that cannot be deleted is skipped and the
		/// loop continues. A missing or unreadable directory makes GetFiles throw, so the call
		/// returns 0.
		/// </summary>
		public static int DeleteFilesCreatedBefore(string path, string pattern, DateTime timeCut)
		{
			int deleted = 0;

			try
			{
				DirectoryInfo dirinfo = new DirectoryInfo(path);
				foreach(FileInfo fileinfo in dirinfo.GetFiles(pattern))
				{
					// CompareTo below zero means strictly earlier, so a file created exactly at
					// timeCut is kept. Example: with a cutoff of 10:00, a file created at 09:59 is
					// deleted and one created at 10:00 stays.
					if (fileinfo.CreationTime.CompareTo(timeCut) < 0)
					{
						try
						{
							fileinfo.Delete();
							deleted++;
						}
						catch (Exception)
						{
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return deleted;
		}

		/// <summary>
		/// Same as DeleteFilesCreatedBefore but judged by last-write time, so an old file that was
		/// modified after timeCut survives.
		/// </summary>
		public static int DeleteFilesLastWriteBefore(string path, string pattern, DateTime timeCut)
		{
			int deleted = 0;

			try
			{
				DirectoryInfo dirinfo = new DirectoryInfo(path);
				foreach (FileInfo fileinfo in dirinfo.GetFiles(pattern))
				{
					if (fileinfo.LastWriteTime.CompareTo(timeCut) < 0)
					{
						try
						{
							fileinfo.Delete();
							deleted++;
						}
						catch (Exception)
						{
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return deleted;
		}
	}
}
