namespace Obbera.Bluetooth
{
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// An object kept in a file between runs.
    /// </summary>
    public class PersistentInformation<T> where T : class
    {
        private readonly string m_strPath;

        public PersistentInformation(string path)
        {
            m_strPath = path;
        }

        /// <summary>
        /// The saved object; null if there is none or the file cannot be read.
        /// </summary>
        public T GetInformation()
        {
            if (!File.Exists(m_strPath))
                return null;
            try
            {
                using (FileStream stream = File.OpenRead(m_strPath))
                {
                    return new BinaryFormatter().Deserialize(stream) as T;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void SaveInformation(T information)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_strPath));
            using (FileStream stream = File.Create(m_strPath))
            {
                new BinaryFormatter().Serialize(stream, information);
            }
        }
    }
}
