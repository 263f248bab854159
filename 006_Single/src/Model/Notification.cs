namespace Single.Model
{
    /// <summary>
    /// Entry of the main window's notification panel; Viewed is set when the panel is opened.
    /// </summary>
    public class Notification
    {
        public string? Text { get; set; }
        public string? Message { get; set; }
        public DateTime Data { get; set; } = DateTime.Now;
        public bool Viewed { get; set; }
    }
}
