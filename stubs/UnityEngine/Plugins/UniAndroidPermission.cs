// Stand-in for the UniAndroidPermission plug-in (global namespace): the device's answer is a
// setting, permitted by default.
public enum AndroidPermission { READ_EXTERNAL_STORAGE, WRITE_EXTERNAL_STORAGE }

public static class UniAndroidPermission
{
    // Host side: what the device answers.
    public static bool permittedSetting = true;

    public static bool IsPermitted(AndroidPermission permission) { return permittedSetting; }
}
