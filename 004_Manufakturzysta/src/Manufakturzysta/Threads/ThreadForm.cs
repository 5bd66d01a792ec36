/*
 * Shows a modal-style progress window that runs an AbstractJob and turns text messages from the
 * job into UI updates. When the form is shown, it hands the job the shared commands queue, calls
 * Run and starts a 10 ms timer. The job side enqueues "NAME##payload" strings, as SetStatus does,
 * and timer_Tick drains them on the UI thread to update the status, history and progress bar. A
 * FINISH message raises JobFinished. An ERROR message, the Przerwij button, or closing the window
 * while Job.Thread is still set raises JobAborted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Manufakturzysta.Threads
{   
    /// <summary>
    /// TheadForm executes job and holds its communication with application and informs about status
    /// </summary>
    public class ThreadForm : Form
    {
        /// <summary>
        /// Delegate holding event JobFinished
        /// </summary>
        public delegate void JobFinishedDelegate(ThreadForm threadForm);

        /// <summary>
        /// Event JobFinished, happens when job finishes without any exception
        /// </summary>
        public event JobFinishedDelegate JobFinished;

        /// <summary>
        /// Delegate holding event JobAborted
        /// </summary>
        public delegate void JobAbortedDelegate(ThreadForm threadForm);

        /// <summary>
        /// Event JobAborted, happens when the job is interrupted - job has been aborted
        /// </summary>
        public event JobAbortedDelegate JobAborted;

        private ProgressBar progressBar;
        private Label labelStatus;
        private Button buttonInterupt;
        private Timer timer;
        private ListBox listBoxHistory;
        private IContainer components = null;

        /// <summary>
        /// Communication queue between ThreadForm and it's job
        /// </summary>
        private Queue<string> commands = new Queue<string>();
        /// <summary>
        /// Shared with the job. Writers should lock on this queue, as SetStatus does, because
        /// timer_Tick dequeues under the same lock.
        /// </summary>
        public Queue<string> Commands
        {
          get { return commands; }
        }

        /// <summary>
        /// Job executed by ThreadForm
        /// </summary>
        private AbstractJob abstractJob;
        /// <summary>
        /// Must be set before the form is interrupted or closed, because those handlers read
        /// Job.Thread directly.
        /// </summary>
        public AbstractJob Job
        {
            set { abstractJob = value; }
            get { return abstractJob; }
        }

        /// <summary>
        /// Sets & gets max value of progress bar
        /// </summary>
        private int maximumProgress = 0;
        public int MaximumProgress
        {
            set
            {
                // Zero and negative values are ignored, so the bar stays in Marquee style until a
                // positive maximum arrives. A positive value switches to Blocks and resets
                // progress to 0.
                if (value <= 0)
                    return;

                progressBar.Style = ProgressBarStyle.Blocks;
                progressBar.Maximum = value;
                progressBar.Value = 0;

                maximumProgress = value;
            }
            get { return maximumProgress; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ThreadForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets current status
        /// </summary>
        /// <param name="status"></param>
        public void SetStatus(string status)
        {
            // Touches no controls, so the job can call it from its own thread. The text appears on
            // the next timer tick.
            lock (commands) commands.Enqueue("STATUS##" + status);
        }

        /// <summary>
        /// Gets and executes "commands" from the communication queue 
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Only the entries present at the start of the tick are handled; anything enqueued
            // during the loop waits for the next tick.
            int count = commands.Count;

            /// Gets elements from the queue
            while (count-- > 0)
            {
                string[] command;
                // The split limit of 2 keeps later separators in the payload. For example,
                // "STATUS##a##b" gives "STATUS" and "a##b". Names that match no case are dropped.
                lock (commands) command = commands.Dequeue().Split(new string[]{"##"}, 2, System.StringSplitOptions.None);

                switch(command[0])
                {
                    case "STATUS":
                        // The old status moves to the top of the history. Removing index 4
                        // whenever the count reaches five keeps at most four entries.
                        listBoxHistory.Items.Insert(0, labelStatus.Text);

                        if (listBoxHistory.Items.Count == 5)
                            listBoxHistory.Items.RemoveAt(4);

                        labelStatus.Text = command[1];
                        break;
                    /// Job informs that it's finished
                    case "FINISH":
                        timer.Enabled = false;

                        progressBar.Style = ProgressBarStyle.Blocks;
                        progressBar.Maximum = 10;
                        progressBar.Value = 10;

                        if (JobFinished != null)
                            JobFinished(this);

                        // Clearing Thread before Close makes ThreadForm_FormClosed skip the abort,
                        // so a finished job never also raises JobAborted.
                        Job.Thread = null;

                        Close();

                        break;
                    /// Job failed: the error is shown and closing the form with the job still
                    /// registered raises JobAborted
                    case "ERROR":
                        timer.Enabled = false;
                        MessageBox.Show(command[1], Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Close();
                        // Returns instead of breaking, so commands left in this tick's batch are
                        // never processed.
                        return;
                    /// Job wants to set progress
                    case "PROGRESS":
                        int progress = 0;

                        if (Int32.TryParse(command[1], out progress))
                        {
                            // Values above Maximum are clamped, and payloads that are not numbers
                            // are ignored.
                            if (progress > progressBar.Maximum)
                                progress = progressBar.Maximum;

                            progressBar.Value = progress;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Shown event - starts job
        /// </summary>
        private void ThreadForm_Shown(object sender, EventArgs e)
        {
            if (Job != null)
            {
                // The queue is handed over before Run so that the job can post messages. The timer
                // starts polling only after Run returns.
                Job.Commands = Commands;
                Job.Run();
                timer.Enabled = true;
            }
        }

        /// <summary>
        /// Kills job 
        /// </summary>
        private void buttonInterupt_Click(object sender, EventArgs e)
        {
            if (Job.Thread != null && Job.Thread.IsAlive)
                Job.Thread.Abort();

            // Clearing Thread here stops the Close below from aborting again and raising
            // JobAborted a second time through ThreadForm_FormClosed.
            Job.Thread = null;

            progressBar.Style = ProgressBarStyle.Blocks;
            progressBar.Maximum = 10;
            progressBar.Value = 0;

            if (JobAborted != null)
                JobAborted(this);

            Close(); 
        }

        /// <summary>
        /// FormClosed event - always try to kill the job
        /// </summary>
        private void ThreadForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A non-null Thread at close means the job did not finish. This covers the ERROR path
            // and closing the window directly.
            if (Job.Thread != null)
            {
                Job.Thread.Abort();

                progressBar.Style = ProgressBarStyle.Blocks;
                progressBar.Maximum = 10;
                progressBar.Value = 0;

                if (JobAborted != null)
                    JobAborted(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The progress bar starts in Marquee style until MaximumProgress or FINISH switches it to
        /// Blocks. The Shown and FormClosed handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ThreadForm));
            this.progressBar = new ProgressBar();
            this.labelStatus = new Label();
            this.buttonInterupt = new Button();
            this.timer = new Timer(this.components);
            this.listBoxHistory = new ListBox();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(12, 25);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(268, 23);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 0;
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new Point(12, 9);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(268, 13);
            this.labelStatus.TabIndex = 1;
            this.labelStatus.Text = "Status";
            // 
            // buttonInterupt
            // 
            this.buttonInterupt.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonInterupt.Location = new Point(106, 158);
            this.buttonInterupt.Name = "buttonInterupt";
            this.buttonInterupt.Size = new Size(75, 23);
            this.buttonInterupt.TabIndex = 2;
            this.buttonInterupt.Text = "Przerwij";
            this.buttonInterupt.UseVisualStyleBackColor = true;
            this.buttonInterupt.Click += new EventHandler(this.buttonInterupt_Click);
            // 
            // timer
            // 
            this.timer.Interval = 10;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            // 
            // listBoxHistory
            // 
            this.listBoxHistory.FormattingEnabled = true;
            this.listBoxHistory.Location = new Point(12, 54);
            this.listBoxHistory.Name = "listBoxHistory";
            this.listBoxHistory.Size = new Size(268, 95);
            this.listBoxHistory.TabIndex = 3;
            // 
            // ThreadForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(292, 187);
            this.Controls.Add(this.listBoxHistory);
            this.Controls.Add(this.buttonInterupt);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "ThreadForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Długa operacja";
            this.FormClosed += new FormClosedEventHandler(this.ThreadForm_FormClosed);
            this.Shown += new EventHandler(this.ThreadForm_Shown);
            this.ResumeLayout(false);
        }
    }
}
