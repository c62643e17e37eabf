namespace My_Organiser
{
    partial class My_Organiser
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(My_Organiser));
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.listBoxMessages = new System.Windows.Forms.ListBox();
            this.checkedListBoxRss = new System.Windows.Forms.CheckedListBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.labelError = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxMessage.Multiline = true;
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.ReadOnly = true;
            this.textBoxMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // listBoxMessages
            // 
            this.listBoxMessages.Dock = System.Windows.Forms.DockStyle.Top;
            this.listBoxMessages.Height = 250;
            this.listBoxMessages.Name = "listBoxMessages";
            this.listBoxMessages.SelectedIndexChanged += new System.EventHandler(this.listBoxMessages_SelectedIndexChanged);
            // 
            // checkedListBoxRss
            // 
            this.checkedListBoxRss.CheckOnClick = true;
            this.checkedListBoxRss.Dock = System.Windows.Forms.DockStyle.Left;
            this.checkedListBoxRss.Name = "checkedListBoxRss";
            this.checkedListBoxRss.Width = 180;
            this.checkedListBoxRss.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxRss_ItemCheck);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Text = resources.GetString("buttonRefresh.Text");
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // labelError
            // 
            this.labelError.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelError.Name = "labelError";
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 300;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // My_Organiser
            // 
            this.ClientSize = new System.Drawing.Size(760, 520);
            this.Controls.Add(this.textBoxMessage);
            this.Controls.Add(this.listBoxMessages);
            this.Controls.Add(this.checkedListBoxRss);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.labelError);
            this.Name = "My_Organiser";
            this.Text = "My Organiser";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TextBox textBoxMessage;
        private System.Windows.Forms.ListBox listBoxMessages;
        private System.Windows.Forms.CheckedListBox checkedListBoxRss;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Label labelError;
        private System.Windows.Forms.Timer timer;
    }
}
