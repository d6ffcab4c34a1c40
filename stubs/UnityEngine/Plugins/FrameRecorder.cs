// Stand-in for the frame recorder's base settings (UnityEngine.FrameRecorder.RecorderSettings,
// OutputPath, FileNameGenerator): a destination path and a base file-name pattern.
using System;

namespace UnityEngine.FrameRecorder
{
    [Serializable]
    public class OutputPath
    {
        public string leaf;
        public string GetFullPath() => leaf ?? "";
    }

    [Serializable]
    public class FileNameGenerator
    {
        public string pattern;
    }

    public abstract class RecorderSettings : ScriptableObject
    {
        public OutputPath m_DestinationPath = new OutputPath();
        public FileNameGenerator m_BaseFileName = new FileNameGenerator();

        protected RecorderSettings() { }

        public virtual bool isValid { get { return true; } }
        public virtual bool isPlatformSupported { get { return true; } }
    }
}
