namespace ManufakturzystaBeta.Data.Takipi
{
    /// <summary>
    /// A tagging task: its kind, input, output and status, and Run, which does it.
    /// </summary>
    abstract class TakipiTask
    {
        private string status = "";
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        public abstract new string GetType();
        public abstract string GetInput();
        public abstract string GetOutput();
        public abstract void Run();
    }
}
