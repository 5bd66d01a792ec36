namespace LibLuna.Struct
{
    /// <summary>
    /// A turn of the Luna turns file: its speaker, times and words From..To (-1 when empty).
    /// </summary>
    public class LunaTurn
    {
        private string speaker;
        private string startTime;
        private string endTime;

        public int Id { get; set; }
        public int From { get; set; }
        public int To { get; set; }
        public string Speaker { get { return speaker; } }
        public string StartTime { get { return startTime; } }
        public string EndTime { get { return endTime; } }

        public LunaTurn(int id, string speaker, string startTime, string endTime, int from, int to)
        {
            Id = id;
            this.speaker = speaker;
            this.startTime = startTime;
            this.endTime = endTime;
            From = from;
            To = to;
        }
    }
}
