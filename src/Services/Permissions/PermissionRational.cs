/*
 * Builds user-facing texts from Android permission names. One asks for permissions still needed
 * and gives a reason for each. The other lists blocked permissions and ends with a pointer to the
 * system settings.
 */
using System.Collections.Generic;

namespace Zenvinex.Mobile.Fusion.Android.Services.Permissions
{
    public class PermissionRational
    {
        /// <summary>
        /// Permissions outside the four handled cases add nothing, an empty list yields the heading
        /// alone, and a duplicate adds its line twice. Each entry ends with a newline and a space,
        /// so the next line starts with a space.
        /// </summary>
        public static string GetPermissionRationalMessage(List<string> permissions)
        {
            var message = "You still need to allow the following app permissions:\n \n ";
            // A null list throws NullReferenceException when the loop starts.
            foreach (var permission in permissions)
            {
                switch (permission)
                {
                    case "android.permission.ACCESS_FINE_LOCATION":
                        message += "Devices Location - as the app may need to Geo-Tag photos\n ";
                        break;
                    case "android.permission.CAMERA":
                        message += "Take Photos - as the app needs to take photos\n ";
                        break;
                    case "android.permission.WRITE_EXTERNAL_STORAGE":
                        message += "Access Files - as the app need to store and retrieve files\n ";
                        break;
                    case "android.permission.ACCESS_MEDIA_LOCATION":
                        message += "Access media - as the app need to record exif data taken from gallery photos\n ";
                        break;
                }
            }

            return message;
        }

        /// <summary>
        /// Uses the same four cases with shorter labels and skips unlisted permissions. The closing
        /// instruction is appended whatever the list holds, including when it is empty.
        /// </summary>
        public static string GetPermissionsDeniedMessage(List<string> permissions)
        {
            var message = "You have blocked the app permission to the following :\n \n ";
            foreach (var permission in permissions)
            {
                switch (permission)
                {
                    case "android.permission.ACCESS_FINE_LOCATION":
                        message += "Devices Location \n ";
                        break;
                    case "android.permission.CAMERA":
                        message += "Take Photos \n ";
                        break;
                    case "android.permission.WRITE_EXTERNAL_STORAGE":
                        message += "Access Files \n ";
                        break;
                    case "android.permission.ACCESS_MEDIA_LOCATION":
                        message += "Media Location \n ";
                        break;
                }
            }

            message +=
                "\nYou cannot continue to use the app until you have allowed these permissions - find this application in your Android settings and manually allow these permissions";
            return message;
        }

    }
}
