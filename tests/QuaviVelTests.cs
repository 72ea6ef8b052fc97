using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using quaviVel;
using Xunit;

/// <summary>
/// Runs the album service stand-in on 127.0.0.1:8775, the port of the tests' App.config.
/// </summary>
public class AlbumService : IDisposable
{
    public readonly string DataFolder = ThumbnailListTests.NewFolder();
    readonly Process server;

    public AlbumService()
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "spuploaderws", "bin", "spuploaderws.exe");
        server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 8775 \"" + DataFolder + "\"") { UseShellExecute = false });
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", 8775).Close(); return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
    }

    public string Album(string name)
    {
        return Path.Combine(DataFolder, "demo@example.com", name);
    }

    public void Dispose()
    {
        server.Kill();
    }
}

/// <summary>
/// Holds the login that the machine had saved before a test, and puts it back when disposed.
/// </summary>
public class KeptLogin : IDisposable
{
    const string KeyPath = @"Software\PelriRio\ScrapbookFlair";
    static readonly string[] Names = { "SPUserEmail", "SPFlairUser" };
    readonly object[] values;

    public KeptLogin()
    {
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath))
            values = Names.Select(name => key == null ? null : key.GetValue(name)).ToArray();
    }

    public void Dispose()
    {
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
            for (int i = 0; i < Names.Length; i++)
                if (values[i] == null) key.DeleteValue(Names[i], false);
                else key.SetValue(Names[i], values[i]);
    }
}

public class QuaviVelTests : IClassFixture<AlbumService>, IDisposable
{
    readonly AlbumService service;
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

        new poSaveUploadLogin().saveUploadLogin("SP", "nobody@example.com", "demo123");
        Assert.False(new LoginToSP().checkAccountLogin(ref reply));
        Assert.Contains("<ErrorCode>1001</ErrorCode>", reply);
    }

    [Fact]
    public void SelectAlbumListsTheAccountsAlbums()
    {
        Directory.CreateDirectory(service.Album("Trip"));
        Directory.CreateDirectory(service.Album("Family"));
        using (SelectAlbum dialog = new SelectAlbum())
        {
            dialog.Show();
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
        queue.rewriteUploadQueue(Application.StartupPath, "SP", null);
        // Queued the way the explorer hands on its selection: Windows paths.
        queue.saveUploadQueue(Application.StartupPath, "SP", "Upload", new[] { dir + "\\a.png", dir + "\\b.jpg" });

        new poSaveUploadLogin().saveUploadLogin("SP", "demo@example.com", "wrong");
        using (spu_UploadQueueView view = new spu_UploadQueueView())
        {
            Assert.Equal(2, view.GetUploadQueueFilesCount());
            Assert.Contains("The password is not correct.", view.uploadQueuedImages());
            Assert.Equal(2, view.GetUploadQueueFilesCount());
        }

        new poSaveUploadLogin().saveUploadLogin("SP", "demo@example.com", "demo123");
        using (spu_UploadQueueView view = new spu_UploadQueueView())
        {
            Assert.Equal("", view.uploadQueuedImages());
            Assert.Equal(0, view.GetUploadQueueFilesCount());
        }
        Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(Path.Combine(service.Album("Upload"), "a.png")));
        Assert.Equal(File.ReadAllBytes(b), File.ReadAllBytes(Path.Combine(service.Album("Upload"), "b.jpg")));
        Assert.False(File.Exists(Path.Combine(Application.StartupPath, "SPuploadqueue.txt")));
        Assert.Empty(Directory.GetFiles(Path.Combine(Application.StartupPath, "working", "upload")));
        Directory.Delete(Path.Combine(Application.StartupPath, "working"), true);
    }
}
