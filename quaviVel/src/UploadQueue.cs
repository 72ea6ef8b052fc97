/*
 * Keeps a plain-text upload queue for each application code in a file named from the application
 * path, the code and "uploadqueue.txt", with one line per image in the form album|file|time.
 * saveUploadQueue appends lines, and rewriteUploadQueue replaces the whole file from a list,
 * deleting it when the list is empty. The load methods read the lines back raw, as distinct album
 * names, or as the file names of one album. Every method but the constructor catches all
 * exceptions and returns false or an empty result, and SHFILEINFO gives a Unicode sequential
 * layout for native interop.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace quaviVel
{
	public class UploadQueue
	{
		
		
		public UploadQueue()
		{
		
		}

		#region Upload Queue
		public bool saveUploadQueue(string strAppPath,string strAppCode, string strAlbumName, string[] arrFileNames)
		{
			StreamWriter sw =null;
			try
			{
				// A null or empty list returns false before the file is opened, so no file is
				// created.
				if(arrFileNames == null  || arrFileNames.Length <= 0)
				{
					return false;
				}
				// Adds a trailing backslash so that appending the code and "uploadqueue.txt" puts
				// the file inside the folder rather than next to it.
				if (!strAppPath.EndsWith("\\"))
				{
					strAppPath += "\\";
				}	

				// Removes pipes from the album name because the pipe separates the fields, and the
				// loaders read token 0 as the album.
				strAlbumName =strAlbumName.Replace("|","");
				string strLine ;
				string strFileName = strAppPath + strAppCode + "uploadqueue.txt";
				// AppendText creates the file if it is missing and keeps the lines already queued.
				sw =  File.AppendText(strFileName);
				for (int i=0 ; i< arrFileNames.Length;  i++)
				{
					strLine = strAlbumName + "|" + arrFileNames[i] + "|" + DateTime.Now.ToString();
					sw.WriteLine(strLine);
				}
				return true;
			}
			catch(Exception )
			{
				return false;
			}
			finally
			{
				if(sw != null)sw.Close();	
			}
			
		
		}

		public bool rewriteUploadQueue(string strAppPath,string strAppCode, ArrayList arrlstUploadQueue)
		{
			StreamWriter sw =null;
			try
			{
				if (!strAppPath.EndsWith("\\"))
				{
					strAppPath += "\\";
				}	

				
				string strLine ;
				string strFileName = strAppPath + strAppCode + "uploadqueue.txt";
				// An empty list deletes the file. The loaders treat a missing file as an empty
				// queue.
				if(arrlstUploadQueue == null || arrlstUploadQueue.Count == 0)
				{
					File.Delete(strFileName);
					return true;
				}
				
				// CreateText truncates any existing file, so the list becomes the whole queue.
				sw =  File.CreateText(strFileName);
				for (int i=0 ; i< arrlstUploadQueue.Count;  i++)
				{
					// Each element is written through ToString, so the list should hold whole
					// album|file|time lines, such as those from loadUploadQueueArrayList.
					strLine = arrlstUploadQueue[i].ToString();
					sw.WriteLine(strLine);
				}
				return true;
			}
			catch(Exception )
			{
				return false;
			}
			finally
			{
				// Close is wrapped so that an error while closing cannot replace the returned
				// result.
				try{if(sw != null)sw.Close();}catch(Exception){}	
			}
			
		
		}

		public string[] loadAlbumsInUploadQueue(string strAppPath, string strAppCode)
		{
			string[] strRt  = new string[0];
			StreamReader sr =null;
			ArrayList arrlstAlbums =new ArrayList();
			try
			{
				char[] strDelimiter ={'|'};
			
				string strAlbumName ="";
				if (!strAppPath.EndsWith("\\"))
				{
					strAppPath += "\\";
				}	
				string strUploadQueueFile = strAppPath + strAppCode + "uploadqueue.txt";
				if(!File.Exists(strUploadQueueFile))
				{
					return strRt;
				}
				sr = new StreamReader (strUploadQueueFile);
				string strLine;
				string[] strTokens;
				
				// Peek returns a negative value at end of stream, so every line is read.
				while (sr.Peek() >= 0) 
				{
					strLine = sr.ReadLine();
					strTokens = strLine.Split(strDelimiter);
					strAlbumName = strTokens[0];
					// The linear check drops repeats and keeps first-seen order; lines A|x, B|y
					// and A|z give [A, B].
					if(!isAlbumeInArrayList(strAlbumName, arrlstAlbums))
					{
						arrlstAlbums.Add(strAlbumName);
					}

					
				}
				strRt = (string[])arrlstAlbums.ToArray(typeof(string));
				return strRt;

			}
			catch(Exception )
			{
				return strRt;
			}
			finally
			{
				try{if(sr != null)sr.Close();}catch(Exception){}
			}
			
		}

		/// <summary>
		/// Compares the album with each element's ToString using ordinal, case-sensitive string
		/// equality. A null or empty list gives false.
		/// </summary>
		public bool isAlbumeInArrayList(string strAlbum, ArrayList arrlstAlbumNames)
		{
			try
			{
				if(arrlstAlbumNames == null || arrlstAlbumNames.Count <= 0)
				{
					return false;
				}
				for (int i = 0 ; i < arrlstAlbumNames.Count ; i++)
				{
					if(strAlbum == arrlstAlbumNames[i].ToString())
					{
						return true;
					}
				}
				return false;
			}
			catch(Exception )
			{
				return false;
			}
		}

		public ArrayList loadUploadQueueArrayList(string strAppPath, string strAppCode)
		{
			ArrayList arrlstRt = new ArrayList();
			StreamReader sr =null;
			try
			{
				if (!strAppPath.EndsWith("\\"))
				{
					strAppPath += "\\";
				}	
				string strUploadQueueFile = strAppPath + strAppCode + "uploadqueue.txt";
				if(!File.Exists(strUploadQueueFile))
				{
					return arrlstRt;
				}
				sr = new StreamReader (strUploadQueueFile);
				string strLine;
				
				while (sr.Peek() >= 0) 
				{
					strLine = sr.ReadLine();
					// Lines are kept unparsed, ready for rewriteUploadQueue or
					// loadImageFilesByAlbumInArrayList.
					arrlstRt.Add(strLine);			
				}
				return arrlstRt;

			}
			catch(Exception )
			{
				return arrlstRt;
			}
			finally
			{
				try{if(sr != null)sr.Close();}catch(Exception){}
			}
			
		}

		public string[] loadImageFilesByAlbumInUploadQueue(string strAppPath, string strAppCode, string strAlbumName)
		{
			string[] strRt  = new string[0];
			StreamReader sr =null;
			ArrayList arrlstImageFiles =new ArrayList();
			try
			{
				char[] strDelimiter ={'|'};
			
				string strLoadedAlbumName ="";
				string strFileName="";
				if (!strAppPath.EndsWith("\\"))
				{
					strAppPath += "\\";
				}	
				string strUploadQueueFile = strAppPath + strAppCode + "uploadqueue.txt";
				if(!File.Exists(strUploadQueueFile))
				{
					return strRt;
				}
				sr = new StreamReader (strUploadQueueFile);
				string strLine;
				string[] strTokens;
				
				while (sr.Peek() >= 0) 
				{
					strLine = sr.ReadLine();
					strTokens = strLine.Split(strDelimiter);
					strLoadedAlbumName = strTokens[0];
					// A line with no pipe makes token 1 throw. The catch then returns an empty
					// array, dropping any matches already found.
					strFileName = strTokens[1];
					// Album names must match exactly, including case.
					if(strAlbumName == strLoadedAlbumName)
					{
						arrlstImageFiles.Add(strFileName);
					}

					
				}
				strRt = (string[])arrlstImageFiles.ToArray(typeof(string));
				return strRt;

			}
			catch(Exception )
			{
				return strRt;
			}
			finally
			{
				try{if(sr != null)sr.Close();}catch(Exception){}
			}
		
		}

		/// <summary>
		/// Applies the same album filter to an in-memory list, so the file is not read again.
		/// </summary>
		public string[] loadImageFilesByAlbumInArrayList(string strAlbumName, ArrayList arrlstUploadQueue)
		{
			string[] strRt  = new string[0];
			ArrayList arrlstImageFiles =new ArrayList();
			try
			{
				char[] strDelimiter ={'|'};
			
				string strLoadedAlbumName ="";
				string strFileName="";
				if(arrlstUploadQueue == null || arrlstUploadQueue.Count == 0)
				{
					return strRt;
				}
				string strLine;
				string[] strTokens;
				
				for(int i = 0 ; i < arrlstUploadQueue.Count ; i ++) 
				{
					strLine =arrlstUploadQueue[i].ToString();
					strTokens = strLine.Split(strDelimiter);
					strLoadedAlbumName = strTokens[0];
					strFileName = strTokens[1];
					if(strAlbumName == strLoadedAlbumName)
					{
						arrlstImageFiles.Add(strFileName);
					}

					
				}
				strRt = (string[])arrlstImageFiles.ToArray(typeof(string));
				return strRt;

			}
			catch(Exception )
			{
				return strRt;
			}
		
		}
		#endregion

	}



	#region Struct SHFILEINFOW

	/// <summary>
	/// Strings are marshaled as fixed inline Unicode buffers of 260 and 80 characters.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
		public string szTypeName;
	};
	#endregion

}
