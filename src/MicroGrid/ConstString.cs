/*
 * Builds request URLs for the app by appending name=value query fragments to base addresses held
 * in the application resources. GetFullString picks the base by PageType. The Login case also
 * appends device details read from App.driverInfo, plus version and key values from resources. The
 * other constants are for callers that assemble their own queries.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MicroGrid
{
    /// <summary>
    /// Selects which URL GetFullString assembles; a value with no case there makes it return null.
    /// </summary>
    public enum PageType
    {
        Login,
        Main_URL
    }
    public class ConstString
    {
        /// <summary>
        /// This is the first pair appended in the Login case, so unlike the other fragments it
        /// carries no leading ampersand.
        /// </summary>
        public const string PhoneName = "phonename=";
        public const string PhoneVs = "&phonevs=";
        public const string PhoneVsNo = "&phonevsno=";
        public const string Imei = "&imei=";
        public const string DownClassId = "&downclassid=";
        public const string KeyValue = "&keyvalue=";
        public const string Channelkey = "&channelkey=";

        public const string downclassid = "&downclassid=";
        public const string downinfoid = "&downinfoid=";
        public const string network = "&network=";
        public const string Softvs = "&softvs=";
        public const string PageCurrent = "&p=";
        public const string PageSize = "&pagesize=";
        public const string PageTotal = "&total=";
        public const string SoftId = "&softid=";
        public const string FlatId = "&flatid=";

        public const string Type = "&type=";
        public const string Bigtype = "&bigtype=";
        public const string Order = "&order=";
        public const string BoutiqueId = "&sid=";
        public const string ClassifyId = "&classid=";
        public const string AppId = "&appid=";
        public const string RplContent = "&rlycontent=";
        public const string ShowType = "&showtype=";
        public const string IsTop = "&istop=";

        public const string Keywords = "&keywords=";


        public static string GetFullString(PageType type)
        {
            string result = null;
            switch (type)
            {
                case PageType.Main_URL:
                    // The as cast gives null when the resource is not a string, and that null is
                    // returned unchanged.
                    result = Application.Current.Resources["main_url"] as string;
                    break;
                case PageType.Login:
                    result = Application.Current.Resources["longin"] as string;
                    result += PhoneName + App.driverInfo.DriverName;
                    result += PhoneVs + App.driverInfo.PhoneVs;
                    result += PhoneVsNo + App.driverInfo.PhoneVsNo;
                    result += Imei + App.driverInfo.Imei;
                    // These three resources are appended as objects, so their string form lands in
                    // the query; for example, a softvs of 1.0 adds &softvs=1.0.
                    result += Softvs + Application.Current.Resources["softvs"];
                    result += KeyValue + Application.Current.Resources["keyvalue"];
                    result += Channelkey + Application.Current.Resources["channelkey"];
                    // The login query always ends with a fixed download class of 1.
                    result += "&downclassid=1";
                    break;
                default:
                    break;
            }
            return result;
        }
    }
}
