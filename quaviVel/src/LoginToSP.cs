/*
 * Collects an email and password in a dialog, stores them through poSaveUploadLogin, then checks
 * them against the spuploaderws web service. The dialog closes with DialogResult.OK only when the
 * reply's Status node reads OK. On load the stored pair is read back into the text boxes. The
 * logon click saves before it checks, because checkAccountLogin takes the credentials from the
 * store and not from the text boxes. Errors in the helper methods are logged through m_poErrLog
 * rather than thrown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Diagnostics;
using poUtils;

namespace quaviVel
{
	/// <summary>
	/// Summary description for LoginToSP.
	/// </summary>
	public class LoginToSP : System.Windows.Forms.Form
	{
		private System.Windows.Forms.LinkLabel lnkRegister;
		/// <summary>
		/// Created with the form and reused by every checkAccountLogin call.
		/// </summary>
		private quaviVel.SPUploadWS.spuploaderws spuploadws = new quaviVel.SPUploadWS.spuploaderws();
		/// <summary>
		/// Passed as the third argument of every CheckAccount call.
		/// </summary>
		private string strProgCode = "YOUR_PROGRAM_CODE";
		private poConstants m_poConstant = new poConstants();
        private poErrLog m_poErrLog = new poErrLog();
		private System.Windows.Forms.Panel pnlAccountInfo;
		private poButton btnCancel2;
		private poButton btnNext;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblText;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LoginToSP()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LoginToSP));
			this.lnkRegister = new System.Windows.Forms.LinkLabel();
			this.pnlAccountInfo = new System.Windows.Forms.Panel();
			this.btnCancel2 = new poUtils.poButton();
			this.btnNext = new poUtils.poButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblText = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.pnlAccountInfo.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lnkRegister
			// 
			this.lnkRegister.Location = new System.Drawing.Point(48, 232);
			this.lnkRegister.Name = "lnkRegister";
			this.lnkRegister.Size = new System.Drawing.Size(328, 16);
			this.lnkRegister.TabIndex = 13;
			this.lnkRegister.TabStop = true;
			this.lnkRegister.Text = "Click here to register a Scrapbooks Please account FREE!";
			this.lnkRegister.TextAlign = ContentAlignment.TopRight;
			this.lnkRegister.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegister_LinkClicked);
			// 
			// pnlAccountInfo
			// 
			this.pnlAccountInfo.Controls.Add(this.btnCancel2);
			this.pnlAccountInfo.Controls.Add(this.btnNext);
			this.pnlAccountInfo.Controls.Add(this.panel1);
			this.pnlAccountInfo.Controls.Add(this.label2);
			this.pnlAccountInfo.Controls.Add(this.txtEmail);
			this.pnlAccountInfo.Controls.Add(this.txtPassword);
			this.pnlAccountInfo.Controls.Add(this.label1);
			this.pnlAccountInfo.Location = new System.Drawing.Point(8, 16);
			this.pnlAccountInfo.Name = "pnlAccountInfo";
			this.pnlAccountInfo.Size = new System.Drawing.Size(376, 200);
			this.pnlAccountInfo.TabIndex = 15;
			// 
			// btnCancel2
			// 
			this.btnCancel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCancel2.BackgroundImage")));
			this.btnCancel2.ButtonImage = null;
			this.btnCancel2.ButtonImageDisabled = null;
			this.btnCancel2.ButtonMouseStatus = poUtils.enmButtonMouseStatus.msNormal;
			this.btnCancel2.ButtonText = "Cancel";
			this.btnCancel2.ButtonType = poUtils.enmButtonType.etFreeFlow;
			this.btnCancel2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnCancel2.DefaultHighlight = false;
			this.btnCancel2.Disabled = false;
			this.btnCancel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.btnCancel2.Location = new System.Drawing.Point(232, 152);
			this.btnCancel2.Name = "btnCancel2";
			this.btnCancel2.Pushed = false;
			this.btnCancel2.Size = new System.Drawing.Size(76, 33);
			this.btnCancel2.TabIndex = 43;
			this.btnCancel2.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnNext
			// 
			this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
			this.btnNext.ButtonImage = null;
			this.btnNext.ButtonImageDisabled = null;
			this.btnNext.ButtonMouseStatus = poUtils.enmButtonMouseStatus.msNormal;
			this.btnNext.ButtonText = "Logon";
			this.btnNext.ButtonType = poUtils.enmButtonType.etFreeFlow;
			this.btnNext.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnNext.DefaultHighlight = true;
			this.btnNext.Disabled = false;
			this.btnNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.btnNext.Location = new System.Drawing.Point(136, 152);
			this.btnNext.Name = "btnNext";
			this.btnNext.Pushed = false;
			this.btnNext.Size = new System.Drawing.Size(76, 33);
			this.btnNext.TabIndex = 42;
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblText);
			this.panel1.Location = new System.Drawing.Point(0, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(472, 48);
			this.panel1.TabIndex = 41;
			// 
			// lblText
			// 
			this.lblText.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.lblText.Location = new System.Drawing.Point(8, 8);
			this.lblText.Name = "lblText";
			this.lblText.Size = new System.Drawing.Size(456, 32);
			this.lblText.TabIndex = 12;
			this.lblText.Text = "Sign in to your Scrapbooks Please account";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(16, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(104, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Password:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(128, 72);
			this.txtEmail.MaxLength = 255;
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(216, 20);
			this.txtEmail.TabIndex = 1;
			this.txtEmail.Text = "";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(128, 104);
			this.txtPassword.MaxLength = 255;
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(216, 20);
			this.txtPassword.TabIndex = 2;
			this.txtPassword.Text = "";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(16, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Email:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// LoginToSP
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(386, 263);
			this.Controls.Add(this.pnlAccountInfo);
			this.Controls.Add(this.lnkRegister);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginToSP";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Login To Scrapbooks Please";
			this.Load += new System.EventHandler(this.LoginToSP_Load);
			this.pnlAccountInfo.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void saveLogin()
		{
			string strMethodName = "UploadToSF!saveLogin";

			try
			{
				poSaveUploadLogin poSaveSettings = new poSaveUploadLogin();
                
				// saveUploadLogin encodes each value and writes it under LocalMachine as
				// SPUserEmail and SPFlairUser. It reports failure by returning false rather than
				// throwing, and that result is not checked here.
				poSaveSettings.saveUploadLogin("SP", txtEmail.Text, txtPassword.Text); 
			}
			catch(Exception err)
			{
                m_poErrLog.logError(strMethodName, err);
			}
		}

		private void loadLogin()
		{
			string strMethodName = "UploadToSF!loadLogin";

			try
			{
				poSaveUploadLogin poSaveSettings = new poSaveUploadLogin();
				string strSafeGuardUserEmail = "";
				string strSafeGuardPassword = "";
				
				// The "SP" code must match the one saveLogin uses. Values that are missing come
				// back as empty strings, so the boxes are just left blank.
				poSaveSettings.getUploadLogin("SP", ref strSafeGuardUserEmail, ref strSafeGuardPassword);
				txtEmail.Text = strSafeGuardUserEmail;
				txtPassword.Text = strSafeGuardPassword;
                    
				
			}
			catch(Exception err)
			{
                m_poErrLog.logError(strMethodName,err);
			}
		}

		private string fixXMLResveredWords(string strText)
		{
			try
			{
				// Ampersand must be replaced first, or the & in the entities added by the later
				// replacements would be escaped again; "a<b&c" becomes "a&lt;b&amp;c".
				strText = strText.Replace("&","&amp;");
				strText = strText.Replace("<","&lt;");
				strText = strText.Replace(">","&gt;");
				strText = strText.Replace("'","&apos;");
				strText = strText.Replace("\"","&quot;");
                return(strText);
			}
			catch(Exception)
			{
				return(strText);
			}
		}

		/// <summary>
		/// Returns the whole file as Base64 text, so a 3-byte file gives 4 characters. On failure
		/// it returns a message starting with "ERROR: " instead, so callers must test for that
		/// prefix.
		/// </summary>
		private string getBase64String(string strInputFileName)
		{
			string strOut = "";
			FileStream fs;
			byte[] b;

			try
			{
                fs= new FileStream(strInputFileName, FileMode.Open, FileAccess.Read); 
				b = new byte[fs.Length]; 
				fs.Read(b, 0, (int)fs.Length); 
				fs.Close();
			}
			catch(Exception e)
			{
				strOut = "ERROR: " + e.Message;
				return(strOut);
			}

			string s;
			try
			{
				s = System.Convert.ToBase64String(b, 0, b.Length);
			}
			catch(System.ArgumentNullException e)
			{
				strOut = "ERROR: Binary data array is null." + e.Message;
				return(strOut);
			}
			return(s);
		}

		/// <summary>
		/// Shifts each character down by the digit at the same position in strKeys; with a digit of
		/// 2, 'C' (67) becomes 'A' (65). Input longer than strKeys indexes past the key and throws,
		/// which is logged, and the input is returned unchanged.
		/// </summary>
		private string EncryptString(string strTextIn)
		{
			string strMethodName = "UploadToSF!EncryptString";

			try
			{
				string strKeys = "12321313113233122311131331231313131213113231313";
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
			catch(Exception err)
			{
                m_poErrLog.logError(strMethodName, err);
				return(strTextIn);
			}
		}

		/// <summary>
		/// Inverse of EncryptString: it adds back the digit at each position, so both methods must
		/// use the same key string.
		/// </summary>
		private string DecryptString(string strTextIn)
		{
			string strMethodName = "UploadToSF!DecryptString";

			try
			{
				string strKeys = "12321313113233122311131331231313131213113231313";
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
			catch(Exception err)
			{
                m_poErrLog.logError(strMethodName, err);
				return(strTextIn);
			}
		}

		/// <summary>
		/// Searches only the root element's direct children, compares names case-insensitively and
		/// returns the first match's InnerText. For
		/// "&lt;Reply&gt;&lt;Status&gt;OK&lt;/Status&gt;&lt;/Reply&gt;" and "status" it returns
		/// "OK". A missing node gives "", and XML that will not parse is logged and also gives "".
		/// </summary>
		private string GetNodeValueFromXML(string strNodeName, string strXML)
		{
			string strMethodName = "UploadToSF!GetNodeValueFromXML";
			try
			{
			
				string strOut = "";
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml(strXML);
				XmlElement xmlRootElem = xmlDoc.DocumentElement; 

				// We will only have one node.
				// Loop through the child nodes until we find it.
				for(int i = 0; i < xmlRootElem.ChildNodes.Count; i++)
				{
					if(xmlRootElem.ChildNodes.Item(i).Name.ToLower() == strNodeName.ToLower())					
					{
						strOut = xmlRootElem.ChildNodes.Item(i).InnerText;
						break;
					}
				}
				
				return(strOut);

			}
			catch(Exception err)
			{
                m_poErrLog.logError(strMethodName, err);
				return("");
			}
		}

		
		private void LoginToSP_Load(object sender, System.EventArgs e)
		{
			string strMethodName = "UploadToSF!Export_Load";

			try
			{
				loadLogin();
				this.BackColor = m_poConstant.FormBackgroundColor;				

				pnlAccountInfo.Visible = true;
				// Focus moves to the email box only when no email was stored.
				if (txtEmail.Text == "")
				{
					txtEmail.Focus();
				}
			}
			catch(Exception err)
			{
                m_poErrLog.logError(strMethodName, err);
			}
		}

		private void lnkRegister_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://www.photo-albums.example");
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				#region PlaceYourCodeHere
				
				string strXML = "";

				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

				string strEmail = txtEmail.Text;
				string strPassword = txtPassword.Text;

				// Both fields are required. The early return still passes through finally, which
				// resets the cursor.
				if (strEmail == "" || strPassword == "")
				{
					MessageBox.Show(this, "Please enter your email and password.", "Scrapbook Flair");
					return;

				}
		
				// Save it to the registry
				saveLogin();
		
				// Check if this account is OK or not.
				bool bCheckResult = checkAccountLogin(ref strXML);
				// checkAccountLogin reads the credentials back from the store, so saveLogin has to
				// run first. strXML then holds either the service reply or the error reply built
				// in checkAccountLogin's catch.
				if (bCheckResult == false)
				{
					string strErrCode = GetNodeValueFromXML("ErrorCode", strXML);
					string strErrMessage = GetNodeValueFromXML("ErrorMessage", strXML);
			
					// "1001" is the code this dialog treats as an unknown account. Any other code,
					// or no code at all, shows the reply's ErrorMessage.
					if (strErrCode == "1001")
					{
						DialogResult result1 = MessageBox.Show(this, "The account does not exist, do you want to register a free Scrapbooks Please account now?", "Login", MessageBoxButtons.YesNo);
						if (result1 == DialogResult.Yes)
						{
							Process.Start("http://www.photo-albums.example");
						}
					}
					else
					{
						MessageBox.Show(this, "Oops... " + strErrMessage, "Login");
					}
					return;
				}

                // Setting DialogResult on a modally shown form closes it and returns OK to the
                // code that opened it.
                DialogResult = DialogResult.OK;
		
	
				#endregion
			}
			catch(Exception err)
			{
                MessageBox.Show("Oops...there is a problem to access the photo-albums.example at this moment. Please try again later. " + err.Message);
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// Check if the account is valid
		/// </summary>
		/// <returns></returns>
		public bool checkAccountLogin(ref string strReturn)
		{
			try
			{
				string strStatus = "";
				string strEmail = "";
				string strPassword = "";

				poSaveUploadLogin poSaveSettings = new poSaveUploadLogin();
				poSaveSettings.getUploadLogin("SP", ref strEmail, ref strPassword); 


				// strReturn keeps the raw reply even when Status is not OK, so the caller can
				// still read ErrorCode and ErrorMessage from it.
				strReturn = spuploadws.CheckAccount(strEmail, strPassword, strProgCode);
				strStatus = GetNodeValueFromXML("Status", strReturn);

				// The Status check ignores case. A missing Status node yields "" and therefore
				// false.
				if (strStatus.ToUpper() == "OK")
				{
					return(true);
				}
				else
				{
					return(false);
				}
			}
			catch(Exception err)
			{
				// The cause is logged and handed on as the reply's ErrorMessage.
				m_poErrLog.logError("LoginToSP!checkAccountLogin", err);
				XmlDocument xmlReply = new XmlDocument();
				// The reply is wrapped as Reply/ErrorMessage so GetNodeValueFromXML can find the
				// text. There is no ErrorCode node, so btnNext_Click takes its generic message
				// branch.
				xmlReply.AppendChild(xmlReply.CreateElement("Reply")).AppendChild(xmlReply.CreateElement("ErrorMessage")).InnerText = err.Message;
				strReturn = xmlReply.OuterXml;
				return(false);
			}
		}
		
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
            // Closes the dialog without saving or checking the entered values.
            DialogResult = DialogResult.Cancel;
		}

	}
}
