/*
 * Appends timestamped entries to a log file in the GlobalSession.AudioToUpload folder and rotates
 * that file by size. WriteToFile sets the shared path fields on every call before OpenLogFile
 * reads them, so OpenLogFile depends on that order.
 */
using System;
using System.IO;

namespace BrideTia.Helpers
{
    public class CustomLog
    {
        private static string DirectoryPath = string.Empty;
		private static string LogFilePath = string.Empty;

		/// <summary>
		/// Creates the folder if needed, then either creates the file or opens it for appending;
		/// the caller must close the returned writer.
		/// </summary>
		private static StreamWriter OpenLogFile()
		{
			StreamWriter sw;
			bool exists = System.IO.Directory.Exists(DirectoryPath);
			if (!exists)
			{
				Directory.CreateDirectory(DirectoryPath);
			}
			if (!File.Exists(LogFilePath))
			{ sw = new StreamWriter(File.Create(LogFilePath)); }
			else
			{ sw = new StreamWriter(LogFilePath, true); }
			return sw;
		}

		public static void WriteToFile(string textToLog)
		{
			if (!Directory.Exists(GlobalSession.AudioToUpload))
			{
				Directory.CreateDirectory(GlobalSession.AudioToUpload);
			}
			DirectoryPath = GlobalSession.AudioToUpload;

			LogFilePath = DirectoryPath + "/EvlerixLogFile.txt";

			try
			{
				StreamWriter logStreamWriter = OpenLogFile();

				// The size is checked before the new entry is written, so a file can pass 20480
				// bytes by one entry. The next call then closes the file, renames it to LogFile
				// plus a 12-hour AM/PM timestamp, and starts a new one.
				FileInfo logFileInfo = new FileInfo(LogFilePath);
				/// checking the file size
				if (logFileInfo.Length > 20480)
				{
					var backUpFilename = string.Format("/LogFile{0:yyyy-MM-dd_hh-mm-ss-tt}.txt",
						  DateTime.Now);
					logStreamWriter.Close();
					/// backing up the logfile and creating a new file if this exceeds the limit
					logFileInfo.MoveTo(DirectoryPath + backUpFilename);
					logStreamWriter = OpenLogFile();
				}
				// Only CRLF pairs become spaces; a lone LF still breaks the entry across lines.
				logStreamWriter.WriteLine(DateTime.Now.ToString() + "  ---  " + textToLog.Replace("\r\n", " "));
				logStreamWriter.Close();
			}
			catch (Exception oEX)
			{

			}
		}
	}
}
