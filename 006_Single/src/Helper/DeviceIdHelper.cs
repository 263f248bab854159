namespace Single.Helper
{
    using DeviceId;
    using DeviceId.Encoders;
    using DeviceId.Formatters;

    public class DeviceIdHelper
    {
        /// <summary>
        /// Static, so one value is shared across the whole process.
        /// </summary>
        private static string DEVICEID;
    }
}
