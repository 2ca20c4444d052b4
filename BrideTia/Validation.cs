/*
 * Static helpers for audio files: converting WAV to MP3 with an external encoder, reading a file's
 * duration as HH:MM:SS, and uploading files over FTP. UploadDictation first makes sure the Audio
 * and Audio/userID remote folders exist through createDirectory. It then sends each file into the
 * user folder and records the server's status on that item. The FTP folder helpers treat an
 * existing folder as success, so they can be called on every upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.Design.Widget;
using Android.Views;
using Java.Util.Regex;
using Android.Content;
using Android.App;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Runtime;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Android.Support.V7.App;
using Android.Util;
using Android.Hardware;
using eRecordBusiness.Model;


using System.IO;
using System.Net;
using Plugin.Connectivity;

namespace BrideTia
{
    public static class Validation
    {

		public static Dictionary<string, string> flPthLst = new Dictionary<string, string>();

		internal static void ConvertWAVtoMP3(string waveFileName, string destFilePath)
		{
			try
			{
				// The encoder is run as lame.exe from the application base directory with both
				// paths quoted, for example -b128 --resample 22.05 -m j "in.wav" "out.mp3", which
				// selects joint-stereo mode.
				int convertedBitrate = 128; //The Converted MP3's Bitrate (8 - 320)
				double convertedSamplerate = 22.05; //The Converted MP3's samplerate (16, 22.05, 32, 37.8, 44.1, 48)
													//to increase filesize: convertedBitrate up and convertedSamplerate up (convertedSamplerate can't be 48 in this case!)

				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
				startInfo.UseShellExecute = false;
				startInfo.CreateNoWindow = true;
				startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
				startInfo.FileName = System.AppDomain.CurrentDomain.BaseDirectory + @"\lame.exe";
				startInfo.Arguments = "-b" + convertedBitrate.ToString() + " --resample " + convertedSamplerate.ToString()
					+ " -m j \"" + EscapeArgument(waveFileName) + "\" \"" + EscapeArgument(destFilePath) + "\"";

				System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo);
				// The call blocks until the encoder exits and then for one more second. Errors are
				// logged under ConvertWAVtoMP3 and not rethrown.
				process.WaitForExit();
				process.Close();
				process.Dispose();

				System.Threading.Thread.Sleep(1000);
			}
			catch (Exception e)
			{

				Log.Error("ConvertWAVtoMP3", e.Message);
			}
		}
		/// <summary>
		/// Backslash-escapes double quotes so a path that contains one stays a single quoted
		/// argument; null passes through unchanged.
		/// </summary>
		private static string EscapeArgument(string value)
		{
			return value == null ? null : value.Replace("\"", "\\\"");
		}
		internal static string GetFileTimeDuration(string flPath) {
			try
			{
				var tagFile = TagLib.File.Create(flPath, TagLib.ReadStyle.Average);
				// The duration is truncated to whole seconds and split with zero padding, so
				// 3725.9 s gives 01:02:05; hours past 99 widen the first field. A read failure is
				// logged and returns null.
				int totalSeconds = (int)tagFile.Properties.Duration.TotalSeconds;
				int hrs = totalSeconds / 60 / 60;
				int mins = (totalSeconds / 60) % 60;
				int secs = (totalSeconds % 60);
				return string.Format("{0:D2}:{1:D2}:{2:D2}", hrs, mins, secs);
			}
			catch (Exception e)
			{

				Log.Error("GetFileTimeDuration", e.Message);
				return null;
			}
		}
		public static bool UploadDictation(List<UploadDictationFromDevice> lstMp3,string userID) {
			try
			{
				// Get the object used to communicate with the server.
				string mainDir = "Audio";
				// The parent folder is created before the user folder because each call makes a
				// single path level. Uploading goes ahead whichever value they return.
				createDirectory(mainDir);
				createDirectory(mainDir+"/"+ userID);
				foreach (UploadDictationFromDevice item in lstMp3)
				{
					// Connectivity is checked before each file. Going offline or a failed upload
					// returns false at once, which leaves later items unsent and earlier items
					// with their recorded status. An empty list returns true.
					if (CrossConnectivity.Current.IsConnected)
					{
						FtpWebResponse response = null;
						try
						{
							FtpWebRequest request = (FtpWebRequest)
								 WebRequest.Create(new Uri(eRecordBusiness.Service.ServiceEndPoints.FtpAt("ftp://203.0.113.10") + "/" + mainDir + "/" + userID + "/" + item.FileName));
							request.Credentials = new NetworkCredential("<ftp-user>",
									"<ftp-password>");
							request.UseBinary = true;
							request.UsePassive = true;
							request.KeepAlive = true;
							request.Method = WebRequestMethods.Ftp.UploadFile;
							// Create buffer to hold the file.
							using (Stream requestStream = request.GetRequestStream())
							using (FileStream fileStream = File.OpenRead(item.FilePathForUpload))
							{
								// The whole file is read into one buffer sized to its length and
								// written in a single call; the using blocks close both streams
								// even on failure.
								byte[] buffer = new byte[fileStream.Length];
								//Read the file to the buffer and send to server.
								fileStream.Read(buffer, 0, buffer.Length);
								requestStream.Write(buffer, 0, buffer.Length);
								fileStream.Close();
								requestStream.Close();
							}
							//Get the response to see if the command worked.
							response = (FtpWebResponse)request.GetResponse();
							// Stores the status code text of the completed request on the item; a
							// finished transfer normally reports ClosingData.
							item.UploadStatus = response.StatusCode.ToString();
							response.Close();
							request = null;
						}
						catch (Exception e)
						{

							Log.Error("Upload Dictation", e.Message);
							if (CrossConnectivity.Current.IsConnected)
							{


								// response is non-null here only if GetResponse succeeded before
								// the failure. In that case any status other than ClosingData
								// becomes a failure message, and a null response leaves the item's
								// status untouched.
								if (response != null)
								{
									if (response.StatusCode != FtpStatusCode.ClosingData)
									{
										item.UploadStatus = "File upload failed!";
									}
									else
									{
										item.UploadStatus = response.StatusCode.ToString();
									}
								}
								return false;
							}
							else
							{
								return false;
							}
						}


					}
					else
					{
						return false;
					}
				}
				return true;
			}
			catch (Exception e)
			{
				Log.Error("Upload Dictation", e.Message);
				return false;
			}
		
		}
		/// <summary>
		/// Uses the same MKD logic as createDirectory but builds the URI from a different base
		/// address passed to FtpAt.
		/// </summary>
		public static bool  createDirectory1(string DirToCreate)
		{
			// get the object used to communicate with the server  
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(eRecordBusiness.Service.ServiceEndPoints.FtpAt("ftp://ftp.Smarterasp.net") + "/" + DirToCreate));
			request.Method = WebRequestMethods.Ftp.MakeDirectory;
			request.UseBinary = true;
			request.UsePassive = true;
			request.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
			try
			{
				FtpWebResponse response = (FtpWebResponse)request.GetResponse();
				Stream ftpStream = response.GetResponseStream();
				ftpStream.Close();
				response.Close();
				return true;
			}
			catch (WebException ex)
			{
				FtpWebResponse response = (FtpWebResponse)ex.Response;
				if (response?.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
				{
					response.Close();
					return true;
				}
				response?.Close();
				return false;
			}
		}
		public static bool createDirectory(string DirToCreate)
		{

			// get the object used to communicate with the server  
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(eRecordBusiness.Service.ServiceEndPoints.FtpAt("ftp://203.0.113.10") + "/" + DirToCreate));
			// Returns true when the folder is created, or when the server answers
			// ActionNotTakenFileUnavailable, the reply servers commonly give for an existing
			// folder. Any other FTP reply, or no reply, gives false, and errors other than
			// WebException propagate to the caller.
			request.Method = WebRequestMethods.Ftp.MakeDirectory;
			request.UseBinary = true;
			request.UsePassive = true;
			request.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
			try
			{
				FtpWebResponse response = (FtpWebResponse)request.GetResponse();
				Stream ftpStream = response.GetResponseStream();
				ftpStream.Close();
				response.Close();
				return true;
			}
			catch (WebException ex)
			{
				FtpWebResponse response = (FtpWebResponse)ex.Response;
				if (response?.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
				{
					response.Close();
					return true;
				}
				response?.Close();
				return false;
			}
		}
	}

}
