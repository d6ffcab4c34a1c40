/*
 * Abstract base for frame-capturer recorder settings. It limits support to desktop editors and
 * players, and it adds path and file-name checks to the base validity test.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using System;
using UnityEngine.FrameRecorder;

namespace UTJ.FrameCapturer.Recorders
{
    public abstract class BaseFCRecorderSettings : RecorderSettings
    {
        protected BaseFCRecorderSettings() : base() { }

        public override bool isPlatformSupported
        {
            get
            {
                // True only for Windows, macOS and Linux, in the editor or a standalone player.
                return Application.platform == RuntimePlatform.WindowsEditor ||
                    Application.platform == RuntimePlatform.OSXEditor ||
                    Application.platform == RuntimePlatform.LinuxEditor ||
                    Application.platform == RuntimePlatform.WindowsPlayer ||
                    Application.platform == RuntimePlatform.LinuxPlayer ||
                    Application.platform == RuntimePlatform.OSXPlayer;
            }
        }

        public override bool isValid
        {
            get
            {
                // Valid only if the base check passes, the resolved destination path is non-empty
                // and the file-name pattern is non-empty.
                return base.isValid &&
                    !string.IsNullOrEmpty(m_DestinationPath.GetFullPath()) &&
                    !string.IsNullOrEmpty(m_BaseFileName.pattern);
            }
        }
    }
}
