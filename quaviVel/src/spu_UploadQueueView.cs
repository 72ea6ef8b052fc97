using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using poUtils;

namespace quaviVel
{
	/// <summary>
	/// Review and Upload: lists the upload queue by album, removes the checked images from it,
	/// and uploads the queued images piece by piece. An uploaded image leaves the queue.
	/// </summary>
	public class spu_UploadQueueView : System.Windows.Forms.Form
	{
		private const string APPCODE = "SP";
		private const long PIECESIZE = 65536;

		private System.Windows.Forms.TreeView tvwQueue;
		private System.Windows.Forms.Label lblStatus;
		private poButton btnRemove;
		private poButton btnUpload;
		private poButton btnClose;

		private ArrayList m_arrlstUploadQueue;
		private UploadQueue m_oUploadQueue = new UploadQueue();
		private SPUploadWS.spuploaderws spuploadws = new SPUploadWS.spuploaderws();
		private poConstants m_poConstant = new poConstants();
		private poErrLog m_poErrLog = new poErrLog();

		public spu_UploadQueueView()
		{
			InitializeComponent();
			this.BackColor = m_poConstant.FormBackgroundColor;
			loadUploadQueue();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.tvwQueue = new System.Windows.Forms.TreeView();
			this.lblStatus = new System.Windows.Forms.Label();
			this.btnRemove = new poUtils.poButton();
			this.btnUpload = new poUtils.poButton();
			this.btnClose = new poUtils.poButton();
			this.SuspendLayout();
			// 
			// tvwQueue
			// 
			this.tvwQueue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tvwQueue.CheckBoxes = true;
			this.tvwQueue.Location = new System.Drawing.Point(8, 8);
			this.tvwQueue.Name = "tvwQueue";
			this.tvwQueue.Size = new System.Drawing.Size(584, 320);
			this.tvwQueue.TabIndex = 0;
			// 
			// lblStatus
			// 
			this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblStatus.Location = new System.Drawing.Point(8, 344);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(312, 33);
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnRemove
			// 
			this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRemove.BackColor = System.Drawing.Color.FromArgb(212, 208, 200);
			this.btnRemove.ButtonText = "Remove";
			this.btnRemove.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnRemove.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.btnRemove.Location = new System.Drawing.Point(328, 344);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(76, 33);
			this.btnRemove.TabIndex = 1;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnUpload
			// 
			this.btnUpload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUpload.BackColor = System.Drawing.Color.FromArgb(212, 208, 200);
			this.btnUpload.ButtonText = "Upload";
			this.btnUpload.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnUpload.DefaultHighlight = true;
			this.btnUpload.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.btnUpload.Location = new System.Drawing.Point(416, 344);
			this.btnUpload.Name = "btnUpload";
			this.btnUpload.Size = new System.Drawing.Size(76, 33);
			this.btnUpload.TabIndex = 2;
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.BackColor = System.Drawing.Color.FromArgb(212, 208, 200);
			this.btnClose.ButtonText = "Close";
			this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.btnClose.Location = new System.Drawing.Point(504, 344);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(76, 33);
			this.btnClose.TabIndex = 3;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// spu_UploadQueueView
			// 
			this.ClientSize = new System.Drawing.Size(600, 388);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnUpload);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.tvwQueue);
			this.Name = "spu_UploadQueueView";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Review and Upload";
			this.ResumeLayout(false);
		}
		#endregion

		public int GetUploadQueueFilesCount()
		{
			return m_arrlstUploadQueue.Count;
		}

		private void loadUploadQueue()
		{
			m_arrlstUploadQueue = m_oUploadQueue.loadUploadQueueArrayList(Application.StartupPath, APPCODE);
			tvwQueue.Nodes.Clear();
			foreach (string strAlbum in m_oUploadQueue.loadAlbumsInUploadQueue(Application.StartupPath, APPCODE))
			{
				TreeNode albumNode = tvwQueue.Nodes.Add(strAlbum);
				foreach (string strFile in m_oUploadQueue.loadImageFilesByAlbumInArrayList(strAlbum, m_arrlstUploadQueue))
				{
					albumNode.Nodes.Add(strFile);
				}
				albumNode.Expand();
			}
			lblStatus.Text = m_arrlstUploadQueue.Count + " image(s) in the upload queue. Check images to remove them.";
		}

		/// <summary>
		/// Queue lines are "album|path|time".
		/// </summary>
		private bool isLineOf(string strLine, string strAlbum, string strFile)
		{
			return strLine.StartsWith(strAlbum + "|" + strFile + "|");
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			string strThisFunctionName = "spu_UploadQueueView!btnRemove_Click";
			try
			{
				ArrayList arrlstKeep = new ArrayList(m_arrlstUploadQueue);
				foreach (TreeNode albumNode in tvwQueue.Nodes)
				{
					foreach (TreeNode fileNode in albumNode.Nodes)
					{
						if (albumNode.Checked || fileNode.Checked)
						{
							for (int i = arrlstKeep.Count - 1; i >= 0; i--)
							{
								if (isLineOf(arrlstKeep[i].ToString(), albumNode.Text, fileNode.Text))
									arrlstKeep.RemoveAt(i);
							}
						}
					}
				}
				m_oUploadQueue.rewriteUploadQueue(Application.StartupPath, APPCODE, arrlstKeep);
				loadUploadQueue();
			}
			catch (Exception Exc)
			{
				m_poErrLog.logError(strThisFunctionName, Exc);
			}
		}

		private void btnUpload_Click(object sender, System.EventArgs e)
		{
			string strThisFunctionName = "spu_UploadQueueView!btnUpload_Click";
			try
			{
				this.Cursor = Cursors.WaitCursor;
				string strErrors = uploadQueuedImages();
				this.Cursor = Cursors.Default;
				if (strErrors == "")
					MessageBox.Show(this, "The images in the upload queue are uploaded.", "Upload Queue");
				else
					MessageBox.Show(this, "Oops... " + strErrors, "Upload Queue");
			}
			catch (Exception Exc)
			{
				this.Cursor = Cursors.Default;
				m_poErrLog.logError(strThisFunctionName, Exc);
			}
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Uploads every queued image with the saved login and keeps in the queue only those that
		/// failed. Returns "" when all arrived, else each failed image with the service's message.
		/// </summary>
		public string uploadQueuedImages()
		{
			string strEmail = "";
			string strPassword = "";
			string strErrors = "";
			new poSaveUploadLogin().getUploadLogin(APPCODE, ref strEmail, ref strPassword);

			string strWorkingFolder = Application.StartupPath + "\\working\\upload";
			Directory.CreateDirectory(strWorkingFolder);

			ArrayList arrlstKeep = new ArrayList();
			foreach (string strAlbum in m_oUploadQueue.loadAlbumsInUploadQueue(Application.StartupPath, APPCODE))
			{
				foreach (string strFile in m_oUploadQueue.loadImageFilesByAlbumInArrayList(strAlbum, m_arrlstUploadQueue))
				{
					lblStatus.Text = "Uploading " + strFile + " ...";
					lblStatus.Refresh();
					string strError = uploadFile(strEmail, strPassword, strAlbum, strFile, strWorkingFolder);
					if (strError != "")
					{
						strErrors += "\n" + strFile + ": " + strError;
						foreach (string strLine in m_arrlstUploadQueue)
						{
							if (isLineOf(strLine, strAlbum, strFile) && !arrlstKeep.Contains(strLine))
								arrlstKeep.Add(strLine);
						}
					}
				}
			}
			m_oUploadQueue.rewriteUploadQueue(Application.StartupPath, APPCODE, arrlstKeep);
			loadUploadQueue();
			return strErrors;
		}

		/// <summary>
		/// Cuts the file into pieces in the working folder and sends them one by one; the pieces
		/// are deleted afterwards. Returns "" when every piece was stored, else the reason.
		/// </summary>
		private string uploadFile(string strEmail, string strPassword, string strAlbum, string strFile, string strWorkingFolder)
		{
			FileSplitter oFileSplitter = new FileSplitter();
			string strRoot = strWorkingFolder + "\\" + Path.GetFileName(strFile);
			int iPieces = oFileSplitter.splitFile(strFile, strRoot, PIECESIZE);
			if (iPieces < 0)
				return oFileSplitter.strErrorMessage;

			string strError = "";
			for (int i = 0; i < iPieces; i++)
			{
				string strPiece = strRoot + "_" + i.ToString().PadLeft(4, '0') + ".pie";
				try
				{
					if (strError == "")
					{
						string strReply = spuploadws.UploadFilePiece(strEmail, strPassword, strAlbum, Path.GetFileName(strPiece), Convert.ToBase64String(File.ReadAllBytes(strPiece)));
						XmlDocument xmlReply = new XmlDocument();
						xmlReply.XmlResolver = null;
						xmlReply.LoadXml(strReply);
						XmlElement xmlStatus = xmlReply.DocumentElement["Status"];
						if (xmlStatus == null || xmlStatus.InnerText.ToUpper() != "OK")
						{
							XmlElement xmlMessage = xmlReply.DocumentElement["ErrorMessage"];
							strError = (xmlMessage != null && xmlMessage.InnerText != "") ? xmlMessage.InnerText : "The album service refused the image.";
						}
					}
				}
				catch (Exception e)
				{
					strError = e.Message;
				}
				finally
				{
					File.Delete(strPiece);
				}
			}
			return strError;
		}
	}
}
