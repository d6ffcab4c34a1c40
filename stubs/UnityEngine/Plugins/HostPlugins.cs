// Host side of the plug-in stand-ins: puts their static settings back to the defaults.
namespace UnityEngine
{
    public static partial class Host
    {
        public static void ResetPlugins()
        {
            CnControls.CnInputManager.reset();
            UniAndroidPermission.permittedSetting = true;
            Purchasing.Security.CrossPlatformValidator.AcceptReceiptsForTests(false);
        }
    }
}
