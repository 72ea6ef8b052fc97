/*
 * Splits a file into numbered .pie pieces and rebuilds it from them. splitFile reads the source in
 * fixed-size blocks and writes each block as root_NNNN.pie. Each block is framed by a four-char
 * serial and an 11-char end marker, and piece 0000 also carries a 1024-char header with the
 * original name, size and piece count. concatFile reads that header and has checkPieces run
 * verifyPiece on every piece. It then strips the framing, appends the data into the target folder,
 * compares the size and deletes the pieces. Every failure path sets strErrorMessage and returns -1
 * or false.
 */
namespace quaviVel
{
	using System;
	using System.IO;
	using System.Linq;

	public class FileSplitter
	{
		protected string strSrcFileName;
		protected string strTgtFileName;
		/// <summary>
		/// Holds the message of the latest failure; no method clears it, so after a success it may
		/// still hold an older message.
		/// </summary>
		public string strErrorMessage;

		public FileSplitter()
		{
		}
		/// <summary>
		/// Returns the piece count, or -1 with strErrorMessage set. Piece i goes to
		/// strTgtFileName_i.pie, with i as four zero-padded digits, and only piece 0000 carries the
		/// header.
		/// </summary>
		public int splitFile(string strSrcFileName, string strTgtFileName, long lSplitSize)
		{
			System.IO.FileStream fs = null;
			FileStream chunkFs = null;
			try
			{
				//1) split the file
				
				if (!System.IO.File.Exists(strSrcFileName))
				{
					strErrorMessage = " Source File does not exist: " + strSrcFileName;
					return -1;
				}

				if (strTgtFileName.Trim().Length == 0) 
				{
					strErrorMessage = " Invalid Target File path: "  + strTgtFileName;
					return -1;
				}

				if (lSplitSize <=0) 
				{
					strErrorMessage = " Inalid split size: " + lSplitSize;
					return -1;
				}

				System.IO.FileInfo fi1 = new System.IO.FileInfo(strSrcFileName);
				long fileSize = fi1.Length;
				// Ceiling of fileSize / lSplitSize. For example, 10 bytes at size 4 gives 10/4+1 =
				// 3 pieces (4, 4, 2), while 8 bytes gives 3 and the exact fit below drops it to 2.
				// An empty source keeps 1, but ReadBytes then returns nothing and the loop stops
				// before any piece is created.
				long loopTimes = fileSize / lSplitSize + 1;
				if (fileSize > 0 && fileSize % lSplitSize == 0)
				{
					loopTimes--;
				}

				// Serials are four digits, so a file takes at most 9999 pieces.
				if (loopTimes > 9999)
				{
					strErrorMessage = " Too many pieces: " + loopTimes;
					return -1;
				}

				fs = new	FileStream(strSrcFileName,FileMode.Open,FileAccess.Read);
				System.IO.BinaryReader br = new BinaryReader(fs);

				string extendNameChar = "";

				for (long i=0; i<loopTimes; i++) 
				{
					byte[] rb = new byte[lSplitSize];
					// Convert.ToInt32 throws for split sizes above int.MaxValue, which ends in the
					// catch with -1. The last block may come back shorter than lSplitSize.
					rb = br.ReadBytes(Convert.ToInt32(lSplitSize));

					if (rb.Length == 0)
					{
						break;
					}
					
					string  sSerial =  i.ToString().PadLeft(4, '0');
					
					string strChunkName = strTgtFileName + "_" + sSerial + ".pie";
					chunkFs = new FileStream(strChunkName,FileMode.Create,FileAccess.Write);
					BinaryWriter chunkBw = new BinaryWriter(chunkFs);

					if (i ==0) 
					{
						/*Add the file head*/
						Random rd = new Random();
						// The index is neither the first nor the last char of the name. For a
						// one-char name the bounds are reversed and Next throws, so the split
						// fails with -1.
						int rdm = rd.Next(1, fi1.Name.Length - 1);
						extendNameChar =  fi1.Name.Substring(rdm, 1);

						// The marker char must be neither whitespace nor a dot, and must encode to one
						// byte. A name with no such char between its first and last char takes "_".
						while ((extendNameChar.Trim().Length == 0) || (extendNameChar == ".") || (extendNameChar[0] > 127)) 
						{
							if (!fi1.Name.Substring(1, fi1.Name.Length - 2).Any(c => !Char.IsWhiteSpace(c) && c != '.' && c <= 127))
							{
								extendNameChar = "_";
								break;
							}
							rdm = rd.Next(1, fi1.Name.Length - 1);
							extendNameChar =  fi1.Name.Substring(rdm, 1);
						}

						// Header layout by char offset: 0-3 is the marker four times, 4-258 is the
						// name padded right with NUL, 259-290 is the size padded left with NUL,
						// and 291-298 is the piece count padded left with NUL. NUL fills the rest
						// up to 1024. concatFile and checkHeader read these exact offsets.
						string strHeader = extendNameChar + extendNameChar + extendNameChar + extendNameChar + fi1.Name.PadRight(255, '\0') 
							+ fileSize.ToString().PadLeft(32, '\0') + loopTimes.ToString().PadLeft(8, '\0');
						
						strHeader = strHeader.PadRight(1024, '\0');
						//Convert string to char
						Char[] charHeader = strHeader.ToCharArray();

						chunkBw.Write(charHeader);
						chunkBw.Flush();
					
					}

					//Write header
					Char[] header = sSerial.ToCharArray();
					// Every piece, the lead included, holds the four-digit serial, the data block
					// and an 11-char end (four markers, END, four markers). A block of n bytes
					// therefore adds n + 15 bytes to its piece.
					chunkBw.Write(header);
					
					//Write chunk
					chunkBw.Write(rb);
					chunkBw.Flush();

					//write the file end
					string strEnd = extendNameChar + extendNameChar + extendNameChar + extendNameChar + "END" 
						+ extendNameChar + extendNameChar + extendNameChar + extendNameChar;

					//Convert string to char
					Char[] chEnd = strEnd.ToCharArray();
					
					//Write header
					chunkBw.Write(chEnd);
					chunkBw.Flush();

					//Close writer
					chunkBw.Close();
					chunkFs.Close();
				}

				br.Close();
				fs.Close();

				return Convert.ToInt32(loopTimes);
			}
			catch (System.Exception e)
			{
				strErrorMessage = e.Message;
				// Pieces already written stay on disk.
				if (chunkFs != null) chunkFs.Close();
				if (fs != null) fs.Close();
				return -1;
			}
		}
		/// <summary>
		/// Rebuilds the file from strSrcRootFileName_0000.pie onward into strTgtFilePath, under the
		/// name stored in the header. All pieces are verified before the target is created, and
		/// they are deleted only after the rebuilt length matches the stored size.
		/// </summary>
		public bool concatFile(string strSrcRootFileName, string strTgtFilePath)
		{
			try
			{
				string strSrcFileName = strSrcRootFileName + "_0000.pie";

				if (!System.IO.File.Exists(strSrcFileName))
				{
					strErrorMessage = " Source File does not exist: " + strSrcFileName;
					return false;
				}

				if (strTgtFilePath.Trim().Length == 0) 
				{
					strErrorMessage = " Invalid Target File path: "  + strTgtFilePath;
					return false;
				}

				//1) Check the head file and check the whole size
				System.IO.FileInfo fiFirstPiece = new System.IO.FileInfo(strSrcFileName);
				string strPieceExtend = fiFirstPiece.Extension;
				// Strips the extension and the four serial digits so piece names can be rebuilt.
				// For root C:\d\x this gives C:\d\x_, and piece 3 becomes C:\d\x_0003.pie.
				string strPieceRootName = strSrcFileName.Substring(0, strSrcFileName.Length - strPieceExtend.Length - 4);

				FileStream fs = new FileStream(strSrcFileName,FileMode.Open,FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);

				char[] charHeader = br.ReadChars(1024);

				string strHeadExtend = new string(charHeader, 0, 4);

				string strFileName = new string(charHeader, 4, 255);
				// NUL is not whitespace, so Trim() leaves it and the second Trim removes the NUL
				// padding.
				strFileName = strFileName.Trim().Trim('\0');

				string strFileSize = new string(charHeader, 259, 32);
				strFileSize = strFileSize.Trim().Trim('\0');

				string strChunckesTimes = new string(charHeader, 291, 8);
				strChunckesTimes = strChunckesTimes.Trim().Trim('\0');

				//Check headers
				if ((charHeader[0] != charHeader[1])
					|| (charHeader[1] != charHeader[2])
					|| (charHeader[2] != charHeader[3]))
				{
					strErrorMessage = " Invalid Lead File Header: " + strHeadExtend;
					br.Close();
					return false;
				}

				long lFileSize = 0;
				try
				{
					lFileSize = Convert.ToInt64(strFileSize);
				}
				catch (System.Exception)
				{
					strErrorMessage = " Invalid File Size: " + strFileSize;
					br.Close();
					return false;
				}

				int iChuncksNum = 0;
				try 
				{
					iChuncksNum = Convert.ToInt32(strChunckesTimes);
				}
				catch (System.Exception)
				{
					strErrorMessage = " Invalid loop Time: " + strChunckesTimes;
					br.Close();
					return false;
				}
				
				//Verify the pieces exists
				if (!checkPieces(strSrcRootFileName, iChuncksNum))
				{
					// checkPieces has already set strErrorMessage to the failing piece's name.
					br.Close();
					return false;
				}

				//The target ends with \
				if (!strTgtFilePath.EndsWith("\\"))
				{
					strTgtFilePath = strTgtFilePath + "\\";
				}

				/* Write to the flag file */
				string strFlagFileName = strTgtFilePath + strFileName;

				// The stored name must be non-empty, have no directory part and resolve inside the
				// target folder. The prefix test ignores case.
				if (strFileName.Length == 0
					|| Path.GetFileName(strFileName) != strFileName
					|| !Path.GetFullPath(strFlagFileName).StartsWith(Path.GetFullPath(strTgtFilePath), StringComparison.OrdinalIgnoreCase))
				{
					strErrorMessage = " Invalid File Name: " + strFileName;
					br.Close();
					return false;
				}

				FileStream fsTarget = new FileStream(strFlagFileName, FileMode.Create, FileAccess.Write);
				BinaryWriter bw = new BinaryWriter(fsTarget);

				//Begin loop
				for (int i=0; i<iChuncksNum; i++)
				{
					//Construct the file name
					if (i>0) 
					{

						string strFileSerial =  i.ToString().PadLeft(4, '0');
					
						string strRealFile = strPieceRootName+ strFileSerial + strPieceExtend;
						fiFirstPiece = new System.IO.FileInfo(strRealFile);
		
						fs = new FileStream(strRealFile,FileMode.Open,FileAccess.Read);
						br = new BinaryReader(fs);
					}

					// For piece 0 the reader that read the header is reused, so it already sits
					// past the header and fiFirstPiece still describes the lead piece.
					long lPieceSize = fiFirstPiece.Length;
					
					//Exclude header
					if (i==0) 
					{
						lPieceSize = lPieceSize - 1024;
					}

					byte[] bPieceBytes = new byte[lPieceSize];
				
					bPieceBytes = br.ReadBytes(Convert.ToInt32(lPieceSize));
					
					char[] cSerial = new char[4];

					for (int x=0; x<4; x++)
					{
						cSerial[x] = (char)bPieceBytes[x];
					}

					string strSerial = new string(cSerial);
					int iSerial;
					try 
					{
						iSerial = Convert.ToInt32(strSerial);

						// The serial must equal the loop index. For example, a file named _0002
						// that carries 0001 stops the rebuild.
						if (iSerial != i) 
						{
							strErrorMessage = " Invalid serial number: " + strSerial;
							br.Close();
							bw.Close();
							return false;
						}
					}
					catch (System.Exception)
					{
						strErrorMessage = " Invalid serial number: " + strSerial;
						br.Close();
						bw.Close();
						return false;
					}

					//Check end
					cSerial = new char[11];

					for (int x=0; x<11; x++)
					{
						cSerial[x] = (char)bPieceBytes[bPieceBytes.Length - 11 + x];
					}

					string strEnd = new string(cSerial);

					if (strEnd != strHeadExtend + "END" + strHeadExtend) 
					{
						strErrorMessage = " Invalid file end: " + strEnd;
						br.Close();
						bw.Close();
						return false;
					}

					//Write piece to file
					bw.Write(bPieceBytes,4, bPieceBytes.Length-15);
					bw.Flush();
					br.Close();
					fs.Close();
				}

				//End loop
				bw.Close();
				fsTarget.Close();

				//2) compare flag file size
				System.IO.FileInfo fi2 = new System.IO.FileInfo(strFlagFileName);

				// On a mismatch the rebuilt file and all pieces are left in place.
				if (fi2.Length != lFileSize) 
				{
					strErrorMessage = "Concatted file size different from original file size.";
					return false;
				}

				//The file is ok, delete all the pieces
				for (int i=0; i<iChuncksNum; i++)
				{
					string strFileSerial =  i.ToString().PadLeft(4, '0');
					
					string strRealFile = strPieceRootName+ strFileSerial + strPieceExtend;
					System.IO.FileInfo fiDeletedPiece = new System.IO.FileInfo(strRealFile);
					fiDeletedPiece.Delete();
				}

				return true;
			}
			catch (System.Exception e)
			{
				strErrorMessage = e.Message;
				return false;
			}
		}
		/// <summary>
		/// Reads only the lead piece's header and returns its piece count, or -1. The size is
		/// parsed only so that a non-numeric value fails, and the pieces themselves are not opened.
		/// </summary>
		public int checkHeader(string strSrcLeadFileName) 
		{		
			try
			{
				if (!System.IO.File.Exists(strSrcLeadFileName))
				{
					strErrorMessage = " Source File does not exist: " + strSrcLeadFileName;
					return -1;
				}


				//1) Check the head file and check the whole size
				FileStream fs = new FileStream(strSrcLeadFileName,FileMode.Open,FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);

				char[] charHeader = br.ReadChars(1024);

				string strHeadExtend = new string(charHeader, 0, 4);

				string strFileName = new string(charHeader, 4, 255);
				strFileName = strFileName.Trim().Trim('\0');

				string strFileSize = new string(charHeader, 259, 32);
				strFileSize = strFileSize.Trim().Trim('\0');

				string strChunckesTimes = new string(charHeader, 291, 8);
				strChunckesTimes = strChunckesTimes.Trim().Trim('\0');

				//Check headers
				if ((charHeader[0] != charHeader[1])
					|| (charHeader[1] != charHeader[2])
					|| (charHeader[2] != charHeader[3]))
				{
					strErrorMessage = " Invalid Lead File Header: " + strHeadExtend;
					br.Close();
					return -1;
				}

				long lFileSize = 0;
				try
				{
					lFileSize = Convert.ToInt64(strFileSize);
				}
				catch (System.Exception)
				{
					strErrorMessage = " Invalid File Size: " + strFileSize;
					br.Close();
					return -1;
				}

				int iChuncksNum = 0;
				try 
				{
					iChuncksNum = Convert.ToInt32(strChunckesTimes);
				}
				catch (System.Exception)
				{
					strErrorMessage = " Invalid loop Time: " + strChunckesTimes;
					br.Close();
					return -1;
				}

				br.Close();
				fs.Close();

				return iChuncksNum;

			}
			catch (System.Exception e)
			{
				strErrorMessage = e.Message;
				return -1;
			}
		}
		/// <summary>
		/// Checks one piece's framing. The first four bytes after any header must parse as an
		/// integer, and the last 11 must have END at chars 4-6. The serial is not compared with the
		/// name, and the markers are not compared with the header. A piece too short for these
		/// reads throws, which yields false.
		/// </summary>
		public bool verifyPiece(string strPieceFileName)
		{
			try 
			{
				bool bLeadPiece = false;
				strPieceFileName = strPieceFileName.Trim();

				// The lead piece is recognised by its name suffix alone. A name shorter than 9 chars
				// throws here and yields false.
				if (strPieceFileName.Substring(strPieceFileName.Length-9,9) == "_0000.pie") 
				{
					bLeadPiece = true;
				}
				if (!System.IO.File.Exists(strPieceFileName))
				{
					strErrorMessage = " File does not exist: " + strPieceFileName;
					return false;
				}

				System.IO.FileInfo fi1 = new System.IO.FileInfo(strPieceFileName);
				long fileSize = fi1.Length;
				
				FileStream fs = new	FileStream(strPieceFileName,FileMode.Open,FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);

				//Skip the header of the lead piece
				if (bLeadPiece) 
				{
					br.ReadChars(1024);
					fileSize = fileSize - 1024;
				}

				byte[] bFileBytes = new byte[fileSize];
				bFileBytes = br.ReadBytes(Convert.ToInt32(fileSize));

				
				
				char[] cSerial = new char[4];

				for (int x=0; x<4; x++)
				{
					cSerial[x] = (char)bFileBytes[x];
				}

				string strSerial = new string(cSerial);
				int iSerial;
				try 
				{
					iSerial = Convert.ToInt32(strSerial);
				}
				catch (System.Exception)
				{
					strErrorMessage = " Invalid serial number: " + strSerial;
					br.Close();
					return false;
				}

				//Check end
				cSerial = new char[11];

				for (int x=0; x<11; x++)
				{
					cSerial[x] = (char)bFileBytes[bFileBytes.Length - 11 + x];
				}

				string strEnd = new string(cSerial);

				if (strEnd.Substring(4,3) != "END") 
				{
					strErrorMessage = " Invalid file end: " + strEnd;
					br.Close();
					return false;
				}

				br.Close();
				fs.Close();

				return true;
			}
			catch (System.Exception e)
			{
				strErrorMessage = e.Message;
				return false;
			}
		}

		/// <summary>
		/// Runs verifyPiece on root_0000.pie up to piece iLoopTimes - 1 and stops at the first
		/// failure. A count of zero or less returns true without opening any file.
		/// </summary>
		public bool checkPieces(string strFileRootName, int iLoopTimes)
		{
			try 
			{
				for (int i=0; i<iLoopTimes; i++)
				{
					string  sSerial =  i.ToString().PadLeft(4, '0');
					string strChunkName = strFileRootName + "_" + sSerial + ".pie";
					bool bRes = verifyPiece(strChunkName);

					if (!bRes) 
					{
						// This replaces verifyPiece's own message.
						strErrorMessage = "Invalid piece: " + strChunkName;
						return false;
					}
				}

				return true;
			}
			catch (System.Exception e)
			{
				strErrorMessage = e.Message;
				return false;
			}
		}

	}
}
