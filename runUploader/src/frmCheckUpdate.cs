/*
 * A borderless start-up form checks for and installs an update, then launches quaviVel.exe from
 * the startup folder and exits. On load it starts a worker thread that reads the update address
 * from a local XML file named after the product and downloads a remote XML file. That XML supplies
 * the latest version and an archive URL. The result returns to the UI thread through
 * CheckWebDoneEvent, which compares versions and may ask the user to download. A second worker
 * thread downloads and unzips the archive and reports back through DownloadDoneEvent. The fields
 * set by the worker threads must be filled before the UI handlers read them.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Xml;
using System.Reflection;
using System.Threading;
using dzDownloader;

namespace runUploader
{
    /// <summary>
    /// Summary description for frmCheckUpdate.
    /// </summary>
    public class frmCheckUpdate : System.Windows.Forms.Form
    {
        private System.Windows.Forms.PictureBox picDranoRenLogo;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnCancelCheck; 
        private poProgressBar prgPOGreenBar;
        private string m_strExeName="newupdate";
        /// <summary>
        /// This field and the next are taken from the remote XML's first Application element on the
        /// worker thread; getLatestVersion later parses the version string.
        /// </summary>
        private string m_strDownloadExeName;
        private string m_strDownloadExeVersion;
        private bool m_bNeedUpdate;
        /// <summary>
        /// Bytes of the remote update XML. The field stays null when the download throws, and
        /// loadVersionInfofromWeb treats null as a failed check.
        /// </summary>
        private byte[] m_bytUpdateXML;
        private int m_iStartExeIndex;
        /// <summary>
        /// Set to true when reading a version or parsing the remote XML throws.
        /// </summary>
        private bool m_bFailed=false;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.Label lblCheckResult;
        /// <summary>
        /// Message that getUpdate sets before it raises DownloadDoneEvent(false); the handler shows
        /// it in the label and in a message box.
        /// </summary>
        private string m_strErrMsg=null;
        /// <summary>
        /// Archive address taken from the first DownloadFile element of the remote XML.
        /// </summary>
        private string m_strDownloadURL;

        /// <summary>
        /// Both events are raised from worker threads through OnDownloadDoneEvent and
        /// OnCheckWebDoneEvent, which marshal the call onto the UI thread.
        /// </summary>
        [Description("Fires when download is done."), Category("Action")]
        public event DownloadDoneEventHandler DownloadDoneEvent;
        [Description("Fires when Check Web is done."), Category("Action")]
        public event CheckWebDoneEventHandler CheckWebDoneEvent;

        public delegate void DownloadDoneEventHandler(bool bSuccess);
        public delegate void CheckWebDoneEventHandler(bool bSuccess);
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public frmCheckUpdate()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The form subscribes to its own events, so results from the worker threads drive the
            // UI steps that follow.
            try
            {
                m_bNeedUpdate=false;
                m_iStartExeIndex=-1;
                m_bFailed=false;
                DownloadDoneEvent+=new DownloadDoneEventHandler(this.frmCheckUpdate_DownloadDoneEvent); 
                CheckWebDoneEvent+=new CheckWebDoneEventHandler(this.frmCheckUpdate_CheckWebDoneEvent);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
            }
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmCheckUpdate));
            this.picDranoRenLogo = new System.Windows.Forms.PictureBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnCancelCheck = new System.Windows.Forms.Button();
            this.prgPOGreenBar = new runUploader.poProgressBar();
            this.btnDownload = new System.Windows.Forms.Button();
            this.lblCheckResult = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // picDranoRenLogo
            // 
            this.picDranoRenLogo.Image = ((System.Drawing.Image)(resources.GetObject("picDranoRenLogo.Image")));
            this.picDranoRenLogo.Location = new System.Drawing.Point(8, 8);
            this.picDranoRenLogo.Name = "picDranoRenLogo";
            this.picDranoRenLogo.Size = new System.Drawing.Size(150, 45);
            this.picDranoRenLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picDranoRenLogo.TabIndex = 1;
            this.picDranoRenLogo.TabStop = false;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(80, 64);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(272, 32);
            this.lblStatus.TabIndex = 2;
            this.lblStatus.Text = "Checking for update ...";
            // 
            // btnCancelCheck
            // 
            this.btnCancelCheck.Location = new System.Drawing.Point(240, 192);
            this.btnCancelCheck.Name = "btnCancelCheck";
            this.btnCancelCheck.Size = new System.Drawing.Size(80, 24);
            this.btnCancelCheck.TabIndex = 3;
            this.btnCancelCheck.Text = "Cancel";
            this.btnCancelCheck.Visible = false;
            this.btnCancelCheck.Click += new System.EventHandler(this.btnCancelCheck_Click);
            // 
            // prgPOGreenBar
            // 
            this.prgPOGreenBar.Location = new System.Drawing.Point(96, 112);
            this.prgPOGreenBar.Name = "prgPOGreenBar";
            this.prgPOGreenBar.Size = new System.Drawing.Size(224, 16);
            this.prgPOGreenBar.TabIndex = 4;
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new System.Drawing.Point(152, 192);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(72, 24);
            this.btnDownload.TabIndex = 5;
            this.btnDownload.Text = "Download";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // lblCheckResult
            // 
            this.lblCheckResult.BackColor = System.Drawing.Color.Transparent;
            this.lblCheckResult.Location = new System.Drawing.Point(32, 88);
            this.lblCheckResult.Name = "lblCheckResult";
            this.lblCheckResult.Size = new System.Drawing.Size(344, 72);
            this.lblCheckResult.TabIndex = 6;
            this.lblCheckResult.Visible = false;
            // 
            // frmCheckUpdate
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(408, 176);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.prgPOGreenBar);
            this.Controls.Add(this.btnCancelCheck);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.picDranoRenLogo);
            this.Controls.Add(this.lblCheckResult);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmCheckUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Keepsake Studio Uploader";
            this.Load += new System.EventHandler(this.frmCheckUpdate_Load);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() 
        {
            Application.Run(new frmCheckUpdate());
        }
		
        /// <summary>
        /// The Cancel button starts hidden and only exits the application; no worker thread is
        /// stopped here.
        /// </summary>
        private void btnCancelCheck_Click(object sender, System.EventArgs e)
        {
            try
            {
                prgPOGreenBar.stopProgress();
                Application.Exit();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
            }
        }

        /// <summary>
        /// Hides the Download button and starts the progress bar, then runs the web check off the
        /// UI thread so the form stays responsive. The outcome returns through CheckWebDoneEvent.
        /// </summary>
        private void frmCheckUpdate_Load(object sender, System.EventArgs e)
        {
            try
            {
	            lblCheckResult.BackColor=Color.Transparent;
                // Repaints the form at once, before the worker thread starts.
                Refresh();
                btnDownload.Visible=false;
                prgPOGreenBar.startProgress();
                ThreadStart thStart=new ThreadStart(loadVersionInfofromWeb);
                Thread firstThread=new Thread(thStart);
                firstThread.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
            }
        }
        
        /// <summary>
        /// Reads &lt;StartupPath&gt;\&lt;ProductName&gt;.xml, takes the URL attribute of its first
        /// UpdateURL element and downloads that address into m_bytUpdateXML. Any exception returns
        /// false and leaves the field unchanged. The caller ignores the return value and checks the
        /// field instead.
        /// </summary>
        private bool downloadUpdateInfo()
        {
            try
            {
                WebClient objWC=new WebClient();
                XmlNodeList nodes;
                string strWebAddress="";
                XmlDocument objXD=new XmlDocument();
                string strExeName=Application.ProductName;
                objXD.Load(Application.StartupPath+"\\"+strExeName+".xml");					
                nodes=objXD.GetElementsByTagName("UpdateURL");
                int iLength=nodes.Count;
                // Capping the count at one means only the first UpdateURL element is read; the
                // loop body runs zero or one time.
                if (iLength>1)
                    iLength=1;
                for (int iLoop=0;iLoop<iLength;iLoop++)
                {
                    strWebAddress=nodes.Item(iLoop).Attributes.GetNamedItem("URL").Value;
                }
                
                using (objWC) m_bytUpdateXML = objWC.DownloadData(strWebAddress);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }
        private bool checkUpdate()
        {
            try
            {
                Version currentVersion=getCurrentVersion();
                if (currentVersion==null)
                    return true;
                Version aVersion=getLatestVersion();
                if (aVersion==null)
                    return false;
                int iResult=currentVersion.CompareTo(aVersion);
                if (iResult>=0)
                    return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
                return false;
            }
        }
		
        /// <summary>
        /// Loads the assembly at the given path and returns its version. On error it shows the
        /// message, sets m_bFailed and returns null.
        /// </summary>
        private Version getCurrentVersion(string strFileName)
        {
            Assembly aAssembly=null;
            Version aVersion=null;
            try
            {
                aAssembly=Assembly.LoadFile(strFileName);
				aVersion=aAssembly.GetName().Version;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
                m_bFailed=true;
            }
            return aVersion;
        }

        /// <summary>
        /// Reads the ExeVersion attribute of the first Application element in the same local XML
        /// file. Version needs two to four numeric parts, so "2.1" parses but "2" throws and
        /// returns null. With no Application element the method returns null without setting
        /// m_bFailed.
        /// </summary>
        private Version getCurrentVersion()
        {
            Version aVersion=null;
            try
            {
                XmlNodeList nodes;
                XmlDocument objXD=new XmlDocument();
                string strExeName=Application.ProductName;
                objXD.Load(Application.StartupPath+"\\"+strExeName+".xml");					
                nodes=objXD.GetElementsByTagName("Application");
                int iLength=nodes.Count;
                if (iLength>1)
                    iLength=1;
                for (int iLoop=0;iLoop<iLength;iLoop++)
                {
                    string strExe=nodes.Item(iLoop).Attributes.GetNamedItem("ExeName").Value;
                    string strVersion=nodes.Item(iLoop).Attributes.GetNamedItem("ExeVersion").Value;
                    aVersion=new Version(strVersion);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
                m_bFailed=true;
                return null;
            }
            return aVersion;
        }
        /// <summary>
        /// Parses the version taken from the remote XML. A null or malformed string shows a message
        /// and returns null.
        /// </summary>
        private Version getLatestVersion()
        {
            Version lVersion=null;
            try
            {
                lVersion=new Version(m_strDownloadExeVersion);
                return lVersion;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
                return null;
            }
        }

        /// <summary>
        /// Runs on the worker thread started in Load. Only the first Application and DownloadFile
        /// elements are read. A missing element or attribute throws a NullReferenceException and
        /// ends in CheckWebDoneEvent(false).
        /// </summary>
        private void loadVersionInfofromWeb()
        {
            try
            {
                downloadUpdateInfo();
                if (m_bytUpdateXML==null)
                {
                    OnCheckWebDoneEvent(false);
                    return;
                }
                //byte array to string
                string strUpdateXML=new StreamReader(new MemoryStream(m_bytUpdateXML)).ReadToEnd();
                XmlDocument objXD=new XmlDocument();
                objXD.LoadXml(strUpdateXML);
                XmlNodeList nodes;
                nodes=objXD.GetElementsByTagName("Application");
                m_strDownloadExeName=nodes.Item(0).Attributes.GetNamedItem("ExeName").Value;
                m_strDownloadExeVersion=nodes.Item(0).Attributes.GetNamedItem("ExeVersion").Value;
                nodes=objXD.GetElementsByTagName("DownloadFile");
                m_strDownloadURL=nodes.Item(0).Attributes.GetNamedItem("URL").Value;
                OnCheckWebDoneEvent(true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
                m_bFailed=true;
                OnCheckWebDoneEvent(false);
            }
        }
       
        /// <summary>
        /// Invoke runs the handler on the UI thread and blocks the calling worker thread until it
        /// returns. With no subscribers nothing happens.
        /// </summary>
        protected virtual void OnDownloadDoneEvent(bool bSuccess)
        {
            if (DownloadDoneEvent!=null)
                Invoke(DownloadDoneEvent, bSuccess);
        }

        protected virtual void OnCheckWebDoneEvent(bool bSuccess)
        {
            if (CheckWebDoneEvent!=null)
                Invoke(CheckWebDoneEvent, bSuccess);
        }
        /// <summary>
        /// Runs on the UI thread after a download attempt. It shows the result, then launches the
        /// uploader and exits whether or not the download succeeded.
        /// </summary>
        public void frmCheckUpdate_DownloadDoneEvent(bool bSuccess)
        {

            prgPOGreenBar.stopProgress();			
            prgPOGreenBar.Visible=false; 
            lblStatus.Visible=false;
    		lblCheckResult.Visible=true;        
        	if (!bSuccess)
            {
                lblCheckResult.Text=m_strErrMsg;
                MessageBox.Show(this,m_strErrMsg,"Check Update");
            }
            else
            {
                lblCheckResult.Text="The update has been successfully installed. ";
            }

            try
            {
                //Restart the program
                runUploader();
                Application.Exit();
            }
            catch (Exception ex)
            {	
            }
        }

        /// <summary>
        /// Runs on the UI thread after the web check. If the user accepts the update, the download
        /// starts and this method returns, leaving the launch to the DownloadDoneEvent handler. The
        /// prompt's default button is No.
        /// </summary>
        public void frmCheckUpdate_CheckWebDoneEvent(bool bSuccess)
        {
            try
            {
                if (!bSuccess)
                {
                    MessageBox.Show(this,"Failed to to access Internet to check update. Please verify your Internet Connection.","Check Update");
                }
                else if (checkUpdate())
                {
                    string strMessage="There is an update available on the web. Would you like to download and install it?";
                    string caption="Check Update";
                    MessageBoxButtons buttons=MessageBoxButtons.YesNo;
                    DialogResult res=MessageBox.Show(this,strMessage , caption,
                        buttons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (res==DialogResult.Yes)
                    {
                        downloadUpdateFromServer();
                        return;
                    }
                }
                // Reached when the check failed, no update was newer, or the user declined.
                lblStatus.Visible=false;
                lblCheckResult.Visible=true;
                prgPOGreenBar.stopProgress();			
                prgPOGreenBar.Visible=false; 
                try
                {
                    //Restart the program
                    runUploader();
                    Application.Exit();
                }
                catch (Exception ex)
                {	
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
            }

        }

        /// <summary>
        /// The button is hidden in Load, so this path only runs if something makes it visible
        /// again.
        /// </summary>
        private void btnDownload_Click(object sender, System.EventArgs e)
        {
            try
            {
                downloadUpdateFromServer();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
            }
        }

        /// <summary>
        /// Starts getUpdate on a new thread and then switches the UI to the downloading state.
        /// These UI changes run while the worker is already downloading.
        /// </summary>
        private void downloadUpdateFromServer()
        {
            try
            {
                ThreadStart thStart=new ThreadStart(getUpdate);
                Thread firstThread=new Thread(thStart);
                firstThread.Start();
                lblCheckResult.Visible=false;
                lblStatus.Text="Downloading update...";
        		lblStatus.Visible=true;      
        		prgPOGreenBar.Visible=true;
                prgPOGreenBar.startProgress();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
            }
        }

        private bool downloadExe(string strFileName)
		{
			
			try
			{
				WebClient client=new WebClient();
                string strPath=Application.StartupPath+"\\working\\update";
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }
                string strDestination=strPath+"\\"+strFileName+".download";
                if (File.Exists(strDestination))
                {
                    File.Delete(strDestination);
                }
				using (client) client.DownloadFile(m_strDownloadURL,strDestination);
                //need to unzip           
                UNZIP objUnzip=new UNZIP();
                if (objUnzip.DoUnZIP(strDestination,Application.StartupPath+"\\")!="")
                    return false;
                // This runs on the worker thread, so the button changes are marshalled to the UI
                // thread.
                Invoke(new MethodInvoker(delegate
                {
                    btnCancelCheck.Text="Close";
                    btnDownload.Visible=false;
                }));
            }
			catch (Exception ex)
			{
                return false;
			}
            return true;
        }

        /// <summary>
        /// Worker thread body: download, then install, then report. m_strErrMsg is set before every
        /// failure event so the handler has a message to show.
        /// </summary>
        private void getUpdate()
        {
            try
            {
                if (downloadExe(m_strExeName))
                {
                    //install update
                    bool bInstall=installUpdate();
                    if (bInstall)
                        OnDownloadDoneEvent(true);
                    else                       
                    {
                        m_strErrMsg="Failed to install the update. Please make sure the application is closed.";
                        OnDownloadDoneEvent(false);
                    }
                }
                else
                {
                    m_strErrMsg="Failed to download the update. Please check the Internet connection.";
                    OnDownloadDoneEvent(false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Check Update");
            }

        }

        /// <summary>
        /// Returns true, so the result of getUpdate depends only on downloadExe.
        /// </summary>
        private bool installUpdate()
        {
            return true;
        }

        /// <summary>
        /// Starts quaviVel.exe from the startup folder and waits until it is idle for input, so
        /// callers exit only after it has started. WaitForInputIdle throws for a process with no
        /// window, and that exception is caught and shown.
        /// </summary>
        private void runUploader()
        {
            try
            {
                Process myProcess = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                string sPath = Path.Combine(Application.StartupPath, "quaviVel.exe");
                startInfo.FileName = sPath;
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                myProcess = Process.Start(startInfo);
                myProcess.WaitForInputIdle();
            }
            catch (Exception e)
            {
                MessageBox.Show("The problem encountered error to launch uploader program. " + e.Message, "Error");
            }
        }        
        
    }
}
