using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Framework.Core
{
    public static class VersionHandler
    {
        /// <summary>
        /// Returns the manifest's entries whose file is in neither the persistent data nor the
        /// streaming assets; an empty list means up to date.
        /// </summary>
        public static List<VersionFileInfo> CheckFiles(Manifest manifest)
        {
            var missing = new List<VersionFileInfo>();
            if (manifest == null || manifest.files == null)
            {
                return missing;
            }
            foreach (VersionFileInfo file in manifest.files)
            {
                if (file == null || string.IsNullOrEmpty(file.fileName))
                {
                    continue;
                }
                if (!File.Exists(Path.Combine(Application.persistentDataPath, file.fileName))
                    && !File.Exists(Path.Combine(Application.streamingAssetsPath, file.fileName)))
                {
                    missing.Add(file);
                }
            }
            return missing;
        }
    }
}
