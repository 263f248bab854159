namespace Single.Messages
{
    /// <summary>
    /// A short notice for the user. Message, when given, is the detail shown on demand.
    /// </summary>
    public class NotificationMsg
    {
        public enum NotificationType
        {
            None,
            Warning,
            Error
        }

        public NotificationMsg(string notification, NotificationType type, string? message = null)
        {
            Notification = notification;
            Type = type;
            Message = message;
        }

        public string Notification { get; set; }
        public NotificationType Type { get; set; }
        public string? Message { get; set; }
    }
}
