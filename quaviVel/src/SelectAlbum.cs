/*
 * Shows a modal dialog that fetches the user's albums from a web service and lets them pick one or
 * type a new name. On load, stored upload credentials for "SP" are passed to GetAlbumNames. The
 * XML reply fills parallel ID and name arrays and the combo box, or, when it holds no Album
 * elements, its ErrorMessage is shown. OK trims the combo text, rejects blank input, stores the
 * name in SelectedAlbumname and sets DialogResult.OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

// additional namspaces
using poUtils;
using System.Xml;

namespace quaviVel
{
	/// <summary>
	/// Dialog for selecting an album name.
	/// </summary>
	public class SelectAlbum : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Label label4;
        private poButton btnOK;
        private System.Windows.Forms.Panel pnlAlbum;
        private System.Windows.Forms.ComboBox cboAlbumName;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Web service proxy created with the form and used for the album list in loadAlbumNames.
        /// </summary>
        private SPUploadWS.spuploaderws spuploadws = new SPUploadWS.spuploaderws();
        /// <summary>
        /// Parallel to m_arrAlbumName and to the combo items: index i of each refers to the same
        /// album. Both stay null when the reply lists no albums.
        /// </summary>
        private string[] m_arrAlbumID;
        private string[] m_arrAlbumName;
        
        private string strProgCode = "PROGRAM_CODE_PLACEHOLDER";
        private poConstants m_poConstant = new poConstants();
        private poErrLog m_poErrLog = new poErrLog();

        /// <summary>
        /// Read by the caller once the dialog returns OK. Holds the trimmed combo text, which may
        /// be a name not in the list.
        /// </summary>
        public string SelectedAlbumname = "";


		private System.ComponentModel.Container components = null;

		public SelectAlbum()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectAlbum));
            this.pnlAlbum = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new poUtils.poButton();
            this.label4 = new System.Windows.Forms.Label();
            this.cboAlbumName = new System.Windows.Forms.ComboBox();
            this.pnlAlbum.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAlbum
            // 
            this.pnlAlbum.Controls.Add(this.label1);
            this.pnlAlbum.Controls.Add(this.btnOK);
            this.pnlAlbum.Controls.Add(this.label4);
            this.pnlAlbum.Controls.Add(this.cboAlbumName);
            this.pnlAlbum.Location = new System.Drawing.Point(16, 8);
            this.pnlAlbum.Name = "pnlAlbum";
            this.pnlAlbum.Size = new System.Drawing.Size(376, 200);
            this.pnlAlbum.TabIndex = 11;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(344, 48);
            this.label1.TabIndex = 41;
            this.label1.Text = "You can organize your images on PhotoAlbums.example by albums. Please select an" +
                " existing album name on your Photo Albums account, or create a new album.";
            // 
            // btnOK
            // 
            this.btnOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOK.BackgroundImage")));
            this.btnOK.ButtonImage = null;
            this.btnOK.ButtonImageDisabled = null;
            this.btnOK.ButtonMouseStatus = poUtils.enmButtonMouseStatus.enmNoMouse;
            this.btnOK.ButtonText = "OK";
            this.btnOK.ButtonType = poUtils.enmButtonType.enmOther;
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.DefaultHighlight = true;
            this.btnOK.Disabled = false;
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(152, 152);
            this.btnOK.Name = "btnOK";
            this.btnOK.Pushed = false;
            this.btnOK.Size = new System.Drawing.Size(76, 33);
            this.btnOK.TabIndex = 19;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(16, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(232, 24);
            this.label4.TabIndex = 12;
            this.label4.Text = "Select an Album Name:";
            // 
            // cboAlbumName
            // 
            this.cboAlbumName.Location = new System.Drawing.Point(56, 104);
            this.cboAlbumName.MaxDropDownItems = 10;
            this.cboAlbumName.Name = "cboAlbumName";
            this.cboAlbumName.Size = new System.Drawing.Size(272, 21);
            this.cboAlbumName.TabIndex = 40;
            // 
            // SelectAlbum
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(410, 223);
            this.Controls.Add(this.pnlAlbum);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectAlbum";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select Album";
            this.Load += new System.EventHandler(this.SelectAlbum_Load);
            this.pnlAlbum.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reads the "SP" credentials into locals. Any exception is logged under the method name
		/// and not rethrown.
		/// </summary>
		private void loadLogin()
		{
			string strMethodName = "UploadToSF!loadLogin";
			try
			{
                // load parameters from inifile
                poSaveUploadLogin saveUploadLogin = new poSaveUploadLogin();

                string spUploadUserName = "";
                string spUploadUserPassword = "";

                // get account username and password
                saveUploadLogin.getUploadLogin("SP", ref spUploadUserName, ref spUploadUserPassword);

			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strMethodName, ex);			
			}
		}

        // escape xml reserved words
        private string fixXMLResveredWords(string strText)
        {
            // If strText is null, Replace throws and the catch returns the null unchanged.
            try
            {
                // Ampersands must be escaped first; otherwise the "&" added by later replacements
                // would be escaped again, turning "a<b" into "a&amp;lt;b" instead of "a&lt;b".
                strText = strText.Replace("&", "&amp;");
                strText = strText.Replace("<", "&lt;");
                strText = strText.Replace(">", "&gt;");
                strText = strText.Replace("'", "&apos;");
                strText = strText.Replace("\"", "&quot;");
               
                return strText;
            }
            catch(Exception)
            {
                return strText;
            }
        }

        /// <summary>
        /// Searches only the direct children of the root element, comparing names
        /// case-insensitively. For example, "errormessage" against
        /// &lt;Result&gt;&lt;ErrorMessage&gt;Bad login&lt;/ErrorMessage&gt;&lt;/Result&gt; returns
        /// "Bad login". The first match wins. No match gives "", and unparsable XML is logged and
        /// also gives "".
        /// </summary>
        private string GetNodeValueFromXML(string strNodeName, string strXML)
        {
            string strMethodName = "UploadToSF!GetNodeValueFromXML";

            try
            {
                string value = "";

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(strXML);

                XmlElement root = doc.DocumentElement;

                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    if (root.ChildNodes.Item(i).Name.ToLower() == strNodeName.ToLower())
                    {
                        value = root.ChildNodes.Item(i).InnerText;
                        return value;
                    }
                }

                return value;
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(strMethodName, ex);
                return "";
            }
        }


		#region Methods

        /// <summary>
        /// loadAlbumNames reports its own failures in a message box and does not rethrow, so the
        /// background colour is still applied when the album fetch fails.
        /// </summary>
        private void SelectAlbum_Load(object sender, System.EventArgs e)
		{
			string strMethodName = "UploadToSF!Export_Load";

			try
			{
                loadAlbumNames();

				this.BackColor = m_poConstant.FormBackgroundColor;

			}
			catch (Exception ex)
			{
				m_poErrLog.logError(strMethodName, ex);
			}
		}

        /// <summary>
        /// The credentials read here are sent straight to the service, and the reply is parsed
        /// without an external resolver.
        /// </summary>
        private void loadAlbumNames()
        {
            string spUploadUserName = "";
            string spUploadUserPassword = "";

            String sRet = "";

            try
            {
                // load parameters from inifile
                poSaveUploadLogin saveUploadLogin = new poSaveUploadLogin();

                // get account username and password
                saveUploadLogin.getUploadLogin("SP", ref spUploadUserName, ref spUploadUserPassword);

                sRet = spuploadws.GetAlbumNames(spUploadUserName, spUploadUserPassword);

                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.LoadXml(sRet);
                XmlElement root = xDoc.DocumentElement;
                // GetElementsByTagName matches "Album" case-sensitively at any depth below the
                // root, not just among direct children.
                XmlNodeList nodeListAlbum = root.GetElementsByTagName("Album");

                // An empty list is treated as an error reply, and its message is read from a
                // direct child of the root.
                if (nodeListAlbum.Count == 0)
                {
                    string strErrorCode = this.GetNodeValueFromXML("ErrorCode", sRet);
                    string strErrorMessage = this.GetNodeValueFromXML("ErrorMessage", sRet);
                    System.Windows.Forms.MessageBox.Show("Oops... " + strErrorMessage, "Select Album Name");
                    return;
                }
                else
                {
                    m_arrAlbumID = new string[nodeListAlbum.Count];
                    m_arrAlbumName = new string[nodeListAlbum.Count];
                }

                for (int i = 0; i < nodeListAlbum.Count; i++)
                {
                    // A missing albumid or albumname attribute throws here, and the catch below
                    // shows a message. Albums added to the combo before that point remain.
                    m_arrAlbumID[i] = nodeListAlbum[i].Attributes["albumid"].Value;
                    m_arrAlbumName[i] = nodeListAlbum[i].Attributes["albumname"].Value;

                    cboAlbumName.Items.Add(nodeListAlbum[i].Attributes["albumname"].Value);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Oops... There was an error encountered to get the album names from www.photoalbums.example. " + ex.Message, "Album Name");
            }
        }

		private void btnOK_Click(object sender, System.EventArgs e)
		{
            // Text is used rather than SelectedItem, so a name typed into the combo is accepted as
            // well as one chosen from the list.
            string strSelectedAlbumname = cboAlbumName.Text;
            strSelectedAlbumname = strSelectedAlbumname.Trim();
            // A whitespace-only entry such as "   " trims to "" and is rejected, and the dialog
            // stays open.
            if (strSelectedAlbumname == "")
            {
                System.Windows.Forms.MessageBox.Show("Please enter an album name.", "Select Album Name");
                return;
            }

            SelectedAlbumname = strSelectedAlbumname;
			// Setting DialogResult on a modally shown form closes it and returns OK to the caller.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}


        #endregion
    }
}
