// Stand-in for the commercial unzip control that runUploader's UNZIP.cs drives: only the members
// UNZIP.cs uses. Assigning ActionDZ = dzuz_Extract extracts ZIPFile into Destination with
// System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

namespace dzDownloader
{
	public class CDUnZipNET
	{
		[Flags]
		public enum UNZIPSUBOPTION
		{
			dzuso_UseOemCp = 1
		}

		public enum DUZACTION
		{
			dzuz_Extract
		}

		public enum UNZIPRESPONSE
		{
			UE_OK,
			UE_CANCEL,
			UE_OPEN,
			UE_ERROR
		}

		public enum MSGID
		{
			MSGID_UZ_CHECKING_ENDING,
			MSGID_UZ_CHECKING_STARTING,
			MSGID_UZ_CHECKING_TERMINATED,
			MSGID_UZ_CONVERT_INFO_FORMAT,
			MSGID_UZ_EXTRACT_INFO_NOTFOUND,
			MSGID_UZ_CRC_ERROR,
			MSGID_UZ_NO_DRIVESPACE,
			MSGID_UZ_RENAME_FAILED,
			MSGID_UZ_RENAME_INFO,
			MSGID_UZ_RENAME_INVALID,
			MSGID_UZ_RENAME_IS_A_DIRECTORY,
			MSGID_UZ_CHECKING_WARNING,
			MSGID_UZ_RENAME_INFO2
		}

		public delegate void OnUnZipMajorStatus(string lpstrItem, int percent, ref int rc);
		public delegate void OnUnZipMinorStatus(string lpstrItem, int percent, ref int rc);
		public delegate void OnUnZipMessageCallback(MSGID MsgID, uint mbType, int p1, int p2, ref string str1, ref string str2, ref int rc);

		public event OnUnZipMajorStatus UnZipMajorStatus;
		public event OnUnZipMinorStatus UnZipMinorStatus;
		public event OnUnZipMessageCallback UnZipMessageCallback;

		public bool UseEncodedBinary { get; set; }
		public int WaitSeconds { get; set; }
		public bool BackgroundProcessFlag { get; set; }
		public bool DecryptFlag { get; set; }
		public string Destination { get; set; }
		public string Filespec { get; set; }
		public string ExtProgTitle { get; set; }
		public string ZIPFile { get; set; }
		public int UnZIPIndex { get; set; }
		public bool FreshenFlag { get; set; }
		public bool UpdateFlag { get; set; }
		public int ReturnCount { get; set; }
		public string ReturnString { get; set; }
		public string UnZIPString { get; set; }
		public int UnZIPStringOffset { get; set; }
		public int UnZIPStringSize { get; set; }
		public int StartingOffset { get; set; }
		public int MemoryBlockSize { get; set; }
		public bool OverwriteFlag { get; set; }
		public bool TestFlag { get; set; }
		public bool QuietFlag { get; set; }
		public bool AllQuiet { get; set; }
		public bool RecurseFlag { get; set; }
		public bool NoDirectoryItemsFlag { get; set; }
		public bool NoDirectoryNamesFlag { get; set; }
		public bool ConvertLFToCRLFFlag { get; set; }
		public bool DiagnosticFlag { get; set; }
		public bool RenameCallbackFlag { get; set; }
		public UNZIPSUBOPTION UnzipSubOptions { get; set; }
		public int UnzipSubOptions2 { get; set; }
		public int zi_attr { get; set; }
		public int zi_cMethod { get; set; }
		public int zi_cOption { get; set; }
		public int zi_cPathType { get; set; }
		public int zi_crc_32 { get; set; }
		public int zi_cSize { get; set; }
		public string zi_DateTime { get; set; }
		public string zi_FileName { get; set; }
		public int zi_Index { get; set; }
		public int zi_oSize { get; set; }
		public int zi_resv1 { get; set; }
		public int zi_ExtVersion { get; set; }
		public bool MajorStatusFlag { get; set; }
		public bool MinorStatusFlag { get; set; }
		public bool MessageCallbackFlag { get; set; }

		public UNZIPRESPONSE ErrorCode { get; private set; }

		/// <summary>
		/// Assigning an action runs it at once.
		/// </summary>
		public DUZACTION ActionDZ
		{
			set
			{
				if (value == DUZACTION.dzuz_Extract)
				{
					Extract();
				}
			}
		}

		private void Extract()
		{
			ZipArchive zip;
			try
			{
				zip = ZipFile.OpenRead(ZIPFile);
			}
			catch (Exception e)
			{
				Fail(UNZIPRESPONSE.UE_OPEN, MSGID.MSGID_UZ_CHECKING_TERMINATED, e.Message);
				return;
			}

			using (zip)
			{
				int i = 0;
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
					if (MajorStatusFlag && UnZipMajorStatus != null)
					{
						int rc = 0;
						UnZipMajorStatus(entry.FullName, i * 100 / zip.Entries.Count, ref rc);
						if (rc != 0)
						{
							ErrorCode = UNZIPRESPONSE.UE_CANCEL;
							return;
						}
					}
					i++;

					string strTarget = Path.Combine(Destination, entry.FullName.Replace('/', Path.DirectorySeparatorChar));
					try
					{
						if (entry.Name == "")
						{
							Directory.CreateDirectory(strTarget);
							continue;
						}
						Directory.CreateDirectory(Path.GetDirectoryName(strTarget));
						if (File.Exists(strTarget) && !OverwriteFlag)
						{
							continue;
						}
						entry.ExtractToFile(strTarget, true);
					}
					catch (Exception e)
					{
						Fail(UNZIPRESPONSE.UE_ERROR, MSGID.MSGID_UZ_CRC_ERROR, e.Message);
						return;
					}
				}
			}
			ErrorCode = UNZIPRESPONSE.UE_OK;
		}

		private void Fail(UNZIPRESPONSE code, MSGID msg, string strMessage)
		{
			ErrorCode = code;
			if (MessageCallbackFlag && UnZipMessageCallback != null)
			{
				string str1 = strMessage;
				string str2 = "";
				int rc = 0;
				UnZipMessageCallback(msg, 0, 0, 0, ref str1, ref str2, ref rc);
			}
		}
	}
}
