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

        /// <summary>
        /// Hash of the machine name and the physical network adapters, built once per process.
        /// </summary>
        public static string GetDeviceId()
        {
            return DEVICEID ??= new DeviceIdBuilder()
                .AddMachineName()
                .AddMacAddress(true, true)
                .UseFormatter(new HashDeviceIdFormatter(() => System.Security.Cryptography.SHA256.Create(), new Base32ByteArrayEncoder(Base32ByteArrayEncoder.CrockfordAlphabet)))
                .ToString();
        }
    }
}
