using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace My_Organiser
{
    // One class, so the tests that share Data/ and show.txt run one at a time.
    public class MyOrganiserTests
    {
        static String mDir = Path.Combine(Path.GetTempPath(), "my-organiser-tests");

        public MyOrganiserTests()
        {
            // Created so that the form's loadRss and Log can open files under Data.
            Directory.CreateDirectory("Data");
            Directory.CreateDirectory(mDir);
        }

        static String feed(String name, String xml, Encoding encoding)
        {
            File.WriteAllText(Path.Combine(mDir, name), xml, encoding);
            return new Uri(Path.Combine(mDir, name)).AbsoluteUri;
        }

        static String rss(String items)
        {
            // Wraps the items in a minimal RSS 2.0 channel whose declaration says utf-8; the
            // encoding test edits or removes that declaration.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><rss version=\"2.0\"><channel><title>Channel</title>"
                + "<link>http://channel/</link><description>About</description>" + items + "</channel></rss>";
        }

        static String item(String title, String description)
        {
            // Every item gets the same pubDate, so the list rows show it as "Mon, 05 Feb 2026".
            return "<item><title>" + title + "</title><link>http://x/" + title + "</link><description>" + description
                + "</description><pubDate>Mon, 05 Feb 2026 12:30:00 GMT</pubDate></item>";
        }

        static My_Organiser window(String rssTxt)
        {
            File.WriteAllText("Data/rss.txt", rssTxt);
            // The constructor reads rss.txt, so the file has to be written before the form is
            // created.
            return new My_Organiser();
        }

        static T find<T>(Form form, String name) where T : Control
        {
            // A recursive search that takes the first match; it throws if no control has that
            // name.
            return (T)form.Controls.Find(name, true)[0];
        }

        static void waitFor(Func<bool> condition)
        {
            // Polls for at most 20 seconds. DoEvents lets the form's timer tick between checks,
            // and the final assert reports a timeout as a failure.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        static RssReader read(String xml, Encoding encoding, String encode)
        {
            RssReader reader = new RssReader(feed("rule.xml", xml, encoding), "rule", encode);
            reader.startParseRss();
            // Joining the worker thread makes sure list and mEncode are complete before they are
            // asserted.
            reader.mThread.Join();
            Assert.False(reader.isError);
            return reader;
        }

        [Fact]
        public void windowTextsFollowUiCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // The button text comes from culture-specific resources, so each form is built
                // after the culture is set.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
                using (My_Organiser form = window(""))
                    Assert.Equal("Refresh", find<Button>(form, "buttonRefresh").Text);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("pl");
                using (My_Organiser form = window(""))
                    Assert.Equal("Odśwież", find<Button>(form, "buttonRefresh").Text);
            }
            finally
            {
                // Restored so later tests see the original UI culture.
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void showTxtRestoresMinimizedWindow()
        {
            String show = Application.StartupPath + "\\show.txt";
            using (My_Organiser form = window(""))
            {
                form.WindowState = FormWindowState.Minimized;
                File.WriteAllText(show, "1\r\n");
                // An empty file means checkShow has handled the request on a tick.
                waitFor(() => new FileInfo(show).Length == 0);
                Assert.True(form.Visible);
                Assert.Equal(FormWindowState.Normal, form.WindowState);
            }
        }

        [Fact]
        public void secondStartWritesShowTxtAndGivesUpOnLockedFile()
        {
            String show = Application.StartupPath + "\\show.txt";
            // Main looks for another process named "My Organiser"; a copy of sleep stands in for it.
            File.Copy("/bin/sleep", Path.Combine(mDir, "My Organiser"), true);
            Process running = Process.Start(Path.Combine(mDir, "My Organiser"), "60");
            try
            {
                // Holding this named mutex, together with the running copy, puts the started entry
                // point on its second-start path.
                using (new Mutex(true, "My Organiser"))
                {
                    File.WriteAllText(show, "");
                    runMain();
                    // Trim drops any line break the entry point writes after the "1".
                    Assert.Equal("1", File.ReadAllText(show).Trim());
                    // An exclusive handle on show.txt makes the second run fail to open it; the
                    // test only requires that the entry point still returns.
                    using (new FileStream(show, FileMode.Open, FileAccess.Read, FileShare.None))
                        runMain();
                }
            }
            finally
            {
                running.Kill();
            }
        }

        static void runMain()
        {
            // Runs on a background thread so a hang cannot keep the test process alive. Join must
            // finish within 20 seconds.
            Thread main = new Thread(() => typeof(My_Organiser).Assembly.EntryPoint.Invoke(null, null));
            main.IsBackground = true;
            main.Start();
            Assert.True(main.Join(20000));
        }

        [Fact]
        public void windowListsFeedsSelectsHidesAndRefreshes()
        {
            String first = feed("first.xml", rss(item("One", "&lt;p&gt;Hello &lt;b&gt;world&lt;/b&gt;&lt;/p&gt;") + item("Two", "2")), Encoding.UTF8);
            String second = feed("second.xml", rss(item("Three", "3")), Encoding.UTF8);
            String dead = new Uri(Path.Combine(mDir, "dead.xml")).AbsoluteUri;
            File.WriteAllText("Data/log.txt", "");
            // Four lines: a UTF-8 feed, a feed with encoding -1 left for the reader to detect, a
            // URI with no file behind it, and a line without separators that loadRss skips.
            using (My_Organiser form = window(first + ";First;utf-8\n" + second + ";Second;-1\n" + dead + ";Dead;utf-8\nno fields\n"))
            {
                form.Show();
                ListBox messages = find<ListBox>(form, "listBoxMessages");
                waitFor(() => messages.Items.Count > 0);
                // Only the date part of the pubDate appears, and the Dead feed contributes no
                // rows.
                Assert.Equal(new Object[] { "First: Mon, 05 Feb 2026 One", "First: Mon, 05 Feb 2026 Two", "Second: Mon, 05 Feb 2026 Three" },
                    messages.Items.Cast<Object>().ToArray());
                Assert.Equal(new ComponentResourceManager(typeof(My_Organiser)).GetString("downloadError") + " Dead", find<Label>(form, "labelError").Text);
                // The failed download is recorded in Data/log.txt, which was emptied above.
                Assert.Contains("dead.xml", File.ReadAllText("Data/log.txt"));

                messages.SelectedIndex = 0;
                // The escaped HTML in the description ends up as plain "Hello world".
                Assert.Equal(new String[] { "One", "Mon, 05 Feb 2026", "Hello world", "http://x/One" }, find<TextBox>(form, "textBoxMessage").Lines);

                // Unchecking fires ItemCheck; mIsFilled is already true, so the list refills at
                // once to the single Second row.
                find<CheckedListBox>(form, "checkedListBoxRss").SetItemChecked(0, false);
                Assert.Equal(new Object[] { "Second: Mon, 05 Feb 2026 Three" }, messages.Items.Cast<Object>().ToArray());

                feed("second.xml", rss(item("Three", "3") + item("Four", "4")), Encoding.UTF8);
                find<Button>(form, "buttonRefresh").PerformClick();
                // The rewritten Second feed now has two items and First is still unchecked, so the
                // refreshed list holds exactly 2 rows.
                waitFor(() => messages.Items.Count == 2);
            }
        }

        [Fact]
        public void detectedEncodingReadsPolishLetters()
        {
            // The declaration and the file bytes both use ISO-8859-2, and "-1" asks the reader to
            // detect the encoding.
            String xml = rss(item("Zażółć gęślą", "d")).Replace("utf-8", "ISO-8859-2");
            RssReader reader = read(xml, Encoding.GetEncoding("ISO-8859-2"), "-1");
            Assert.Equal("ISO-8859-2", reader.mEncode);
            Assert.Equal("Zażółć gęślą", reader.list[0].mTitle);
            // Single quotes around the declaration's values must be detected as well.
            Assert.Equal("Zażółć gęślą", read(xml.Replace("\"1.0\" encoding=\"ISO-8859-2\"", "'1.0' encoding='ISO-8859-2'"), Encoding.GetEncoding("ISO-8859-2"), "-1").list[0].mTitle);
            // Without a declaration the feed is UTF-8, even where its text says "encoding".
            reader = read(rss(item("Zażółć", "encoding \"x\"")).Substring(38), Encoding.UTF8, "-1");
            // Substring(38) removes the 38-character declaration, so the reader falls back to
            // utf-8.
            Assert.Equal("utf-8", reader.mEncode);
            Assert.Equal("Zażółć", reader.list[0].mTitle);
        }

        [Fact]
        public void atomFeedUsesContentAndPublished()
        {
            String xml = "<feed xmlns=\"http://www.w3.org/2005/Atom\"><title>Feed</title><link href=\"http://feed/\"/>"
                + "<entry><title>A</title><link href=\"http://feed/a\"/><content>First</content><published>2026-12-01T10:30:00Z</published></entry>"
                + "<entry><title>B</title><link href=\"http://feed/b\"/><content>Second</content><published>2026-12-02T10:30:00Z</published></entry></feed>";
            // An Atom feed: entries, link href attributes, content and published take the roles of
            // RSS items.
            RssReader reader = read(xml, Encoding.UTF8, "utf-8");
            Assert.Equal(2, reader.list.Count);
            Assert.Equal("B", reader.list[1].mTitle);
            Assert.Equal("Second", reader.list[1].mText);
            Assert.StartsWith("2026-12-02", reader.list[1].mDate);
        }

        [Fact]
        public void descriptionLosesTagsAndBlankLines()
        {
            RssReader reader = read(rss(item("T", "a\n\nb") + item("U", "1 &gt; 0 &lt;b&gt;x&lt;/b&gt;") + item("V", "a &lt; b")), Encoding.UTF8, "utf-8");
            // A blank line collapses to a single CRLF, and decoded tags are stripped. A lone "<"
            // that starts no tag survives, as in "a < b".
            Assert.Equal(new String[] { "a\r\nb", "1 > 0 x", "a < b" }, reader.list.Select(m => m.mText).ToArray());
        }
    }
}
