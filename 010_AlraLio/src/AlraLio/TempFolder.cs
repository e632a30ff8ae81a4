/*
 * Sets up a scratch directory holding a working copy of one source file, then copies whatever else
 * ends up there back beside that source file. The constructor empties and recreates the directory,
 * copies the file in with spaces removed from its name, and sets Ready on success. ReplicateFolder
 * and ReplicateSubFolder copy files from the directory, or from one of its subfolders, back to the
 * source's directory and overwrite existing files, but skip any file named like the working copy.
 * A static map records which instance last claimed each scratch path, so the finalizer deletes the
 * directory only if this instance still owns it; Clean deletes it without checking.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace AlraLio
{
    public class TempFolder
    {
        string TmpPath;
        string OriginFile;
        string OriginalPath;
        public string TmpFile;
        public bool Ready;
        /// <summary>
        /// Shared by all instances and locked on itself; maps each scratch path to the Token of the
        /// newest instance that claimed it.
        /// </summary>
        static readonly Dictionary<string, object> Owners = new Dictionary<string, object>();
        readonly object Token = new object();


        public TempFolder(string Tmp, string FileSrc)
        {
           
                Ready = false;
                TmpPath = Tmp;
                OriginalPath = Path.GetDirectoryName(FileSrc);
                OriginFile = FileSrc;
               


                try
                {

                    lock (Owners)
                    {
                        // The path is claimed before the directory is wiped, so a later instance
                        // takes over the path and an earlier instance's finalizer then sees
                        // another token and leaves the directory alone.
                        Owners[TmpPath] = Token;
                    }

                    if (Directory.Exists(TmpPath))
                    {
                        Directory.Delete(TmpPath, true);
                    }
                    Directory.CreateDirectory(TmpPath.ToString());
                    
                    // For "My File.txt" the copy is named "MyFile.txt"; copying without overwrite
                    // is fine because the directory was just recreated empty.
                    File.Copy(FileSrc, Path.Combine(TmpPath, Path.GetFileName(FileSrc).Replace(" ", "")), false);
                    TmpFile = Path.Combine(TmpPath, Path.GetFileName(FileSrc).Replace(" ", ""));
                    Ready = true;


                }
                catch (Exception)
                {
                    // After any failure Ready stays false, TmpFile may be null and the path stays
                    // claimed.
                    return;

                }
            

        }


        ~TempFolder()
        {
            try
            {
                lock (Owners)
                {
                    object owner;
                    // Cleanup is skipped when another instance has claimed the same path since.
                    if (!Owners.TryGetValue(TmpPath, out owner) || owner != Token)
                    {
                        return;
                    }
                    Owners.Remove(TmpPath);
                    if (Directory.Exists(TmpPath))
                    {
                        Directory.Delete(TmpPath, true);
                    }
                }
                return;
            }
            catch (Exception)
            {
                return;
            }

        }
        

        public bool ReplicateSubFolder(String Folder)
        {
            try
            {
                // If the subfolder is missing from the scratch directory this throws, so the
                // method clears Ready and returns false.
                string[] Files = Directory.GetFiles(Path.Combine(TmpPath, Folder));

                if (!Directory.Exists(Path.Combine(OriginalPath, Folder)))
                {
                    Directory.CreateDirectory(Path.Combine(OriginalPath, Folder));
                }

                foreach (string f in Files)
                {
                    try
                    {
                        // Names are compared, not full paths, so a subfolder file with the working
                        // copy's name is skipped too.
                        if (Path.GetFileName(f).CompareTo(Path.GetFileName(TmpFile)) != 0)
                        {
                            // Errors on single files are ignored, so one bad file doesn't stop the
                            // rest; only a failed listing returns false.
                            File.Copy(f, Path.Combine(OriginalPath, Folder, Path.GetFileName(f)), true);
                        }
                    }
                    catch (Exception)
                    {
                    }


                }

            }
            catch
            {
                Ready = false;
                return false;
            }
            return true;

        }

        public bool ReplicateFolder()
        {
            try
            {

                foreach (string f in Directory.GetFiles(TmpPath))
                {
                    try
                    {
                        if (Path.GetFileName(f).CompareTo(Path.GetFileName(TmpFile)) != 0)
                        {
                            File.Copy(f, Path.Combine(OriginalPath, Path.GetFileName(f)), true);
                        }
                    }
                    catch (Exception)
                    {
                    }


                }
            }
            catch
            {
                Ready = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the finalizer, this ignores ownership, keeps the Owners entry and lets delete
        /// errors propagate.
        /// </summary>
        public void Clean()
        {
            if (Directory.Exists(TmpPath))
            {
                Directory.Delete(TmpPath, true);
            }
            Ready = false;
        }
    }
}
