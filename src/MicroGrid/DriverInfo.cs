/*
 * Reads identifying details of the phone once, at construction: the device name, a fixed platform
 * label, the OS version string and a hashed form of the device's unique id. All four are read-only
 * afterwards.
 */
using System;
using Microsoft.Phone.Info;

 

namespace MicroGrid
{
    public class DriverInfo
    {
        public DriverInfo()
        {
            this.DriverName = DeviceStatus.DeviceName;
            PhoneVs = "WindowsPhone";
            PhoneVsNo = Environment.OSVersion.Version.ToString();

            Imei = QueryDriverID();

        }

        public string DriverName
        {
            get;
            private set;
        }

        public string PhoneVs
        {
            get;
            private set;
        }

        public string PhoneVsNo
        {
            get;
            private set;
        }

        public string Imei
        {
            get;
            private set;
        }


        private string QueryDriverID()
        {
            object uniqueId;
            byte[] nUniqueId = null;
            string imei = "";

            // The unique id comes back as a byte array, and BitConverter.ToString turns it into
            // hyphen-separated hex pairs. If the property is missing, imei stays empty, and that
            // empty string is what gets hashed.
            if (Microsoft.Phone.Info.DeviceExtendedProperties.TryGetValue("DeviceUniqueId", out uniqueId))
            {
                nUniqueId = (byte[])uniqueId;
            }
            if (nUniqueId != null)
            {
                imei = BitConverter.ToString(nUniqueId, 0, nUniqueId.Length);
            }
            imei = Performance.MD5.GetMd5String(imei);

            return imei;
        }
    }
}
