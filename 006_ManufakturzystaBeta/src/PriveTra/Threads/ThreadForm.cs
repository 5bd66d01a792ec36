/*
 * Runs a subclass's Action on a separate thread while a small form shows progress. The worker
 * passes messages to the UI thread through a shared queue of "KIND##text" strings. The form's
 * timer, enabled by Run, reads the queue on the UI thread: STATUS sets the label, ERROR shows a
 * message box and closes the form, and FINISH closes it. The worker starts when the form is first
 * shown, and messages are read only while Run has the timer enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace PriveTra.Threads
{
    public abstract partial class ThreadForm : Form
    {
        /// <summary>
        /// The queue is handed out without its lock, so outside code must lock the queue itself, as
        /// every method here does.
        /// </summary>
        public Queue<string> Commands
        {
            get
            {
                return commands;
            }
        }

        private Queue<string> commands = new Queue<string>();

        public ThreadForm()
        {
            InitializeComponent();
        }

        public void Run()
        {
            timer.Enabled = true;
        }

        public void Stop()
        {
            timer.Enabled = false;
        }

        private void NotifyChange(string status)
        {
            lock (commands) commands.Enqueue("STATUS##" + status);
        }
        
        private void timer_Tick(object sender, EventArgs e)
        {
                while(commands.Count > 0)
                {
                    string command;
                    lock (commands) command = commands.Dequeue();
                    // Splitting into at most 2 parts keeps any later "##" inside the text.
                    // "FINISH" has no separator and yields one element, and only the STATUS and
                    // ERROR cases read cmd[1]. Any other kind is ignored.
                    string[] cmd = command.Split(new string[] { "##" }, 2, StringSplitOptions.None);

                    switch(cmd[0])
                    {
                        case "STATUS":
                            labelStatus.Text = cmd[1];
                            break;
                        case "ERROR":
                            // The action's failure is shown before the form closes.
                            Stop();
                            MessageBox.Show(cmd[1], Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                            // Returning here leaves later messages unread, such as the FINISH that
                            // ThreadRun queues after an error.
                            return;
                        case "FINISH":
                            Close();
                            break;
                    }
                }
        }


        /////////////////////////////////////////////////////////////////////////////////
        // THREAD STUFF
        /////////////////////////////////////////////////////////////////////////////////

        private void ThreadForm_Shown(object sender, EventArgs e)
        {
            // The thread is started from Shown, so Action begins only once the form is on screen.
            ThreadStart threadStart = new ThreadStart(ThreadRun);
            Thread thread = new Thread(threadStart);
            // The worker and the timer each lock the queue for a single enqueue or dequeue.
            thread.Start();
        }

        private void ThreadRun()
        {
            try
            {
                this.Action();
            }
            catch (Exception e)
            {
                // An exception would end the process from this thread, so the form shows it.
                lock (commands) commands.Enqueue("ERROR##" + e.Message);
            }
            // FINISH is queued both after success and after a caught exception.
            lock (commands) commands.Enqueue("FINISH");
        }

        /// <summary>
        /// Runs on the worker thread, not the UI thread, so it must not touch the form's controls
        /// directly. It can change the label by enqueueing "STATUS##text" into Commands under the
        /// queue's lock.
        /// </summary>
        protected abstract void Action();
    }
}
