/*
 * Shared helpers and tests for the thumbnail list control, with parallel runs turned off for the
 * whole assembly because tests share the registry, the application folder and static WinForms
 * settings. NewFolder, NewImage, Pump and CloseOtherForms serve the other test classes too: they
 * make unique temp folders, write blank images, run the message loop until a condition holds, and
 * dismiss unexpected forms. The tests load images through each loader, wait by pumping on
 * BrowseImageDoneEvent or the tile count, then check tiles, selection, thumbnail size and row
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ralleZa;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ThumbnailListTests
{
    internal static string NewFolder()
    {
        // The Guid in N format is 32 hex digits with no dashes, so folder names don't clash
        // between tests or runs.
        string dir = Path.Combine(Path.GetTempPath(), "qv" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    internal static string NewImage(string dir, string name, int width, int height)
    {
        string path = Path.Combine(dir, name);
        using (Bitmap bmp = new Bitmap(width, height))
            bmp.Save(path, name.EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg);
        return path;
    }

    /// <summary>
    /// Runs DoEvents every 10 ms so timers and queued UI work on this thread get processed, until
    /// the condition holds or time runs out. It returns silently on timeout, so callers assert
    /// afterwards; Pump(() =&gt; false, t) simply waits t seconds.
    /// </summary>
    internal static void Pump(Func<bool> until, double seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!until() && DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Closes, each tenth of a second, every open form that is not of a kept type, and notes its
    /// caption: dialogs and message boxes answer as if closed by the user.
    /// </summary>
    internal static Timer CloseOtherForms(List<string> captions, Type kept)
    {
        // A WinForms timer ticks on the thread that created it, and only while that thread pumps
        // messages or runs Application.Run.
        Timer closer = new Timer { Interval = 100 };
        closer.Tick += (s, e) =>
        {
            // ToArray copies the list first because closing a form removes it from OpenForms
            // during the loop.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !kept.IsInstanceOfType(f)).ToArray())
            {
                captions.Add(box.Text);
                box.Close();
            }
        };
        closer.Start();
        return closer;
    }

    /// <summary>
    /// Gives the list a fixed 600x400 size and shows the form so the list's controls get handles
    /// before loading.
    /// </summary>
    static spu_polstvw ShownList(Form form)
    {
        spu_polstvw list = new spu_polstvw();
        form.Controls.Add(list);
        list.Size = new Size(600, 400);
        form.Show();
        return list;
    }

    static spu_potnvw[] Tiles(spu_polstvw list)
    {
        // Tiles are the children of the list's first Panel; Cast throws if any other kind of
        // control is there.
        return list.Controls.OfType<Panel>().First().Controls.Cast<spu_potnvw>().ToArray();
    }

    [Fact]
    public void FolderLoadsOneTilePerImageAndSelectionGivesFileNames()
    {
        string dir = NewFolder();
        NewImage(dir, "a.png", 40, 20);
        NewImage(dir, "b.jpg", 20, 40);
        File.WriteAllText(Path.Combine(dir, "notes.txt"), "x");
        using (Form form = new Form())
        {
            spu_polstvw list = ShownList(form);
            int done = -1, total = -1;
            list.BrowseImageDoneEvent += (c, t) => { done = c; total = t; };

            list.addImagesByFolder(dir);
            Pump(() => total >= 0);

            // The done event reports 3 of 3 although only two tiles are made, because its counts
            // include notes.txt.
            Assert.Equal(3, done);
            Assert.Equal(3, total);
            spu_potnvw[] tiles = Tiles(list);
            Assert.Equal(new[] { "a.png", "b.jpg" }, tiles.Select(t => t.m_strImageName).OrderBy(n => n));
            // Loaded tiles start unselected.
            Assert.Empty(list.getFileNames());

            string clicked = null;
            list.OnClickImage += path => clicked = path;
            tiles[1].selectThisControl();
            Assert.Equal(new[] { tiles[1].m_strImagePath }, list.getFileNames());
            Assert.Equal(tiles[1].m_strImagePath, clicked);
            Assert.True(File.Exists(tiles[1].m_strImagePath));

            list.selectAllImages();
            Assert.Equal(2, list.getFileNames().Length);
            list.deselectAllImages();
            Assert.Empty(list.getFileNames());
        }
    }

    [Fact]
    public void OtherLoadersAndFixedThumbnailSize()
    {
        string one = NewFolder(), two = NewFolder();
        NewImage(one, "a.png", 40, 20);
        NewImage(two, "b.jpg", 20, 40);
        NewImage(one, "c.png", 10, 10);
        using (Form form = new Form())
        {
            spu_polstvw list = ShownList(form);
            int total = -1;
            list.BrowseImageDoneEvent += (c, t) => { total = t; };

            list.addImagesByFolderArray(new[] { one, two });
            Pump(() => total >= 0);
            // The folder array reads both folders: a and c from one, b from two.
            Assert.Equal(3, total);
            Assert.Equal(3, Tiles(list).Length);

            list.removeAllImages();
            total = -1;
            list.setFixedViewableThumbnailSize(2.0);
            // The file names are cut from Windows paths.
            list.addImagesByImageFileArray(new[] { one + "\\a.png", two + "\\b.jpg" });
            Pump(() => total >= 0);
            Assert.Equal(new[] { "a.png", "b.jpg" }, Tiles(list).Select(t => t.m_strImageName));
            // A ratio of 2 fixes the height at 127 and the width at 127 / 2, rounded.
            Assert.All(Tiles(list), t => Assert.Equal(new Size(64, 127), t.Controls.OfType<PictureBox>().First().Size));

            // Only the direct subfolders are read, not the folder itself.
            string parent = NewFolder();
            Directory.Move(two, Path.Combine(parent, "sub"));
            NewImage(parent, "top.png", 10, 10);
            list.removeAllImages();
            total = -1;
            list.addImagesByRecursiveSubFolders(parent);
            Pump(() => total >= 0);
            Assert.Equal(new[] { "b.jpg" }, Tiles(list).Select(t => t.m_strImageName));

            XmlDocument doc = new XmlDocument();
            // Each Page element becomes a tile named by its Name attribute, in document order;
            // this wait is on the tile count rather than the done event.
            doc.LoadXml("<Pages><Page Name=\"Cover\" ImageFile=\"\"/><Page Name=\"Back\" ImageFile=\"\"/></Pages>");
            list.removeAllImages();
            list.addImagesByXMLElement(doc.DocumentElement);
            Pump(() => Tiles(list).Length == 2);
            Assert.Equal(new[] { "Cover", "Back" }, Tiles(list).Select(t => t.m_strImageName));
        }
    }

    [Fact]
    public void StoppedLoaderAddsNoMoreAndReportsDone()
    {
        string dir = NewFolder();
        for (int i = 0; i < 30; i++)
            NewImage(dir, "p" + i + ".png", 8, 8);
        using (Form form = new Form())
        {
            spu_polstvw list = ShownList(form);
            bool done = false;
            list.BrowseImageDoneEvent += (c, t) => { done = true; };

            list.addImagesByFolder(dir);
            Pump(() => Tiles(list).Length > 0);
            // Stops loading after the first tile appears. The done event must still fire, the
            // count must fall between 1 and 29, and no tile may be added in the next half second.
            list.stopAddImageThread();
            Pump(() => done);
            int count = Tiles(list).Length;
            Pump(() => false, 0.5);

            Assert.True(done);
            Assert.InRange(count, 1, 29);
            Assert.Equal(count, Tiles(list).Length);
        }
    }

    [Fact]
    public void RowsFollowTheListsWidth()
    {
        string dir = NewFolder();
        for (int i = 0; i < 4; i++)
            NewImage(dir, "p" + i + ".png", 8, 8);
        using (Form form = new Form())
        {
            // At its starting size of 416, which raises no Resize, a row holds two thumbnails.
            spu_polstvw list = new spu_polstvw();
            form.Controls.Add(list);
            form.Show();
            bool done = false;
            list.BrowseImageDoneEvent += (c, t) => { done = true; };
            list.addImagesByFolder(dir);
            Pump(() => done);
            // Tiles sit on a 139 px pitch from a 5 px margin: 5 and 5 + 139 = 144 along both axes.
            Assert.Equal(new[] { new Point(5, 5), new Point(144, 5), new Point(5, 144), new Point(144, 144) }, Tiles(list).Select(t => t.Location));

            // Narrower than one thumbnail, each thumbnail takes a row of its own.
            list.Width = 120;
            // At a width of 120, y grows by 139 per row: 5, 144, 283, 422.
            Assert.Equal(new[] { new Point(5, 5), new Point(5, 144), new Point(5, 283), new Point(5, 422) }, Tiles(list).Select(t => t.Location));
        }
    }
}
