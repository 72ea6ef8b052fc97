/*
 * Unit tests for the upload queue file, the file splitter and the saved login, each run on fresh
 * temp folders. The queue test saves several albums, reads them back by album and as raw lines,
 * then rewrites the list. The splitter test cuts a 2500-byte file into 1000-byte pieces, rebuilds
 * it, then damages pieces in several ways. The login test runs inside KeptLogin so the machine's
 * own values come back.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using quaviVel;
using Xunit;

public class QueueSplitterLoginTests
{
    [Fact]
    public void UploadQueueKeepsAlbumsInOrderAndRewrites()
    {
        string dir = ThumbnailListTests.NewFolder();
        UploadQueue queue = new UploadQueue();
        // '|' separates the fields, so it is taken out of the album name.
        Assert.True(queue.saveUploadQueue(dir, "SP", "Trip|2024", new[] { "C:\\a.jpg", "C:\\b.jpg" }));
        Assert.True(queue.saveUploadQueue(dir, "SP", "Family", new[] { "C:\\c.jpg" }));
        Assert.True(queue.saveUploadQueue(dir, "SP", "Trip2024", new[] { "C:\\d.jpg" }));
        // An empty file list isn't saved, and the call returns false.
        Assert.False(queue.saveUploadQueue(dir, "SP", "Family", new string[0]));

        // 'Trip|2024' was stored as Trip2024, so both Trip saves share one album. Albums are
        // listed once each in the order first queued, and an album's files keep their save order.
        Assert.Equal(new[] { "Trip2024", "Family" }, queue.loadAlbumsInUploadQueue(dir, "SP"));
        Assert.Equal(new[] { "C:\\a.jpg", "C:\\b.jpg", "C:\\d.jpg" }, queue.loadImageFilesByAlbumInUploadQueue(dir, "SP", "Trip2024"));
        ArrayList lines = queue.loadUploadQueueArrayList(dir, "SP");
        // There is one line per image, four in all; each begins album|path| and is followed by
        // further fields.
        Assert.Equal(4, lines.Count);
        Assert.StartsWith("Family|C:\\c.jpg|", (string)lines[2]);
        Assert.Equal(new[] { "C:\\c.jpg" }, queue.loadImageFilesByAlbumInArrayList("Family", lines));

        // Dropping the first line and rewriting takes a.jpg out of the queue.
        lines.RemoveAt(0);
        Assert.True(queue.rewriteUploadQueue(dir, "SP", lines));
        Assert.Equal(new[] { "C:\\b.jpg", "C:\\d.jpg" }, queue.loadImageFilesByAlbumInUploadQueue(dir, "SP", "Trip2024"));

        // Rewriting with an empty list deletes the queue file, which is named after the account
        // followed by uploadqueue.txt.
        Assert.True(queue.rewriteUploadQueue(dir, "SP", new ArrayList()));
        Assert.False(File.Exists(Path.Combine(dir, "SPuploadqueue.txt")));
        Assert.Empty(queue.loadAlbumsInUploadQueue(dir, "SP"));
    }

    /// <summary>
    /// Writes data to photo.jpg in one temp folder and cuts it into root_0000.pie, root_0001.pie
    /// and so on in another; 2500 bytes in 1000-byte pieces gives 3.
    /// </summary>
    static void Split(out string root, out FileSplitter splitter, byte[] data)
    {
        string dir = ThumbnailListTests.NewFolder();
        string source = Path.Combine(dir, "photo.jpg");
        File.WriteAllBytes(source, data);
        root = Path.Combine(ThumbnailListTests.NewFolder(), "photo.jpg");
        splitter = new FileSplitter();
        Assert.Equal(3, splitter.splitFile(source, root, 1000));
    }

    [Fact]
    public void FileSplitterRebuildsTheFileAndRefusesBadPieces()
    {
        byte[] data = new byte[2500];
        new Random(1).NextBytes(data);
        string root;
        FileSplitter splitter;

        Split(out root, out splitter, data);
        // Reads the piece count from the lead piece's header.
        Assert.Equal(3, splitter.checkHeader(root + "_0000.pie"));
        string target = ThumbnailListTests.NewFolder();
        Assert.True(splitter.concatFile(root, target), splitter.strErrorMessage);
        Assert.Equal(data, File.ReadAllBytes(Path.Combine(target, "photo.jpg")));
        // A successful concat deletes the pieces it used.
        Assert.False(File.Exists(root + "_0000.pie"));

        Split(out root, out splitter, data);
        // With the middle piece missing, concat fails and names that piece in strErrorMessage.
        File.Delete(root + "_0001.pie");
        Assert.False(splitter.concatFile(root, target));
        Assert.Equal("Invalid piece: " + root + "_0001.pie", splitter.strErrorMessage);

        // A piece under another piece's name carries its own serial.
        Split(out root, out splitter, data);
        File.Move(root + "_0001.pie", root + "_swap");
        File.Move(root + "_0002.pie", root + "_0001.pie");
        File.Move(root + "_swap", root + "_0002.pie");
        Assert.False(splitter.concatFile(root, target));
        Assert.Equal(" Invalid serial number: 0002", splitter.strErrorMessage);

        Split(out root, out splitter, data);
        // Overwriting the lead piece's first byte breaks its header, so checkHeader returns -1 and
        // concat fails.
        using (FileStream fs = new FileStream(root + "_0000.pie", FileMode.Open))
            fs.WriteByte((byte)'#');
        Assert.Equal(-1, splitter.checkHeader(root + "_0000.pie"));
        Assert.StartsWith(" Invalid Lead File Header", splitter.strErrorMessage);
        Assert.False(splitter.concatFile(root, target));

        // The piece marker comes from the name's inner chars: a dot alone, or a char that takes
        // two bytes, can't be one.
        foreach (string name in new[] { "a.b", "a\u00e9b" })
        {
            string source = Path.Combine(ThumbnailListTests.NewFolder(), name);
            File.WriteAllBytes(source, data);
            root = Path.Combine(ThumbnailListTests.NewFolder(), name);
            int pieces = 0;
            // Runs the split on a background thread with a 10-second Join, so a split that never
            // finishes fails the test instead of hanging the run.
            Thread split = new Thread(() => pieces = splitter.splitFile(source, root, 1000)) { IsBackground = true };
            split.Start();
            Assert.True(split.Join(10000), name);
            Assert.Equal(3, pieces);
            Assert.True(splitter.concatFile(root, target), splitter.strErrorMessage);
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(target, name)));
        }
    }

    [Fact]
    public void SavedLoginReadsBackAndIsNotKeptPlain()
    {
        using (new KeptLogin())
        {
            poSaveUploadLogin login = new poSaveUploadLogin();
            Assert.True(login.saveUploadLogin("SP", "demo@example.com", "demo123"));
            string email = "", password = "";
            Assert.True(login.getUploadLogin("SP", ref email, ref password));
            Assert.Equal("demo@example.com", email);
            Assert.Equal("demo123", password);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\PelriRio\ScrapbookFlair"))
                Assert.NotEqual("demo123", key.GetValue("SPFlairUser"));
        }
    }
}
