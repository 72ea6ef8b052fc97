/*
 * Shows image thumbnails in a scrolling grid and loads them from a folder, a list of folders, the
 * subfolders of a folder, a list of files or an XML element. Each public add method stores its
 * input in a field and starts a background thread. That thread walks the entries, sleeps 50 ms per
 * entry and passes each name and path to OnNewImageEvent, which runs addImage on the UI thread
 * through Invoke. addImage filters by extension, builds a spu_potnvw thumbnail and places it in
 * pnlListView using m_iTNCount and m_iImageCountPerRow; the Resize handler recomputes that count
 * and moves every thumbnail. Clicks and selection come from the thumbnails, and getFileNames reads
 * the selected paths back.
 */
namespace ralleZa
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Collections;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using poUtils;
    
    /// <summary>
    /// Summary description for polistvw.
    /// </summary>
    /// 
    public class spu_polstvw : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Holds only the thumbnails, in the order they were added, so a child's index in Controls
        /// equals its Tag and its position in the grid.
        /// </summary>
        private System.Windows.Forms.Panel pnlListView;
        /// <summary>
        /// Hidden until the first thumbnail is added and hidden again by removeAllImages; clicking
        /// it selects or deselects every thumbnail.
        /// </summary>
        private System.Windows.Forms.CheckBox chkSelectAll;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Sets up the child controls, lays them out for the starting size and turns on
        /// double-buffered painting so repeated Refresh calls during loading don't flicker.
        /// </summary>
        public spu_polstvw()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // The layout for the starting size, which raises no Resize.
            spu_polstvw_Resize(this, EventArgs.Empty);

            // AllPaintingInWmPaint and UserPaint go with DoubleBuffer; the three together make the
            // control paint off-screen.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            // Subscribing its own handler makes NewImageEvent non-null, which is the condition
            // OnNewImageEvent tests before it calls addImage.
            this.NewImageEvent += new NewImageEventHandler(this.OnNewImageEvent);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Any running loader is ended first, because its Invoke calls target this control and
            // would fail once the control is disposed.
            this.stopAddImageThread();

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlListView = new System.Windows.Forms.Panel();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // pnlListView
            // 
            this.pnlListView.AutoScroll = true;
            this.pnlListView.AutoScrollMinSize = new System.Drawing.Size(1, m_iScrollBarHeight);
            this.pnlListView.BackColor = System.Drawing.Color.White;
            this.pnlListView.Location = new System.Drawing.Point(24, 48);
            this.pnlListView.Name = "pnlListView";
            this.pnlListView.Size = new System.Drawing.Size(368, 168);
            this.pnlListView.TabIndex = 3;
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.Location = new System.Drawing.Point(16, 8);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(120, 16);
            this.chkSelectAll.TabIndex = 8;
            this.chkSelectAll.Text = "select all images";
            this.chkSelectAll.Visible = false;
            this.chkSelectAll.Click += new System.EventHandler(this.chkSelectAll_Click);
            // 
            // spu_polstvw
            // 
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.pnlListView);
            this.Name = "spu_polstvw";
            this.Size = new System.Drawing.Size(416, 264);
            this.Resize += new System.EventHandler(this.spu_polstvw_Resize);
            this.Load += new System.EventHandler(this.spu_polstvw_Load);
            this.ResumeLayout(false);

        }
        #endregion

        #region CONSTANT

        /// <summary>
        /// Every thumbnail is sized to this cell, and the grid steps by the cell size plus
        /// m_iPicPadding in both directions.
        /// </summary>
        private const int m_iFixedTNWidth = 134;
        private const int m_iFixedTNHeight = 134;
        private const int m_iPicPadding = 5;
        /// <summary>
        /// Used as the height of the panel's AutoScrollMinSize.
        /// </summary>
        private const int m_iScrollBarHeight = 15;

        /// <summary>
        /// Read by addImage for each new thumbnail, so a change affects only thumbnails added
        /// afterwards.
        /// </summary>
        public bool m_bShowImageName = true;

        /// <summary>
        /// Copied into each new thumbnail together with m_intFixedWidth and m_intFixedHeight;
        /// setFixedViewableThumbnailSize sets all three.
        /// </summary>
        public bool m_bUseFixedThumbnailSize = false;
        private int m_intFixedWidth = 127;
        private int m_intFixedHeight = 127;

        #endregion

        #region MEMBER VARIABLE

        /// <summary>
        /// Number of thumbnails placed since the last Load or removeAllImages; addImage uses it as
        /// the next grid index and raises it after each add.
        /// </summary>
        private int m_iTNCount;

        /// <summary>
        /// Read by the folder and subfolder loader threads, so it must be set before the thread
        /// starts, as the add methods do.
        /// </summary>
        private string m_strFolderPath;
        private string[] m_arrFolderArrayPath;
        private string[] m_arrImageFileArray; // poInkSys feature

        /// <summary>
        /// Parent element whose child nodes addImagesByXMLElementThread turns into thumbnails.
        /// </summary>
        private System.Xml.XmlElement m_elemPageStyles;
        /// <summary>
        /// Thumbnails per row, at least one, recomputed in the Resize handler from the panel width.
        /// </summary>
        private int m_iImageCountPerRow;

        private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();

        /// <summary>
        /// Index of the thumbnail that last received focus, taken from its Tag, or -1 when none
        /// has.
        /// </summary>
        private int m_iCurrentFocusedTNIndex;

        /// <summary>
        /// The most recently started loader; each add method replaces it, so stop, suspend and
        /// resume act only on the latest one.
        /// </summary>
        private Thread oThread;

        #endregion


        #region Main Events and Delegates

        // *****************************
        // BEGIN Events and Delegates
        // *****************************
        #region NewImageEvent
        [Category("Action")]
        [Description("Fires when the new image is found.")]
        public event NewImageEventHandler NewImageEvent;  //The event

        //1. Declare a delagate
        public delegate void NewImageEventHandler(string strImageName, string strImagePath);

        //2. Implementation
        protected virtual void OnNewImageEvent(string strImageName, string strImagePath)
        {
            // The loader threads call this method directly, not through the event, so it runs on
            // the loader thread.
            string sMethodName = "spu_polstvw!OnNewImageEvent";

            try
            {
                // The event is only tested here, not raised, so handlers added from outside are
                // not called by this method.
                if (NewImageEvent != null)
                {
                    //Cross theadings
                    AddImageDelegate del = new AddImageDelegate(this.addImage);
                    object[] oParams = new object[] { strImageName, strImagePath };
                    // Invoke runs addImage on the UI thread and blocks the loader until it
                    // returns, so thumbnails are added one at a time in file order.
                    base.Invoke(del, oParams);
                }

            }
            catch (Exception e)
            {
                // A failed Invoke, such as one after the control's handle is gone, is logged and
                // the loader carries on with the next file.
                m_poErrLog.logError(sMethodName, e);
            }
        }
        #endregion

        #region BrowseStatusEvent
        /// <summary>
        /// Raised on the loader thread after each entry with the count so far and the total known
        /// so far; handlers that touch the UI must marshal themselves.
        /// </summary>
        [Description("Browse status for images in a folder")]
        [Category("Action")]
        public event BrowseStatusEventHandler BrowseStatusEvent;  //The event

        //1. Declare a delagate
        public delegate void BrowseStatusEventHandler(int intImageCount, int intTotalCount);

        #endregion

        #region BrowseImageDoneEvent
        /// <summary>
        /// Raised once per loader run, on the loader thread, both after a full walk and after a
        /// caught exception, with the counts reached at that point.
        /// </summary>
        [Description("Finish browse  for images in a folder")]
        [Category("Action")]
        public event BrowseImageDoneEventHandler BrowseImageDoneEvent;  //The event

        //1. Declare a delagate
        public delegate void BrowseImageDoneEventHandler(int intImageCount, int intTotalCount);

        #endregion

        #region Click Image
        /// <summary>
        /// Raised with the image path of the thumbnail that was clicked.
        /// </summary>
        public event ClickImage OnClickImage;
        public delegate void ClickImage(string strImagePath);

        #endregion

        #region Double Click Image
        /// <summary>
        /// Raised with the image path of the thumbnail that was double-clicked.
        /// </summary>
        public event DoubleClickImage OnDoubleClickImage;
        public delegate void DoubleClickImage(string strImagePath);

        #endregion

        // *****************************
        // END Events and Delegates
        // *****************************
        #endregion

        #region Main Methods

        /// <summary>
        /// add a control
        /// usualy a textbox and a picture
        /// </summary>
        /// <param name="aControl"></param>
        /// <param name="strImagePath"></param>
        public void addControl(Panel pnl, System.Windows.Forms.Control aControl, System.Drawing.Point Location, System.Drawing.Size Size, string strText, int TabIndex, string strName)
        {
            // Tag is set to the child count before the add, which is the new child's index in the
            // panel; EnterTNView parses it back to track focus.
            string sMethodName = "spu_polstvw!addControl";

            try
            {
                aControl.Location = Location;
                aControl.Size = Size;
                aControl.Text = strText;

                aControl.Name = strName;
                aControl.Tag = pnl.Controls.Count;

                pnl.Controls.Add(aControl);

                // Repaints after each add so the thumbnail shows while a loader is still running.
                this.Refresh();
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }
        }

        /// <summary>
        /// add a image
        /// </summary>
        /// <param name="aControl"></param>
        /// <param name="strImagePath"></param>
        public void addImage(string strImageName, string strImagePath)
        {
            // Runs on the UI thread, by Invoke from OnNewImageEvent or by a direct call.
            string sMethodName = "spu_polstvw!addImage";

            try
            {
                Bitmap tmpBitmap = null;
                // A non-empty path must end in a known image extension or the entry is dropped
                // without a thumbnail; an empty path skips the check and still makes a thumbnail.
                if (strImagePath != "")
                {
                    bool bReturn = isBitmap(strImagePath, ref tmpBitmap);

                    if (!bReturn)
                    {
                        // It's not image
                        return;
                    }
                }

                //Make Thumbnail View
                spu_potnvw TNView = new spu_potnvw();

                // Filled in below from the grid index m_iTNCount.
                Point panelLocation = new Point();

                //Add Event Function
                TNView.OnImageClicked += new spu_potnvw.imageClicked(this.OnImageClicked);
                // Both handlers forward to this control's public click events with the thumbnail's
                // image path.
                TNView.OnImageDoubleClicked += new spu_potnvw.imageDoubleClicked(this.OnImageDoubleClicked);

                //Set the images
                TNView.showTitle(false, "");
                TNView.showImagename(m_bShowImageName, strImageName);

                // Height and width come from the fixed cell size, independent of the image's own
                // size.
                TNView.Height = m_iFixedTNHeight;
                TNView.Width = m_iFixedTNWidth;

                // set FixedThumbnailSize
                TNView.m_bUseFixedThumbnailSize = m_bUseFixedThumbnailSize;
                TNView.m_intFixedWidth = m_intFixedWidth;
                TNView.m_intFixedHeight = m_intFixedHeight;

                // The thumbnail's background colour.
                TNView.BackColor = Color.FromArgb(250, 250, 246);
                //Attach into image-on-focus event
                TNView.Enter += new EventHandler(this.EnterTNView);


                // Loads the picture before the thumbnail is placed and added to the panel.
                TNView.loadImage(strImagePath);

                // Thumbnails fill rows left to right. A row holds m_iImageCountPerRow thumbnails,
                // at least one, and that value is set only in the Resize handler.
                if (m_iTNCount % m_iImageCountPerRow == 0)
                {
                    // Example with 2 per row: indices 0, 2, 4 start a row at X = 5, and index 3
                    // goes to Controls[2].Left + 134 + 5.
                    panelLocation.X = m_iPicPadding;
                }
                else
                {
                    // The new thumbnail sits right of the previous one. This reads
                    // pnlListView.Controls by m_iTNCount, so it relies on the panel holding only
                    // thumbnails, added in this order.
                    panelLocation.X = pnlListView.Controls[m_iTNCount - 1].Left + m_iFixedTNWidth + m_iPicPadding;
                }
                // Indices below the row count form the first row; the others sit one cell below
                // the thumbnail a full row earlier, e.g. index 3 with 2 per row goes below
                // Controls[1].
                if (m_iTNCount < m_iImageCountPerRow)
                {
                    panelLocation.Y = m_iPicPadding;
                }
                else
                {
                    // Neighbours' Left and Top already include the panel's scroll offset, so the
                    // new thumbnail lines up with the others even while the panel is scrolled.
                    panelLocation.Y = pnlListView.Controls[m_iTNCount - m_iImageCountPerRow].Top + m_iFixedTNHeight + m_iPicPadding;
                }

                //Add into panel
                addControl(pnlListView, TNView, panelLocation, new Size(TNView.Width, TNView.Height), "ID:", 0, "test1");

                // Raised only after a successful add, so entries dropped by the extension check
                // don't take a grid slot.
                this.m_iTNCount++;

                #region Show Select all button
                // If there is at least one image, we need to show the option for select all
                if (this.chkSelectAll.Visible == false)
                {
                    // The first added thumbnail reveals the select-all box.
                    this.chkSelectAll.Visible = true;
                }
                #endregion
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }
        }

        // ********************************
        // Start Event from TNView
        // ********************************
        private void OnImageClicked(object sender)
        {
            string sMethodName = "spu_polstvw!OnImageClicked";

            try
            {
                if (OnClickImage != null)
                {
                    // The cast relies on the sender being a spu_potnvw, which holds because only
                    // thumbnails subscribe this handler.
                    OnClickImage(((spu_potnvw)sender).m_strImagePath);
                }
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }
        }

        private void OnImageDoubleClicked(object sender)
        {
            string sMethodName = "spu_polstvw!OnImageDoubleClicked";

            try
            {
                if (OnDoubleClickImage != null)
                {
                    // Same path forwarding as single click, for the double-click event.
                    OnDoubleClickImage(((spu_potnvw)sender).m_strImagePath);
                }

                // Testing only
                ImageEnlarge imgEl = new ImageEnlarge();
                // Opens an ImageEnlarge window on the same image after raising the event.
                imgEl.loadImage(((spu_potnvw)sender).m_strImagePath);

                imgEl.Show();
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }


        }
        // ********************************
        // End Event from TNView
        // ********************************
        /// <summary>
        /// add images by folder (add all images in a folder)
        /// </summary>
        /// <param name="strFolderPath"></param>
        public void addImagesByFolder(string strFolderPath)
        {
            string sMethodName = "spu_polstvw!addImagesByFolder";

            try
            {
                // Stored for addImagesByFolderThread, which reads it once it starts.
                this.m_strFolderPath = strFolderPath;

                // The loader runs as a separate thread so the UI stays responsive while files are
                // listed and added.
                this.oThread = new Thread(new ThreadStart(this.addImagesByFolderThread));
                this.oThread.Start();
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }
        }

        /// <summary>
        /// add image by folder array
        /// </summary>
        /// <param name="arrFolderArray"></param>
        public void addImagesByFolderArray(string[] arrFolderArray)
        {
            string sMethodName = "spu_polstvw!addImagesByFolderArray";

            try
            {
                // The array is kept by reference, so changing it while the loader runs changes
                // what the loader reads.
                this.m_arrFolderArrayPath = arrFolderArray;
                this.oThread = new Thread(new ThreadStart(this.addImagesByFolderArrayThread));
                this.oThread.Start();
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }
        }

        /// <summary>
        /// add images by file array
        /// 
        /// a wrapper to load the cached image file generated by the enlrager
        /// 
        /// </summary>
        /// <param name="arrImageFileArray"></param>
        public void addImagesByImageFileArray(string[] arrImageFileArray)
        {
            string sMethodName = "spu_polstvw!addImagesByFolderArray";

            try
            {
                // Each entry is taken as a full file path; its display name is the part after the
                // last backslash.
                this.m_arrImageFileArray = arrImageFileArray;

                this.oThread = new Thread(new ThreadStart(this.addImagesByImageFileArrayThread));
                this.oThread.Start();
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }
        }

        public void addImagesByRecursiveSubFolders(string strFolderPath)
        {
            string sMethodName = "spu_polstvw!addImagesByRecursiveSubFolders";

            try
            {
                // Stored for addImagesByRecursiveSubFoldersThread, which lists the folder's direct
                // subfolders.
                this.m_strFolderPath = strFolderPath;

                this.oThread = new Thread(new ThreadStart(this.addImagesByRecursiveSubFoldersThread));
                this.oThread.Start();

            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }
        }

        /// <summary>
        /// Also called from Dispose; any exception from a thread that has already finished is
        /// swallowed.
        /// </summary>
        public void stopAddImageThread()
        {
            try
            {
                if (this.oThread != null)
                {
                    if (this.oThread.IsAlive)
                    {
                        // Abort raises ThreadAbortException inside the loader. The loader's catch
                        // logs it and still raises BrowseImageDoneEvent, on the loader thread,
                        // before the abort ends the thread. A suspended loader is resumed first, as
                        // it can't be aborted.
                        if ((this.oThread.ThreadState & (ThreadState.Suspended | ThreadState.SuspendRequested)) != 0)
                            this.oThread.Resume();
                        this.oThread.Abort();
                    }
                }
            }
            catch (Exception e)
            {

            }

        }

        /// <summary>
        /// Exceptions from Suspend, such as on a thread that is stopping, are swallowed.
        /// </summary>
        public void suspendAddImageThread()
        {
            try
            {
                if (this.oThread != null)
                {
                    if (this.oThread.IsAlive)
                    {
                        this.oThread.Suspend();
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Resume on a thread that isn't suspended throws ThreadStateException, which is swallowed
        /// here.
        /// </summary>
        public void resumeAddImageThread()
        {
            try
            {
                if (this.oThread != null)
                {
                    if (this.oThread.IsAlive)
                    {
                        this.oThread.Resume();
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Every file in the folder counts, not only images, so the status can show 10 of 10 while
        /// addImage kept just 3 thumbnails.
        /// </summary>
        private void addImagesByFolderThread()
        {
            string sMethodName = "spu_polstvw!addImagesByFolderThread";
            int intImageCount = 0;
            int intTotalCount = 0;
            try
            {
                #region by folder

                string strAdjFile;
                DirectoryInfo DirInfo = new DirectoryInfo(this.m_strFolderPath);
                // GetFiles lists only the folder itself, not its subfolders; a missing folder
                // throws, is logged, and the done event reports 0 of 0.
                FileInfo[] Files = DirInfo.GetFiles();

                intTotalCount = Files.Length;

                foreach (FileInfo file in Files)
                {
                    // Builds the full path from the file's directory and name.
                    strAdjFile = file.Directory + "\\" + file.Name;
                    Thread.Sleep(50);
                    OnNewImageEvent(file.Name, strAdjFile);

                    intImageCount++;
                    if (this.BrowseStatusEvent != null)
                    {
                        this.BrowseStatusEvent(intImageCount, intTotalCount);
                    }
                }
                #endregion

                if (this.BrowseImageDoneEvent != null)
                {
                    this.BrowseImageDoneEvent(intImageCount, intTotalCount);
                }
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);

                if (this.BrowseImageDoneEvent != null)
                {
                    this.BrowseImageDoneEvent(intImageCount, intTotalCount);
                }
            }
        }

        /// <summary>
        /// The total grows as each folder is listed, so status totals cover only folders read so
        /// far: folders with 4 and 6 files report 1/4 to 4/4, then 5/10 to 10/10.
        /// </summary>
        private void addImagesByFolderArrayThread()
        {
            string sMethodName = "spu_polstvw!addImagesByFolderArrayThread";
            int intImageCount = 0;
            int intTotalCount = 0;

            try
            {
                #region by folderarray

                string strAdjFile;

                // A failing folder ends the whole run through the catch, so later folders in the
                // array are not listed.
                for (int i = 0; i < this.m_arrFolderArrayPath.Length; i++)
                {
                    DirectoryInfo DirInfo = new DirectoryInfo(this.m_arrFolderArrayPath[i]);
                    FileInfo[] Files = DirInfo.GetFiles();

                    intTotalCount += Files.Length;

                    foreach (FileInfo file in Files)
                    {
                        strAdjFile = file.Directory + "\\" + file.Name;
                        Thread.Sleep(50);
                        OnNewImageEvent(file.Name, strAdjFile);

                        intImageCount++;
                        if (this.BrowseStatusEvent != null)
                        {
                            this.BrowseStatusEvent(intImageCount, intTotalCount);
                        }
                    }
                }

                #endregion


                if (this.BrowseImageDoneEvent != null)
                {
                    this.BrowseImageDoneEvent(intImageCount, intTotalCount);
                }

            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);

                if (this.BrowseImageDoneEvent != null)
                {
                    this.BrowseImageDoneEvent(intImageCount, intTotalCount);
                }
            }
        }

        /// <summary>
        /// wrapper to add images in the cached imagestor
        /// </summary>
        private void addImagesByImageFileArrayThread()
        {
            string sMethodName = "spu_polstvw!addImagesByImageFileArrayThread";

            int intImageCount = 0;
            int intTotalCount = 0;

            try
            {
                #region by folderarray

                // The total is known from the start, one count per array entry, whether or not the
                // entry turns out to be an image.
                intTotalCount = this.m_arrImageFileArray.Length;

                string strImagePath;
                string strFileName;

                for (int i = 0; i < this.m_arrImageFileArray.Length; i++)
                {
                    strImagePath = this.m_arrImageFileArray[i];

                    // Strips the directory part so the thumbnail shows just the file name.
                    strFileName = getFileNameWithoutPath(strImagePath);

                    Thread.Sleep(50);
                    OnNewImageEvent(strFileName, strImagePath);

                    intImageCount++;
                    if (this.BrowseStatusEvent != null)
                    {
                        this.BrowseStatusEvent(intImageCount, intTotalCount);
                    }
                }

                #endregion


                if (this.BrowseImageDoneEvent != null)
                {
                    this.BrowseImageDoneEvent(intImageCount, intTotalCount);
                }

            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);

                if (this.BrowseImageDoneEvent != null)
                {
                    this.BrowseImageDoneEvent(intImageCount, intTotalCount);
                }
            }
        }

        /// <summary>
        /// Lists files in each direct subfolder of m_strFolderPath; files in the folder itself and
        /// in deeper levels are not listed.
        /// </summary>
        private void addImagesByRecursiveSubFoldersThread()
        {
            string sMethodName = "spu_polstvw!addImagesByRecursiveSubFoldersThread";

            int intImageCount = 0;
            int intTotalCount = 0;
            try
            {
                string strAdjFile;
                // Directory.GetDirectories returns only the first level of subfolders.
                string[] folders = Directory.GetDirectories(this.m_strFolderPath);

                foreach (string theFolder in folders)
                {
                    DirectoryInfo DirInfo = new DirectoryInfo(theFolder);
                    FileInfo[] Files = DirInfo.GetFiles();

                    intTotalCount += Files.Length;

                    foreach (FileInfo file in Files)
                    {
                        // Checked before and after the sleep, ending the loop without raising the
                        // done event if the thread is no longer alive.
                        if (!this.oThread.IsAlive)
                        {
                            return;
                        }

                        strAdjFile = file.Directory + "\\" + file.Name;
                        Thread.Sleep(50);

                        if (!this.oThread.IsAlive)
                        {
                            return;
                        }

                        OnNewImageEvent(file.Name, strAdjFile);

                        intImageCount++;
                        if (this.BrowseStatusEvent != null)
                        {
                            this.BrowseStatusEvent(intImageCount, intTotalCount);
                        }
                    }
                }

                if (this.BrowseImageDoneEvent != null)
                {
                    this.BrowseImageDoneEvent(intImageCount, intTotalCount);
                }
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);

                if (this.BrowseImageDoneEvent != null)
                {
                    this.BrowseImageDoneEvent(intImageCount, intTotalCount);
                }
            }
        }

        /// <summary>
        /// add images by iComposePage
        /// </summary>
        /// <param name="elemPages"></param>
        public void addImagesByXMLElement(XmlElement elemPageStyles)
        {
            string sMethodName = "spu_polstvw!addImagesByXMLElement";

            try
            {
                m_elemPageStyles = elemPageStyles;
                oThread = new Thread(new ThreadStart(this.addImagesByXMLElementThread));
                oThread.Start();
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }
        }

        /// <summary>
        /// Each child node must carry Name and ImageFile attributes; a missing one makes the
        /// indexer return null, the read throws, and the rest of the children are skipped after
        /// logging.
        /// </summary>
        private void addImagesByXMLElementThread()
        {
            string sMethodName = "spu_polstvw!addImagesByXMLElementThread";

            try
            {
                string sUrl = "";
                string sName = "";

                for (int i = 0; i < this.m_elemPageStyles.ChildNodes.Count; i++)
                {
                    sName = this.m_elemPageStyles.ChildNodes.Item(i).Attributes["Name"].Value;
                    sUrl = this.m_elemPageStyles.ChildNodes.Item(i).Attributes["ImageFile"].Value;

                    // An empty ImageFile stays empty and reaches addImage, which then makes a
                    // thumbnail without the extension check.
                    if (sUrl == "")
                    {
                        sUrl = "";
                    }
                    else
                    {
                        // A non-empty ImageFile is taken as relative to the application's startup
                        // folder.
                        sUrl = Application.StartupPath + "\\" + sUrl;
                    }

                    Thread.Sleep(50);

                    // This loader raises neither BrowseStatusEvent nor BrowseImageDoneEvent.
                    OnNewImageEvent(sName, sUrl);
                }
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }
        }

        #region ORG

        /// <summary>
        /// Signature used by OnNewImageEvent to pass addImage to Invoke.
        /// </summary>
        private delegate void AddImageDelegate(string strImageName, string strImagePath);

        /// <summary>
        /// remove all images
        /// </summary>
        public void removeAllImages()
        {
            string sMethodName = "spu_polstvw!removeAllImages";

            try
            {
                // After clearing, the next addImage starts again at the top-left cell with index
                // 0.
                pnlListView.Controls.Clear();
                m_iTNCount = 0;
                // -1 marks that no thumbnail has focus.
                m_iCurrentFocusedTNIndex = -1;

                chkSelectAll.Visible = false;
                chkSelectAll.Checked = false;
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }
        }


        /// <summary>
        /// if it is bitmap
        /// </summary>
        /// <param name="btmp"></param>
        /// <returns></returns>
        private bool isBitmap(string sImageFilename, ref System.Drawing.Bitmap btmp)
        {
            // The result depends only on the file name's extension; the file itself is not opened.
            string sMethodName = "spu_polstvw!isBitmap";

            try
            {
                bool bReturn;
                bReturn = isImageByFileExt(sImageFilename);
                if (bReturn == false)
                    return false;

                return true;
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName + " | " + sImageFilename, e);
                return false;
            }

        }


        /// <summary>
        /// Cuts the text up to and including each dot in turn, leaving what follows the last dot:
        /// "a.b.JPG" gives "b.JPG", then "JPG". A name with no dot comes back whole.
        /// </summary>
        private string getFileNameExt(string strFileName)
        {
            string sMethodName = "spu_polstvw!getFileNameExt";

            try
            {
                int iColon;

                string returnString;

                returnString = strFileName;

                iColon = returnString.IndexOf(".");

                while (iColon >= 0)
                {
                    returnString = returnString.Substring(iColon + 1);
                    iColon = returnString.IndexOf(".");
                }

                return returnString;
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
                return "";
            }
        }


        /// <summary>
        /// The extension is lower-cased before comparing, so "JPG" and "jpg" both match.
        /// </summary>
        private bool isImageByFileExt(string strFileName)
        {
            string sMethodName = "spu_polstvw!isImageByFileExt";
            try
            {
                string extString = "";

                string ext = getFileNameExt(strFileName);

                extString += "bmp,jpg,jpeg,jpe,gif,png,tif,tiff,";

                // The trailing comma leaves an empty last entry, so a name ending in a dot, whose
                // extension comes back empty, also matches.
                string[] sArrExt = Regex.Split(extString, ",");

                for (int i = 0; i <= sArrExt.Length - 1; i++)
                {
                    sArrExt[i] = sArrExt[i].Replace(" ", "");
                    if (ext.ToLower() == sArrExt[i])
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
                return false;
            }
        }

        /// <summary>
        /// Also called from the constructor, so m_iImageCountPerRow is set before any thumbnail is
        /// added.
        /// </summary>
        private void spu_polstvw_Resize(object sender, System.EventArgs e)
        {
            string sMethodName = "spu_polstvw!spu_polstvw_Resize";

            try
            {
                // The panel starts 30 pixels down, leaving room for the select-all box above it,
                // and it spans the control's full width and the rest of its height.
                this.pnlListView.Top = 30;
                this.pnlListView.Left = 0;

                this.pnlListView.Height = this.Height - 30;
                this.pnlListView.Width = this.Width;

                // Example: a panel width of 416 gives (416 - 5) / (134 + 5) = 411 / 139 = 2 per
                // row. Any width under 144 gives 1.
                m_iImageCountPerRow = Math.Max(1, (pnlListView.Width - m_iPicPadding) / (m_iFixedTNWidth + m_iPicPadding));

                // The thumbnails already added move to their places in rows of the new count.
                for (int i = 0; i < pnlListView.Controls.Count; i++)
                {
                    // Positions are in display coordinates, so the scroll offset is added: with 2
                    // per row, index 3 goes to X = 5 + 1 * 139 = 144 and Y = 5 + 1 * 139 = 144,
                    // shifted by the scroll position.
                    pnlListView.Controls[i].Location = new Point(pnlListView.AutoScrollPosition.X + m_iPicPadding + i % m_iImageCountPerRow * (m_iFixedTNWidth + m_iPicPadding),
                        pnlListView.AutoScrollPosition.Y + m_iPicPadding + i / m_iImageCountPerRow * (m_iFixedTNHeight + m_iPicPadding));
                }
            }
            catch (Exception excep)
            {
                m_poErrLog.logError(sMethodName, excep);
            }
        }

        /// <summary>
        /// Runs after the constructor when the control is first shown, starting the grid index and
        /// focus from empty.
        /// </summary>
        private void spu_polstvw_Load(object sender, System.EventArgs e)
        {
            this.m_iTNCount = 0;
            this.m_iCurrentFocusedTNIndex = -1; //First Image
        }

        /// <summary>
        /// Can be accesses to other classes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void EnterTNView(object sender, System.EventArgs e)
        {
            // The Tag set by addControl is the thumbnail's panel index; the parse throws if the
            // sender's Tag is not a number, and that is logged.
            string sMethodName = "spu_polstvw!EnterTNView";

            try
            {
                this.m_iCurrentFocusedTNIndex = int.Parse(((spu_potnvw)sender).Tag.ToString());
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(sMethodName, ex);
            }
        }

        /// <summary>
        /// Returns the image paths of the selected thumbnails in panel order, or an empty array
        /// when none is selected.
        /// </summary>
        public String[] getFileNames()
        {
            string sMethodName = "spu_polstvw!getFileNames";

            try
            {
                String[] arrBriefFileURL;
                ArrayList arrTmp = new ArrayList();

                for (int i = 0; i < this.pnlListView.Controls.Count; i++)
                {
                    // The cast relies on the panel holding only thumbnails; any other child
                    // throws, is logged, and the method returns null.
                    spu_potnvw oTNV = (spu_potnvw)this.pnlListView.Controls[i];

                    if (oTNV.m_bSelected)
                    {
                        arrTmp.Add(oTNV.m_strImagePath);
                    }
                }

                arrBriefFileURL = (String[])arrTmp.ToArray(typeof(String));

                return arrBriefFileURL;


            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
                return null;
            }
        }

        /// <summary>
        /// Keeps the longer side at 127 pixels and scales the other by the ratio: 2.0 gives height
        /// 127 and width 127 / 2 = 63.5, which Convert.ToInt32 rounds to even, 64; 0.75 gives width
        /// 127 and height 95.
        /// </summary>
        public void setFixedViewableThumbnailSize(double dblHeighToWidthRatio)
        {
            string sMethodName = "spu_polstvw!setFixedViewableThumbnailSize";

            try
            {
                if (dblHeighToWidthRatio > 1)
                {
                    this.m_intFixedHeight = 127;
                    this.m_intFixedWidth = Convert.ToInt32(m_intFixedHeight / dblHeighToWidthRatio);
                }
                else
                {
                    this.m_intFixedWidth = 127;
                    this.m_intFixedHeight = Convert.ToInt32(m_intFixedWidth * dblHeighToWidthRatio);
                }

                // Only thumbnails added after this call use the new size, because addImage copies
                // these values when it creates each thumbnail.
                this.m_bUseFixedThumbnailSize = true;
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
            }

        }

        public void selectAllImages()
        {
            string sMethodName = "spu_polstvw!selectAllImages";
            try
            {
                for (int i = 0; i < this.pnlListView.Controls.Count; i++)
                {
                    spu_potnvw tmpTNV = (spu_potnvw)(this.pnlListView.Controls[i]);

                    // Each thumbnail is deselected and then selected through its own methods,
                    // rather than by setting its selection flag directly.
                    tmpTNV.deselectThisControl();
                    tmpTNV.selectThisControl();
                }
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(sMethodName, ex);
            }
        }

        public void deselectAllImages()
        {
            string sMethodName = "spu_polstvw!deselectAllImages";
            try
            {
                for (int i = 0; i < this.pnlListView.Controls.Count; i++)
                {
                    spu_potnvw tmpTNV = (spu_potnvw)(this.pnlListView.Controls[i]);

                    // Deselects every thumbnail in panel order; an exception stops the loop and is
                    // logged.
                    tmpTNV.deselectThisControl();
                }
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(sMethodName, ex);
            }
        }

        private string getFileNameWithoutPath(string sFile)
        {
            string sMethodName = "spu_potnvw!getFileNameWithoutPath";

            int iWorkaround;

            try
            {
                // Cuts at each backslash in turn: "C:\img\a.jpg" gives "img\a.jpg", then "a.jpg".
                // The loop needs an index above zero, so a path that starts with a backslash comes
                // back unchanged.
                iWorkaround = sFile.IndexOf("\\");
                while (iWorkaround > 0)
                {
                    sFile = sFile.Substring(iWorkaround + 1, sFile.Length - iWorkaround - 1);
                    iWorkaround = sFile.IndexOf("\\");
                }


                return sFile;
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
                return "";
            }
        }

        private string getFileNameWithoutPathExt(string sFile)
        {
            string sMethodName = "spu_potnvw!getFileNameWithoutPath";

            int iWorkaround;

            try
            {
                // Same backslash cutting as getFileNameWithoutPath; the extension is kept.
                iWorkaround = sFile.IndexOf("\\");
                while (iWorkaround > 0)
                {
                    sFile = sFile.Substring(iWorkaround + 1, sFile.Length - iWorkaround - 1);
                    iWorkaround = sFile.IndexOf("\\");
                }


                return sFile;
            }
            catch (Exception e)
            {
                m_poErrLog.logError(sMethodName, e);
                return "";
            }
        }

        #endregion

        #endregion

        #region Event Handling

        private void chkSelectAll_Click(object sender, System.EventArgs e)
        {
            // The box's checked state after the click decides whether every thumbnail is selected
            // or deselected.
            if (this.chkSelectAll.Checked)
            {
                selectAllImages();
            }
            else
            {
                deselectAllImages();
            }
        }

        #endregion

    }
}
