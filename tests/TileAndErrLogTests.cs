/*
 * Tests for a single thumbnail tile and for the error log writer. The tile test loads a wide and a
 * tall image into 134x134 tiles, checks that the picture box is scaled to fit, then toggles
 * selection. The log test points the log folder at a temp directory through the registry and
 * removes that value afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using poUtils;
using ralleZa;
using Xunit;

public class TileAndErrLogTests
{
    static PictureBox Picture(spu_potnvw tile)
    {
        return tile.Controls.OfType<PictureBox>().First();
    }

    [Fact]
    public void TileFitsThumbnailByAspectRatioAndClickToggles()
    {
        string dir = ThumbnailListTests.NewFolder();
        spu_potnvw wide = new spu_potnvw();
        wide.showTitle(false, "");
        wide.showImagename(true, "wide.png");
        wide.Size = new Size(134, 134);
        // The box is 128 wide and 134 - 3 - 6 - 16 = 109 high; a wide image fills the width.
        // The loaders hand on Windows paths.
        ThumbnailListTests.NewImage(dir, "wide.png", 40, 20);
        wide.loadImage(dir + "\\wide.png");
        // The wide 40x20 image scales to the 128 width, and 20 × 128 / 40 = 64 high.
        Assert.Equal(new Size(128, 64), Picture(wide).Size);
        Assert.NotNull(Picture(wide).Image);

        spu_potnvw tall = new spu_potnvw();
        tall.showTitle(false, "");
        tall.showImagename(true, "tall.jpg");
        tall.Size = new Size(134, 134);
        string tallPath = ThumbnailListTests.NewImage(dir, "tall.jpg", 20, 40);
        tall.loadImage(dir + "\\tall.jpg");
        // The tall 20x40 image fills the 109 height, and 20 × 109 / 40 = 54.5 wide, shown as 54.
        Assert.Equal(new Size(54, 109), Picture(tall).Size);
        // The picture file is released once the thumbnail is made.
        File.Delete(tallPath);

        int clicks = 0;
        tall.OnImageClicked += s => clicks++;
        // Each call flips m_bSelected and raises OnImageClicked, so two calls give two clicks.
        tall.selectThisControl();
        Assert.True(tall.m_bSelected);
        tall.selectThisControl();
        Assert.False(tall.m_bSelected);
        Assert.Equal(2, clicks);
    }

    [Fact]
    public void LogErrorAppendsLineInRegistryFolder()
    {
        string dir = ThumbnailListTests.NewFolder();
        poErrLog log = new poErrLog();
        log.setErrLogPathInRegistry(dir);
        try
        {
            log.logError("Test!method", new InvalidOperationException("it broke"));
            log.logError("Test!other", new Exception("again"));
        }
        finally
        {
            // The finally block deletes ErrLogPath so the temp folder doesn't stay in the
            // machine's settings, even if logging throws.
            Registry.LocalMachine.OpenSubKey(@"Software\PelriRio\ScrapbookFlair", true).DeleteValue("ErrLogPath");
        }
        string[] lines = File.ReadAllLines(Path.Combine(dir, "errlog.txt"));
        Assert.Equal(2, lines.Length);
        // Each logError call appends one line containing the method name, a colon and the message.
        Assert.Contains("Test!method: it broke", lines[0]);
    }
}
