/*
 * Wraps the app's per-user isolated storage to save, load, check for and delete whole files,
 * opening the store afresh on each call. Save and load use the file name exactly as given, while
 * IsFileExist and DeleteFile combine it with Folder first.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.IO;


namespace Color_Lines
{
    static class FileSystemUtils
    {

        public static string Folder
        {
            get
            {
                return "";
            }
            private set { }
        }

        /// <summary>
        /// Rewinds ms so that its whole content is written, wherever the caller left its position.
        /// CreateFile replaces any existing file with the same name.
        /// </summary>
        public static void Save(MemoryStream ms, string fn)
        {
            IsolatedStorageFile FileStore = IsolatedStorageFile.GetUserStoreForApplication();
            using (IsolatedStorageFileStream cachefs = FileStore.CreateFile(fn))
            {
                ms.Position = 0;
                cachefs.Position = 0;
                ms.CopyTo(cachefs);
                cachefs.Flush();
            }
        }

        /// <summary>
        /// Copies the whole file into a new memory stream. FileMode.Open throws when the file is
        /// absent, which is why Game1 checks IsFileExist before each call.
        /// </summary>
        public static MemoryStream load(string fn)
        {
            IsolatedStorageFile FileStore = IsolatedStorageFile.GetUserStoreForApplication();
            MemoryStream result = new MemoryStream();

            using (IsolatedStorageFileStream cachefs = FileStore.OpenFile(fn, FileMode.Open))
            {
                cachefs.CopyTo(result);
            }
            return result;
        }

        public static bool IsFileExist(string fn)
        {
            IsolatedStorageFile FileStore = IsolatedStorageFile.GetUserStoreForApplication();

            return FileStore.FileExists(Path.Combine(Folder, fn));
        }

        public static void DeleteFile(string fn)
        {
            IsolatedStorageFile FileStore = IsolatedStorageFile.GetUserStoreForApplication();
            if (FileStore.FileExists(Path.Combine(Folder, fn)))
            {
                FileStore.DeleteFile(Path.Combine(Folder, fn));
            }
        }
    }
}
