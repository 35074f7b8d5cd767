/*
 * Keeps the in-memory list of sphere pictures and saves or restores the whole list as one
 * BinaryFormatter file in the app's persistent data folder, while each picture's image and
 * thumbnail are separate files whose paths are built from its guid. Callers change the list
 * through AddPicture, RemovePicture or the live list that GetPictures returns, and nothing reaches
 * disk until SerializeDatabase rewrites the file; LoadDatabase throws away any unsaved changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Photosphere
{
    /// <summary>
    /// The library of pictures, saved with BinaryFormatter in the persistent data folder; image
    /// and thumbnail files sit beside it, named by the picture's guid.
    /// </summary>
    public class PictureDatabase : Singleton<PictureDatabase>
    {
        private const string c_DatabaseFileName = "PictureDatabase.dat";

        private List<SpherePicture> m_Pictures = new List<SpherePicture>();

        private static string p_DatabasePath { get { return Path.Combine(Application.persistentDataPath, c_DatabaseFileName); } }

        public static string GetThumbnailPath(string guid)
        {
            return Path.Combine(Application.persistentDataPath, guid + "_thumb.jpg");
        }

        public static string GetFullPath(string guid)
        {
            return Path.Combine(Application.persistentDataPath, guid + ".jpg");
        }

        public string GetNewPictureGUID()
        {
            // The "N" format gives 32 hex digits with no hyphens, so the file names built from it
            // by GetFullPath and GetThumbnailPath hold only letters and digits.
            return Guid.NewGuid().ToString("N");
        }

        public List<SpherePicture> GetPictures()
        {
            return m_Pictures;
        }

        public void AddPicture(SpherePicture picture)
        {
            m_Pictures.Add(picture);
        }

        public void RemovePicture(SpherePicture picture)
        {
            m_Pictures.Remove(picture);
        }

        /// <summary>
        /// Replaces the list with the saved one; no file gives an empty library.
        /// </summary>
        public void LoadDatabase()
        {
            m_Pictures = new List<SpherePicture>();
            if (File.Exists(p_DatabasePath))
            {
                using (FileStream stream = File.OpenRead(p_DatabasePath))
                {
                    m_Pictures = (List<SpherePicture>)new BinaryFormatter().Deserialize(stream);
                }
            }
        }

        public void SerializeDatabase()
        {
            // File.Create truncates an existing file, so each save replaces the whole previous
            // database.
            using (FileStream stream = File.Create(p_DatabasePath))
            {
                new BinaryFormatter().Serialize(stream, m_Pictures);
            }
        }
    }
}
