/*
 * Names the three settings files: app, office and user.
 */
namespace LORVAREL.Core.Util
{
    public enum StorageFile
    {
        AppSettings,
        OfficeSettings,
        UserSettings,
    }
}
