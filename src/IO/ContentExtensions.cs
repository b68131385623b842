using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.IO;


namespace XEL.IO
{
    /// <summary>
    /// These are just extensions to the content managers that are handly for debugging.  
    /// Although they could be used in release use as well.  
    /// In either case it probably wouldn't hurt performance and having them right away make things quick.
    /// This extension is for the ContentManager object provider and will load all files from a directory of the given type.
    /// </summary>
    public static class ContentExtensions 
    {
        /// <summary>
        /// This loads every single file of T type in the directory
        /// </summary>
        /// <typeparam name="T">The type of the file to load.  (This file has to have been put on the path before going through the standard content mangement pipeline)</typeparam>
        /// <param name="contentManager" >The ContentManager instance that calls this function</param>
        /// <param name="contentFolder">The name of a specific folder in the content folder</param>
        /// <returns>A list of all the files that are now in memory that are of type T</returns>
        private static Dictionary<string, T> LoadAllNameOnly<T>(this ContentManager contentManager, string contentFolder)
        {
            // Paths are joined with a backslash, which matches a Windows file system layout.
            DirectoryInfo dir = new DirectoryInfo(contentManager.RootDirectory + "\\" + contentFolder);
            if (!dir.Exists)
                throw new DirectoryNotFoundException();

            Dictionary<string, T> result = new Dictionary<string, T>();
            // Keys are file names without extensions, prefixed by subfolder path with backslashes;
            // loading goes through contentFolder-relative asset names.
            _LoadFileTreeUnpreservePathRecursive(contentManager, result, dir, "", contentFolder);
            return result;
        }

        private static void _LoadFileTreeUnpreservePathRecursive<T>(this ContentManager contentManager, Dictionary<string, T> result, 
                                                                           DirectoryInfo currDir, string keyRoot, string root)
        {
            // Load this directory
            foreach (FileInfo file in currDir.GetFiles())
            {
                // Files that differ only by extension map to the same key, and the later file
                // overwrites the earlier one.
                string key = Path.GetFileNameWithoutExtension(file.Name);
                try
                {
                    // Indexer assignment, so duplicate keys overwrite instead of throwing.
                    result[keyRoot + key] = contentManager.Load<T>(root + "\\" + key);
                }
                catch
                {
                    // When the pipeline load fails, only Texture2D gets a second try from the raw
                    // file; any other type's failure is silently skipped.
                    if (typeof(T) == typeof(Texture2D))
                    {
                        try
                        {
                            // Needs Xel.Graphics.Device to exist already; any failure here is
                            // swallowed too, so unreadable files are simply missing from the
                            // result.
                            using (FileStream fileStream = file.OpenRead())
                                result[keyRoot + key] = (T)Convert.ChangeType(Texture2D.FromStream(Xel.Graphics.Device, fileStream), typeof(T));
                        }
                        catch { }
                    }
                }
            }
            // Recursively load all sub-directories
            foreach (DirectoryInfo subDir in currDir.GetDirectories())
                _LoadFileTreeUnpreservePathRecursive(contentManager, result, subDir, keyRoot + subDir.Name + "\\", root + "\\" + subDir.Name);
        }
        /// <summary>
        /// This loads every single file of T type in the directory
        /// </summary>
        /// <typeparam name="T">The type of the file to load.  (This file has to have been put on the path before going through the standard content mangement pipeline)</typeparam>
        /// <param name="contentManager" >The ContentManager instance that calls this function</param>
        /// <param name="contentFolder">The name of a specific folder in the content folder</param>
        /// <returns>A list of all the files that are now in memory that are of type T</returns>
        public static Dictionary<string, T> LoadAllRelPath<T>(this ContentManager content, string contentFolder)
        {
            DirectoryInfo dir = new DirectoryInfo(Path.Combine(content.RootDirectory, contentFolder));
            if (!dir.Exists)
                throw new DirectoryNotFoundException();

            // Unlike the other loader, keys use forward slashes and are relative to contentFolder.
            Dictionary<string, T> result = _LoadFileTreePreservePathRecursive<T>(content, dir, contentFolder, "");
            return result;
        }
        /// <summary>
        /// This loads every single file of T type in the directory
        /// </summary>
        /// <typeparam name="T">The type of the file to load.  (This file has to have been put on the path before going through the standard content mangement pipeline)</typeparam>
        /// <param name="contentManager" >The ContentManager instance that calls this function</param>
        /// <param name="contentFolder">The name of a specific folder in the content folder</param>
        /// <returns>A list of all the files that are now in memory that are of type T</returns>
        private static Dictionary<string, T> _LoadFileTreePreservePathRecursive<T>(ContentManager content, DirectoryInfo dir, string pathSoFar, string keyPath)
        {
            Dictionary<string, T> returnVal = new Dictionary<string, T>();
            FileInfo[] fileInfo = dir.GetFiles();
            DirectoryInfo[] subDirs = dir.GetDirectories();
            // Asset names passed to Load keep contentFolder as their root.
            string subPath = pathSoFar + "/";
            // The top-level call passes an empty keyPath, so top-level keys have no leading slash.
            string keySub = keyPath + (keyPath.Length > 0 ? "/" : "");

            foreach (FileInfo file in fileInfo)
            {
                string tempFile = subPath + Path.GetFileNameWithoutExtension(file.Name);
                string tempKeyFile = keySub + Path.GetFileNameWithoutExtension(file.Name);

                // Backslashes are turned into forward slashes in both the asset name and the key.
                tempFile = NormalizeFilePath(tempFile);
                tempKeyFile = NormalizeFilePath(tempKeyFile);
                try
                {
                    // Add throws on a duplicate key, for example two files with the same name and
                    // different extensions. That exception is caught below, so the second file is
                    // dropped.
                    returnVal.Add(tempKeyFile, content.Load<T>(tempFile));
                }
                catch
                {
                    // A duplicate key is dropped before the texture fallback, which would make a
                    // texture that the second Add drops again without disposing it.
                    if (typeof(T) == typeof(Texture2D) && !returnVal.ContainsKey(tempKeyFile))
                    {
                        try
                        {
                            // Texture fallback, for a file the content manager can't load.
                            using (FileStream fileStream = file.OpenRead())
                                returnVal.Add(tempKeyFile, (T)Convert.ChangeType(Texture2D.FromStream(Xel.Graphics.Device, fileStream), typeof(T)));
                        }
                        catch { }
                    }
                }
            }

            foreach (DirectoryInfo subDir in subDirs)
            {
                string subPathTemp = subPath + subDir.Name;
                string subKeyTemp = keySub + subDir.Name;
                Dictionary<string, T> subDict = _LoadFileTreePreservePathRecursive<T>(content, subDir, subPathTemp, subKeyTemp);
                // Subfolder keys already carry the folder prefix, so Add only collides when a file
                // name clashes.
                foreach (KeyValuePair<string, T> kvp in subDict)
                    returnVal.Add(kvp.Key, kvp.Value);
            }

            return returnVal;
        }

        /// <summary>
        /// Make file paths uniform
        /// </summary>
        public static string NormalizeFilePath(string filePath)
        {
            // Only backslashes are changed; case and repeated slashes stay as they are.
            return filePath.Replace("\\", "/");
        }
    }
}
