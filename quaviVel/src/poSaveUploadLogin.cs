using System;
using Microsoft.Win32;

namespace quaviVel
{

	/// <summary>
	/// Aims at saving settings using the computer's registry 
	/// </summary>
	public class poSaveUploadLogin
	{
		#region Private Variables
		/// <summary>
		/// Registry key path 
		/// </summary>
		private string m_KeyPath = @"Software\PelriRio\ScrapbookFlair";
		#endregion

		#region Public Variables
		/// <summary>
		/// Variable that holds the AppName(the Module name)
		/// </summary>
		private string m_strModuleName = "";
		#endregion

		public poSaveUploadLogin()
		{
		}


		/// <summary>
		/// Reads a scpecified entry(keyname) from the registry
		/// </summary>
		/// <param name="strKeyname">The key to read from registry.</param> 
		/// <returns>The value in the registry entry</returns>
		private  string readKey(string strKeyname)
		{
			RegistryKey rk = null;
			try
			{
				// The key is opened under LocalMachine and read-only. A missing key, or one with
				// no values, reads as "".
				rk = Registry.LocalMachine.OpenSubKey(m_KeyPath);
				if (rk == null||rk.ValueCount==0)
                    return "";
				// A value that is not a string makes this cast throw, and the catch turns that
				// into "".
				string str = (string)rk.GetValue(strKeyname);
				rk.Close();
				if(str==null)
					str = "";
				return str;
			}
			catch(Exception)
			{
				return "";
			}
			finally
			{
				if (rk != null)
					rk.Close();
			}
		}

		#region Write commands
		/// <summary>
		/// Writes values in a specified entry
		/// </summary>
		/// <param name="strKeyname">The key to write to.</param>
		/// <param name="newKey">Value to insert into the key.</param> 
		/// <remarks>Encrypts value before writting</remarks>
		private bool  writeKey(string strKeyname, string newKey)
		{
			try
			{
				// Writing under LocalMachine can be refused without administrator rights. Any
				// exception here becomes false.
				RegistryKey rk = Registry.LocalMachine.CreateSubKey(m_KeyPath);
				// Values are stored encrypted. readKey returns them raw, and getUploadLogin
				// decrypts them.
				string newKeyEnc = EncryptString(newKey);
				rk.SetValue(strKeyname,newKeyEnc);
				rk.Close();
				return(true);
			}
			catch(Exception)
			{
				return(false);
			}

		}
		#endregion

		#region Public commands
		public bool getUploadLogin(string strAppCode, ref string strEmail, ref string strPassword)
		{
			try
			{
				// The value names combine the app code with a suffix, e.g. "SP" gives
				// "SPUserEmail".
				strEmail = DecryptString(readKey(strAppCode + "UserEmail"));
				strPassword = DecryptString(readKey(strAppCode + "FlairUser"));
				return(true);
			}
			catch(Exception)
			{
				return(false);
			}
		}

		public bool saveUploadLogin(string strAppCode, string strEmail, string strPassword)
		{
			try
			{
				// The results from writeKey are not checked. True means only that no exception
				// escaped.
				this.writeKey(strAppCode + "UserEmail", strEmail);
				this.writeKey(strAppCode + "FlairUser", strPassword);
				return(true);
			}
			catch(Exception)
			{
				return(false);
			}
		}

		public bool getProdVerInfo(ref string strProdVerInfo)
		{
			try
			{
				// This is returned as stored, without DecryptString.
				strProdVerInfo = this.readKey("ProdVerInfo");
				return(true);
			}
			catch(Exception)
			{
				return(false);
			}
		}
		#endregion

		#region EncDec
		/// <summary>
		/// Each character is shifted down by the key digit at its index. Text longer than strKeys
		/// throws, and the text is then stored unencrypted.
		/// </summary>
		private string EncryptString(string strTextIn)
		{
			try
			{
                string strKeys = "1231211233332213132121312311131331231313131213113231313";
				char[] cKeyChar = strKeys.ToCharArray();
				string strTextOut = "";
				int iChar;

				for(int i = 0; i < strTextIn.Length; i++)
				{					
					iChar = (Convert.ToInt32(strTextIn.ToCharArray()[i]) - Convert.ToInt32(cKeyChar[i].ToString()));
					strTextOut = strTextOut + Convert.ToChar(iChar).ToString();
				}
				return(strTextOut);
			}
			catch(Exception)
			{
				return(strTextIn);
			}
		}

		/// <summary>
		/// Adds back the digit that EncryptString subtracted at each index.
		/// </summary>
		private string DecryptString(string strTextIn)
		{
			try
			{
				string strKeys = "1231211233332213132121312311131331231313131213113231313";
				char[] cKeyChar = strKeys.ToCharArray();
				string strTextOut = "";
				int iChar;

				for(int i = 0; i < strTextIn.Length; i++)
				{					
					iChar = (Convert.ToInt32(strTextIn.ToCharArray()[i]) + Convert.ToInt32(cKeyChar[i].ToString()));
					strTextOut = strTextOut + Convert.ToChar(iChar).ToString();
				}
				return(strTextOut);
			}
			catch(Exception)
			{
				return(strTextIn);
			}
		}

		#endregion

	}
}
