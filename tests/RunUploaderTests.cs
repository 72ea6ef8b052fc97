using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;
using runUploader;
using Xunit;

public class RunUploaderTests
{
    static void AddEntry(ZipArchive zip, string name, string text)
    {
        using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open()))
            w.Write(text);
    }

    [Fact]
    public void DoUnZipExtractsSubfoldersOverwritingAndReportsFailures()
    {
        string dir = ThumbnailListTests.NewFolder(), dest = ThumbnailListTests.NewFolder();
        using (ZipArchive zip = ZipFile.Open(Path.Combine(dir, "package.zip"), ZipArchiveMode.Create))
        {
            AddEntry(zip, "runUploader.xml", "new");
            AddEntry(zip, "docs/readme.txt", "hello");
        }
        File.WriteAllText(Path.Combine(dest, "runUploader.xml"), "old");
        UNZIP unzip = new UNZIP();

        // The updater passes Windows paths with a trailing backslash.
        Assert.Equal("", unzip.DoUnZIP(dir + "\\package.zip", dest + "\\"));
        Assert.Equal("new", File.ReadAllText(Path.Combine(dest, "runUploader.xml")));
        Assert.Equal("hello", File.ReadAllText(Path.Combine(dest, "docs", "readme.txt")));

        Assert.NotEqual("", unzip.DoUnZIP(dir + "\\missing.zip", dest + "\\"));
        File.WriteAllText(Path.Combine(dir, "corrupt.zip"), "not a zip");
        Assert.NotEqual("", unzip.DoUnZIP(dir + "\\corrupt.zip", dest + "\\"));
    }

    [Fact]
    public void ProgressMoverMovesWrapsAndStops()
    {
        using (Form form = new Form())
        {
            poProgressBar bar = new poProgressBar();
            form.Controls.Add(bar);
            form.Show();
            Control mover = bar.Controls.Find("pbxMover", true)[0];
            Assert.Equal(15, mover.Left);

            bar.startProgress();
            int furthest = 15;
            ThumbnailListTests.Pump(() => { if (mover.Left > furthest) furthest = mover.Left; return mover.Left < furthest; }, 5);
            // Past the right margin the mover starts again at the left margin.
            Assert.Equal(15, mover.Left);
            Assert.True(furthest + mover.Width <= bar.Width - 15 + 10);

            bar.stopProgress();
            int stopped = mover.Left;
            ThumbnailListTests.Pump(() => false, 0.4);
            Assert.Equal(stopped, mover.Left);
        }
    }

    [Fact]
    public void UpdateCheckThatFailsSaysSoAndStillStartsTheUploader()
    {
        // The test host has no settings file for the check, so it fails like an unreachable
        // site, and no quaviVel.exe, so starting the uploader shows its error. Controls touched
        // off the form's thread throw, as they do on Windows.
        List<string> messages = new List<string>();
        bool ended = false;
        Control.CheckForIllegalCrossThreadCalls = true;
        Thread ui = new Thread(() =>
        {
            System.Windows.Forms.Timer closer = ThumbnailListTests.CloseOtherForms(messages, typeof(frmCheckUpdate));
            Application.Run(new frmCheckUpdate());
            closer.Dispose();
            ended = true;
        });
        ui.IsBackground = true;
        try
        {
            ui.Start();
            ui.Join(20000);
        }
        finally
        {
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        Assert.True(ended);
        // The failure message, then the launcher's error for the missing uploader.
        Assert.Equal(new[] { "Check Update", "Error" }, messages);
    }
}
