using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace poUtils
{
	/// <summary>
	/// Appends errors to errlog.txt in the folder kept in the registry, or in the program's
	/// folder when none is kept.
	/// </summary>
	public class poErrLog
	{
		/// <summary>
		/// Registry key path, the product's key that poSaveUploadLogin uses too
		/// </summary>
		private string m_KeyPath = @"Software\PelriRio\ScrapbookFlair";

		public poErrLog()
		{
		}

		public void setErrLogPathInRegistry(string strPath)
		{
			try
			{
				RegistryKey rk = Registry.LocalMachine.CreateSubKey(m_KeyPath);
				rk.SetValue("ErrLogPath", strPath);
				rk.Close();
			}
			catch(Exception)
			{
			}
		}

		public void logError(string strMethodName, Exception e)
		{
			StreamWriter sw = null;
			try
			{
				string strPath = "";
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(m_KeyPath);
				if (rk != null)
				{
					strPath = (string)rk.GetValue("ErrLogPath", "");
					rk.Close();
				}
				if (strPath == "")
				{
					strPath = Application.StartupPath;
				}
				if (!strPath.EndsWith("\\"))
				{
					strPath += "\\";
				}
				sw = File.AppendText(strPath + "errlog.txt");
				sw.WriteLine(DateTime.Now.ToString() + " " + strMethodName + ": " + e.Message);
			}
			catch(Exception)
			{
			}
			finally
			{
				try{if(sw != null)sw.Close();}catch(Exception){}
			}
		}
	}
}
