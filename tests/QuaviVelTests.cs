/*
 * Integration tests that drive the uploader's login check, album picker, upload queue view and
 * folder explorer against a local album server process. IClassFixture shares one AlbumService
 * across the class, so every test talks to the same server and data folder. Each test instance
 * saves a known good login and restores the machine's earlier login on Dispose. Tests make albums
 * by creating folders under the server's data folder, then check what the forms list or which
 * files land there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using quaviVel;
using ralleZa;
using Xunit;

/// <summary>
/// Runs the album service stand-in on 127.0.0.1:8775, the port of the tests' App.config.
/// </summary>
public class AlbumService : IDisposable
{
    /// <summary>
    /// Field initialisers run before the constructor body, so the server starts with a fresh, empty
    /// temp folder as its data root.
    /// </summary>
    public readonly string DataFolder = ThumbnailListTests.NewFolder();
    readonly Process server;

    public AlbumService()
    {
        // Walks four levels up from the test binaries' folder to the built server executable, so
        // moving the test output folder breaks this path.
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "spuploaderws", "bin", "spuploaderws.exe");
        // The port and data folder go in as arguments, quoted so that paths with spaces stay
        // whole; UseShellExecute false starts the runtime directly rather than through the shell.
        server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 8775 \"" + DataFolder + "\"") { UseShellExecute = false });
        // Polls up to 100 times, 100 ms apart (about 10 seconds), until a TCP connect succeeds. If
        // the server never listens, the loop just ends and the constructor returns, and the tests
        // then fail on their first request.
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", 8775).Close(); return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
    }

    public string Album(string name)
    {
        // Albums are folders at DataFolder/account email/album name; for example, Album("Trip")
        // names the folder a test creates to give the saved account a Trip album.
        return Path.Combine(DataFolder, "demo@example.com", name);
    }

    public void Dispose()
    {
        // Ends the server process once the class's tests are done; the data folder is left on
        // disk.
        server.Kill();
    }
}

/// <summary>
/// Holds the login that the machine had saved before a test, and puts it back when disposed.
/// </summary>
public class KeptLogin : IDisposable
{
    /// <summary>
    /// The LocalMachine key that holds the saved upload login; the login and error log tests open
    /// the same path.
    /// </summary>
    const string KeyPath = @"Software\PelriRio\ScrapbookFlair";
    static readonly string[] Names = { "SPUserEmail", "SPFlairUser" };
    /// <summary>
    /// Holds one entry per name in Names, in the same order; null means the value or the whole key
    /// was absent.
    /// </summary>
    readonly object[] values;

    public KeptLogin()
    {
        // OpenSubKey returns null when the key doesn't exist, and every value is then recorded as
        // null.
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath))
            values = Names.Select(name => key == null ? null : key.GetValue(name)).ToArray();
    }

    public void Dispose()
    {
        // CreateSubKey opens the key for writing and creates it if missing. Values that were
        // absent before are deleted, with no throw if they are already gone, and the rest are
        // written back.
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
            for (int i = 0; i < Names.Length; i++)
                if (values[i] == null) key.DeleteValue(Names[i], false);
                else key.SetValue(Names[i], values[i]);
    }
}

/// <summary>
/// xUnit makes a new instance per test, so the constructor and Dispose bracket every test: a good
/// login is saved first and the earlier login is restored afterwards.
/// </summary>
public class QuaviVelTests : IClassFixture<AlbumService>, IDisposable
{
    readonly AlbumService service;
    /// <summary>
    /// This initialiser runs before the constructor saves the test login, so it captures the
    /// machine's own values.
    /// </summary>
    readonly KeptLogin keptLogin = new KeptLogin();

    public QuaviVelTests(AlbumService service)
    {
        this.service = service;
        new poSaveUploadLogin().saveUploadLogin("SP", "demo@example.com", "demo123");
    }

    public void Dispose()
    {
        keptLogin.Dispose();
    }

    [Fact]
    public void CheckAccountLoginUsesTheSavedLogin()
    {
        string reply = "";
        Assert.True(new LoginToSP().checkAccountLogin(ref reply));

        // Saving an unknown email replaces the stored login, and the next LoginToSP reads it back;
        // the reply is then expected to carry error code 1001.
        new poSaveUploadLogin().saveUploadLogin("SP", "nobody@example.com", "demo123");
        Assert.False(new LoginToSP().checkAccountLogin(ref reply));
        Assert.Contains("<ErrorCode>1001</ErrorCode>", reply);
    }

    [Fact]
    public void SelectAlbumListsTheAccountsAlbums()
    {
        // Creating folders under the account's data folder is how albums come to exist for the
        // dialog to list.
        Directory.CreateDirectory(service.Album("Trip"));
        Directory.CreateDirectory(service.Album("Family"));
        using (SelectAlbum dialog = new SelectAlbum())
        {
            dialog.Show();
            // Find with searchAll true descends into nested controls; indexing [0] throws if no
            // control has that name.
            ComboBox albums = (ComboBox)dialog.Controls.Find("cboAlbumName", true)[0];
            Assert.Contains("Family", albums.Items.Cast<string>());
            Assert.Contains("Trip", albums.Items.Cast<string>());
        }
    }

    [Fact]
    public void UploadViewSendsQueuedImagesAndKeepsFailedOnes()
    {
        string dir = ThumbnailListTests.NewFolder();
        string a = ThumbnailListTests.NewImage(dir, "a.png", 300, 200);
        string b = ThumbnailListTests.NewImage(dir, "b.jpg", 200, 300);
        UploadQueue queue = new UploadQueue();
        // Rewrites the SP queue with null so the test starts from a known queue before adding its
        // own two images.
        queue.rewriteUploadQueue(Application.StartupPath, "SP", null);
        // Queued the way the explorer hands on its selection: Windows paths.
        queue.saveUploadQueue(Application.StartupPath, "SP", "Upload", new[] { dir + "\\a.png", dir + "\\b.jpg" });

        // With a wrong password the upload fails: the view returns the server's message, and both
        // files stay queued.
        new poSaveUploadLogin().saveUploadLogin("SP", "demo@example.com", "wrong");
        using (spu_UploadQueueView view = new spu_UploadQueueView())
        {
            Assert.Equal(2, view.GetUploadQueueFilesCount());
            Assert.Contains("The password is not correct.", view.uploadQueuedImages());
            Assert.Equal(2, view.GetUploadQueueFilesCount());
        }

        new poSaveUploadLogin().saveUploadLogin("SP", "demo@example.com", "demo123");
        // A fresh view reads the queue again. With the right login, an empty return means no
        // error, and the queue count drops to zero.
        using (spu_UploadQueueView view = new spu_UploadQueueView())
        {
            Assert.Equal("", view.uploadQueuedImages());
            Assert.Equal(0, view.GetUploadQueueFilesCount());
        }
        // Uploaded bytes must match the originals exactly, under the Upload album of the saved
        // account.
        Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(Path.Combine(service.Album("Upload"), "a.png")));
        Assert.Equal(File.ReadAllBytes(b), File.ReadAllBytes(Path.Combine(service.Album("Upload"), "b.jpg")));
        // After success, the queue file is removed and the working upload folder is left empty;
        // that folder is then deleted so later runs start clean.
        Assert.False(File.Exists(Path.Combine(Application.StartupPath, "SPuploadqueue.txt")));
        Assert.Empty(Directory.GetFiles(Path.Combine(Application.StartupPath, "working", "upload")));
        Directory.Delete(Path.Combine(Application.StartupPath, "working"), true);
    }

    static void Click(Control control)
    {
        // OnClick is protected, so it is invoked through reflection with NonPublic | Instance;
        // this runs the control's Click handlers without a real mouse click.
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
    }

    [Fact]
    public void ExplorerBrowsesAFolderRereadsTheDesktopAndSavesItsQueue()
    {
        // The test points these per-user shell folder values at temp folders, and the explorer's
        // Desktop node then lists the temp folder's subfolders.
        const string ShellFolders = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        string desktop = ThumbnailListTests.NewFolder(), pics = Path.Combine(desktop, "pics");
        Directory.CreateDirectory(pics);
        Directory.CreateDirectory(Path.Combine(desktop, "other"));
        // Makes twenty 8x8 images named p00 to p19; the two-digit padding keeps their sorted order
        // in line with the queue lines checked later.
        for (int i = 0; i < 20; i++)
            ThumbnailListTests.NewImage(pics, "p" + i.ToString("00") + ".png", 8, 8);
        Directory.CreateDirectory(service.Album("Trip"));
        // The explorer's queue file name has no account prefix, unlike SPuploadqueue.txt.
        string queueFile = Path.Combine(Application.StartupPath, ".uploadqueue.txt");
        RegistryKey kept = Registry.CurrentUser.OpenSubKey(ShellFolders);
        // Keeps the current values so the finally block can restore them; if the key didn't exist,
        // the whole key is deleted instead.
        object[] keptPaths = kept == null ? null : new[] { kept.GetValue("Desktop"), kept.GetValue("Personal") };
        List<string> dialogs = new List<string>();
        // Controls touched off the form's thread throw, as they do on Windows.
        Control.CheckForIllegalCrossThreadCalls = true;
        try
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ShellFolders))
            {
                key.SetValue("Desktop", desktop);
                key.SetValue("Personal", ThumbnailListTests.NewFolder());
            }
            // Every form other than the explorer is closed as it appears, and its caption is
            // recorded for the check at the end.
            using (System.Windows.Forms.Timer closer = ThumbnailListTests.CloseOtherForms(dialogs, typeof(spu_poExplorer)))
            using (spu_poExplorer explorer = new spu_poExplorer())
            {
                explorer.Show();
                TreeView tree = (TreeView)explorer.Controls.Find("tvw", true)[0];
                Label status = (Label)explorer.Controls.Find("lblLoadImage", true)[0];
                spu_polstvw list = (spu_polstvw)explorer.Controls.Find("spu_polstvw1", true)[0];
                TreeNode desktopNode = tree.Nodes[0];
                string[] desktopChildren = { "Local Computer", "My Documents", "other", "pics" };
                // Child names are sorted before comparing, so the check doesn't depend on the
                // order the explorer adds them.
                Assert.Equal(desktopChildren, desktopNode.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));

                // Selecting the pics node starts loading its images into the thumbnail list; the
                // pump waits until the first tile appears.
                Click(tree);
                tree.SelectedNode = desktopNode.Nodes.Cast<TreeNode>().First(n => n.Text == "pics");
                // Adding with nothing selected pauses the loading only while it is told.
                ThumbnailListTests.Pump(() => list.Controls.OfType<Panel>().First().Controls.Count > 0);
                Click(explorer.Controls.Find("btnOK", true)[0]);
                // Waits up to 20 seconds for the status label to report the load finished; the
                // assert that follows fails with the label text if it never did.
                ThumbnailListTests.Pump(() => status.Text.StartsWith("Done."));
                Assert.StartsWith("Done.", status.Text);
                list.selectAllImages();
                // All 20 images must be present, which shows the OK press paused and resumed
                // loading without losing any.
                Assert.Equal(20, list.getFileNames().Length);

                // Expanding the Desktop again reads its folders once more, in place of the old ones.
                desktopNode.Collapse();
                desktopNode.Expand();
                Assert.Equal(desktopChildren, desktopNode.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));

                // The album choice is closed, so nothing is queued yet; the selection is kept.
                Click(explorer.Controls.Find("btnOK", true)[0]);
                // Each queue line is album|path; the lines are sorted before comparing because
                // their order isn't checked.
                explorer.saveUploadQueue("Trip");
                Assert.Equal(Enumerable.Range(0, 20).Select(i => "Trip|" + pics + "\\p" + i.ToString("00") + ".png"), File.ReadAllLines(queueFile).OrderBy(l => l));

                // A queue that can't be written is told.
                File.Delete(queueFile);
                // A directory under the queue file's name makes the write fail.
                Directory.CreateDirectory(queueFile);
                explorer.saveUploadQueue("Trip");
                // Three closed forms are expected in order: an untitled one from the first OK
                // press, the Select Album dialog from the second, and an untitled one for the
                // failed write.
                ThumbnailListTests.Pump(() => dialogs.Count == 3, 2);
                Assert.Equal(new[] { "", "Select Album", "" }, dialogs);
            }
        }
        finally
        {
            // This static setting affects every later test in the process, so it is turned back
            // off even when the test fails.
            Control.CheckForIllegalCrossThreadCalls = false;
            if (kept == null)
                Registry.CurrentUser.DeleteSubKeyTree(ShellFolders, false);
            else
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ShellFolders))
                {
                    key.SetValue("Desktop", keptPaths[0]);
                    key.SetValue("Personal", keptPaths[1]);
                }
            // Removes whichever was left under the queue file's name; File.Delete doesn't throw
            // when the file is absent.
            if (Directory.Exists(queueFile))
                Directory.Delete(queueFile);
            File.Delete(queueFile);
        }
    }
}
