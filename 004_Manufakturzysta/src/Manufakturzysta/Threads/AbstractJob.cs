/*
 * Runs a subclass's Job on a new thread and reports through the shared Commands queue: "STATUS##"
 * plus the status text while working, and "FINISH" once Job returns.
 */
using System.Collections.Generic;
using System.Threading;

namespace Manufakturzysta.Threads
{
    public abstract class AbstractJob
    {
        public Queue<string> Commands = null;
        public Thread Thread = null;

        // Funkcja która jest wykonywana przez wątek
        public abstract void Job();

        protected void NotifyChange(string status)
        {    
            if (Commands != null)
                lock (Commands) Commands.Enqueue("STATUS##" + status);
        }

        // Funkcja odpowiedzialna za rozpoczęcie wątku
        public void Run()
        {
            ThreadStart ts = new ThreadStart(ThreadInstrictions);
            Thread = new Thread(ts);
            Thread.Start();
        }

        private void ThreadInstrictions()
        {
            Job();
            // Commands must be set before Run, since this lock has no null check. Readers should
            // lock the same queue.
            lock (Commands) Commands.Enqueue("FINISH");
        }
    }
}
