/*
 * Reads feed definitions from Data/rss.txt, starts one RssReader per valid line and polls them
 * from the form timer. Once every reader reports done, it copies the messages of the checked feeds
 * into listBoxMessages and the parallel mMessages list. mRssList shares its order with the
 * checkedListBoxRss items, and mMessages shares its order with the listBoxMessages items, so each
 * pair is matched by index. The same tick watches show.txt for a request to bring the window
 * forward. Refresh restarts every reader and clears mIsFilled, so the next tick that finds them
 * all done fills the list again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace My_Organiser
{
    public partial class My_Organiser : Form
    {
        /// <summary>
        /// Same order as the checkedListBoxRss items; ItemCheck looks a reader up by e.Index.
        /// </summary>
        public List<RssReader> mRssList = new List<RssReader>();
        /// <summary>
        /// Index-aligned with listBoxMessages.Items, so a selected row maps straight to its
        /// message.
        /// </summary>
        public List<RssMessage> mMessages = new List<RssMessage>();
        /// <summary>
        /// True once the list has been filled since the last start or refresh; it stops each later
        /// tick from filling again.
        /// </summary>
        public bool mIsFilled = false;

        public My_Organiser()
        {
            InitializeComponent();
            // loadRss adds items to checkedListBoxRss, so it has to run after InitializeComponent
            // has created that control.
            loadRss();
        }

        /// <summary>
        /// Each line of Data/rss.txt is "url;name;encoding" and gives one started reader.
        /// </summary>
        public void loadRss()
        {
            FileStream file = new FileStream("Data/rss.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite);
            StreamReader read = new StreamReader(file);
            String line;
            while ((line = read.ReadLine()) != null)
            {
                String[] parts = line.Split(';');
                // A line such as "no fields" splits into one part and is skipped; fields after the
                // third are ignored.
                if (parts.Length < 3)
                    continue;
                RssReader rss = new RssReader(parts[0], parts[1], parts[2]);
                mRssList.Add(rss);
                // The check box starts from the reader's own mIsShow.
                checkedListBoxRss.Items.Add(rss.mName, rss.mIsShow);
                // Each reader starts at once; timer_Tick picks up the results later.
                rss.startParseRss();
            }
            read.Close();
            file.Close();
        }

        /// <summary>
        /// Lists the messages of the shown feeds and names the feeds that failed.
        /// </summary>
        public void fillMessages()
        {
            // Both lists are cleared together to keep their indices aligned.
            listBoxMessages.Items.Clear();
            mMessages.Clear();
            String errors = "";
            foreach (RssReader rss in mRssList)
            {
                // Failed feeds are named even when hidden, because this check comes before the
                // mIsShow skip. Each name is prefixed with a space, giving for example
                // "<downloadError> Dead".
                if (rss.isError)
                    errors += " " + rss.mName;
                if (!rss.mIsShow)
                    continue;
                foreach (RssMessage message in rss.list)
                {
                    mMessages.Add(message);
                    listBoxMessages.Items.Add(rss.mName + ": " + message.mDate + " " + message.mTitle);
                }
            }
            if (errors == "")
                labelError.Text = "";
            else
                labelError.Text = new ComponentResourceManager(typeof(My_Organiser)).GetString("downloadError") + errors;
        }

        /// <summary>
        /// A second start of the program writes "1" into show.txt; this copy then empties it and
        /// comes to the front. The file is skipped while missing or held by the other copy.
        /// </summary>
        public void checkShow()
        {
            try
            {
                FileStream file = new FileStream(Application.StartupPath + "\\show.txt", FileMode.Open, FileAccess.ReadWrite);
                StreamReader read = new StreamReader(file);
                // Line breaks are stripped, so "1\r\n" written by another process still counts as
                // "1".
                String show = read.ReadToEnd().Replace("\n", "").Replace("\r", "");
                if (show == "1")
                {
                    // Truncating the file marks the request as handled, so later ticks do not
                    // bring the window forward again.
                    file.SetLength(0);
                    Show();
                    WindowState = FormWindowState.Normal;
                    Activate();
                }
                read.Close();
                file.Close();
            }
            catch (IOException)
            {
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Runs on every tick, even after the messages are filled.
            checkShow();
            if (mIsFilled)
                return;
            // Leaves at the first reader that is not done; the fill happens on a later tick.
            foreach (RssReader rss in mRssList)
                if (!rss.checkIfDone())
                    return;
            mIsFilled = true;
            fillMessages();
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // While this is false, ItemCheck will not refill, and the next tick that finds every
            // reader done repopulates the list.
            mIsFilled = false;
            foreach (RssReader rss in mRssList)
                rss.startParseRss();
        }

        private void checkedListBoxRss_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck is raised before the check state changes, so the new state is read from
            // e.NewValue.
            mRssList[e.Index].mIsShow = (e.NewValue == CheckState.Checked);
            // While a reader is still running its list is being written, so the poller fills.
            if (mIsFilled)
                fillMessages();
        }

        private void listBoxMessages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is -1 when nothing is selected, for example after fillMessages clears the
            // items.
            if (listBoxMessages.SelectedIndex == -1)
                return;
            RssMessage message = mMessages[listBoxMessages.SelectedIndex];
            textBoxMessage.Lines = new String[] { message.mTitle, message.mDate, message.mText, message.mLink };
        }
    }
}
