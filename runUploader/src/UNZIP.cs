/*
 * Extracts every entry of a ZIP archive into a destination folder through a CDUnZipNET object.
 * DoUnZIP creates a new object and sets its options. It then attaches three event handlers and
 * clears the cancel flag. Last, it assigns ActionDZ and turns the resulting ErrorCode into a
 * string. The two status handlers share m_bCancelUNZIP: while it is true they report 1 back in rc.
 * The message handler only sets a caption string for known message ids.
 */
using System;
using dzDownloader;

namespace runUploader
{
	/// <summary>
	/// Class that implement the unZIP function used to create the application.
	/// </summary>
	public class UNZIP
	{
		/// <summary>
		/// Read by both status handlers on every callback and reset to false by each DoUnZIP call,
		/// so a true value set before a call has no effect.
		/// </summary>
		public bool m_bCancelUNZIP;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public UNZIP()
		{}	
		
		/// <summary>
		/// Execute the unZip action.
		/// </summary>
		/// <param name="strZIPFilename">A string, name of the file to unzip</param>
		/// <param name="strFolderZipTo">A string, name of the folder where it to unzip</param>
		/// <returns>A string with the result of the operation (empty when OK, or the error)</returns>
		public string DoUnZIP( string strZIPFilename, string strFolderZipTo )
		{
			// Any exception while building or running the extractor ends here and produces the
			// fixed message below instead of the error code.
			try
			{
				CDUnZipNET oDUzn = new CDUnZipNET();
	
				#region set the values of each field of the structure

				//Options : Setting up the functionality
				oDUzn.UseEncodedBinary				= true;
				oDUzn.WaitSeconds					= 0;
				oDUzn.BackgroundProcessFlag			= false;
				oDUzn.DecryptFlag					= false;
				oDUzn.Destination					= strFolderZipTo;
				oDUzn.Filespec						= "*.*";
				oDUzn.ExtProgTitle					= "";
				oDUzn.ZIPFile						= strZIPFilename;
				oDUzn.UnZIPIndex					= -1;
				oDUzn.FreshenFlag					= false;
				oDUzn.UpdateFlag					= false;
				oDUzn.ReturnCount					= 0;
				oDUzn.ReturnString					= "";
				oDUzn.UnZIPString					= "";
				oDUzn.UnZIPStringOffset				= 0;
				oDUzn.UnZIPStringSize				= 0;
				oDUzn.StartingOffset				= 0;
				oDUzn.MemoryBlockSize				= 0;
				// Existing files in the destination are replaced rather than kept.
				oDUzn.OverwriteFlag					= true;
				oDUzn.TestFlag						= false;
				
				//Dialog : Setting up the display
				oDUzn.QuietFlag						= true;
				oDUzn.AllQuiet						= false;
				
				oDUzn.RecurseFlag					= true;
				oDUzn.NoDirectoryItemsFlag			= false;
				oDUzn.NoDirectoryNamesFlag			= false;
				oDUzn.ConvertLFToCRLFFlag			= false;
				oDUzn.DiagnosticFlag				= false;
				oDUzn.RenameCallbackFlag			= false;
				oDUzn.UnzipSubOptions				= 0;
				// UnzipSubOptions is zeroed first so the OEM code page option ends up as the only
				// sub option set.
				oDUzn.UnzipSubOptions				|= CDUnZipNET.UNZIPSUBOPTION.dzuso_UseOemCp;
				oDUzn.UnzipSubOptions2				= 0;
				
				oDUzn.zi_attr						= 0;
				oDUzn.zi_cMethod					= 0;
				oDUzn.zi_cOption					= 0;
				oDUzn.zi_cPathType					= 0;
				oDUzn.zi_crc_32						= 0;
				oDUzn.zi_cSize						= 0;
				oDUzn.zi_DateTime					= "";
				oDUzn.zi_FileName					= "";
				oDUzn.zi_Index						= 0;
				oDUzn.zi_oSize						= 0;
				oDUzn.zi_resv1						= 0;
				oDUzn.zi_ExtVersion					= 0;		
				
				//Event : Setting up the events
				oDUzn.MajorStatusFlag				= true;
				oDUzn.MinorStatusFlag				= true;
				oDUzn.MessageCallbackFlag			= true;

				//Additional events settings
				oDUzn.UnZipMajorStatus				+= new CDUnZipNET.OnUnZipMajorStatus( this.UnZipMajorStatus_event );
				oDUzn.UnZipMinorStatus				+= new CDUnZipNET.OnUnZipMinorStatus( this.UnZipMinorStatus_event );
				oDUzn.UnZipMessageCallback			+= new CDUnZipNET.OnUnZipMessageCallback( this.UnZipMessageCallback_event );

				m_bCancelUNZIP						= false;

				#endregion
				
				// Assigned only after every option and handler above is in place, since ErrorCode
				// is read straight after it.
				oDUzn.ActionDZ						= CDUnZipNET.DUZACTION.dzuz_Extract;

				// The enum value is compared by its name, so only the UE_OK name maps to success,
				// for example returning "" rather than "UE_OK".
				if ( oDUzn.ErrorCode.ToString() == "UE_OK" )
				{
					return "";
				}
				else
				{
					return oDUzn.ErrorCode.ToString();
				}
			}
			catch ( Exception )
			{
				return "Error to open the package.";
			}
		}

		#region events of the control library

		/// <summary>
		/// Writes rc as 1 while m_bCancelUNZIP is true and as 0 otherwise; the item and percent
		/// arguments are not used.
		/// </summary>
		private void UnZipMajorStatus_event(string lpstrItem, int percent, ref int rc)
		{
			try
			{
				if ( m_bCancelUNZIP )
				{
					rc = 1;
				}
				else
				{
					rc = 0;
				}
			}
			catch ( Exception )
			{}
		}

		private void UnZipMinorStatus_event(string lpstrItem, int percent, ref int rc)
		{
			try
			{
				if ( m_bCancelUNZIP )
				{
					rc = 1;
				}
				else
				{
					rc = 0;
				}
			}
			catch ( Exception )
			{}
		}

		private void UnZipMessageCallback_event(CDUnZipNET.MSGID MsgID, uint mbType, int p1, int p2, ref string str1, ref string str2, ref int rc)
		{
			try
			{
				// Set before the switch, so ids not listed below also leave rc as -1 and str2
				// unchanged.
				rc = -1;
				switch ( MsgID )
				{
					case CDUnZipNET.MSGID.MSGID_UZ_CHECKING_ENDING:
					case CDUnZipNET.MSGID.MSGID_UZ_CHECKING_STARTING:
						// Checking start and end messages get a plain caption, while the groups
						// below add an Error or Warning suffix.
						str2 = "Template ZIP";
						break;

					case CDUnZipNET.MSGID.MSGID_UZ_CHECKING_TERMINATED:
					case CDUnZipNET.MSGID.MSGID_UZ_CONVERT_INFO_FORMAT:
					case CDUnZipNET.MSGID.MSGID_UZ_EXTRACT_INFO_NOTFOUND:
					case CDUnZipNET.MSGID.MSGID_UZ_CRC_ERROR:
					case CDUnZipNET.MSGID.MSGID_UZ_NO_DRIVESPACE:
					case CDUnZipNET.MSGID.MSGID_UZ_RENAME_FAILED:
					case CDUnZipNET.MSGID.MSGID_UZ_RENAME_INFO:
					case CDUnZipNET.MSGID.MSGID_UZ_RENAME_INVALID:
					case CDUnZipNET.MSGID.MSGID_UZ_RENAME_IS_A_DIRECTORY:
						str2 = "Template ZIP - Error";
						break;

					case CDUnZipNET.MSGID.MSGID_UZ_CHECKING_WARNING:
					case CDUnZipNET.MSGID.MSGID_UZ_RENAME_INFO2:
						str2 = "Template ZIP - Warning";
						break;
				}
			}
			catch ( Exception )
			{}
		}

		#endregion
	}
}
