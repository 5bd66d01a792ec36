/*
 * Runs any handlers attached to Task as the job body; with none attached, only FINISH is reported.
 */
namespace Manufakturzysta.Threads
{
    public class GenericJob : AbstractJob
    {
        public delegate void TaskDelegate();
        public event TaskDelegate Task = null;

        public override void Job()
        {
            if (Task != null)
                Task();
        }

    }
}
