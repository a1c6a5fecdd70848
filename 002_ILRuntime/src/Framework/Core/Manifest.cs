using System.Collections.Generic;

namespace Framework.Core
{
    /// <summary>
    /// The version manifest the server serves: the files the game needs.
    /// </summary>
    public class Manifest
    {
        public List<VersionFileInfo> files;
    }
}
