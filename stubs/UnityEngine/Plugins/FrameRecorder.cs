// Stand-in for the frame recorder's base settings (UnityEngine.FrameRecorder.RecorderSettings,
// OutputPath, FileNameGenerator): a destination path and a base file-name pattern.
using System;
using System.IO;

namespace UnityEngine.FrameRecorder
{
    [Serializable]
    public class OutputPath
    {
        public enum ERoot { Absolute, Current, PersistentData }
        public ERoot root;
        public string leaf;

        // Absolute: the leaf as it is (empty when unset); otherwise the leaf under that folder.
        public string GetFullPath()
        {
            switch (root)
            {
                case ERoot.Current: return Path.Combine(Directory.GetCurrentDirectory(), leaf ?? "");
                case ERoot.PersistentData: return Path.Combine(Application.persistentDataPath, leaf ?? "");
                default: return leaf ?? "";
            }
        }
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
