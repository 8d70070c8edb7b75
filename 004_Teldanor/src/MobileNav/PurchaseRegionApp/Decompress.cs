/*
 * Extracts a zip archive into a target folder, from either a given stream or the file path passed
 * to the constructor. It reports success in an UnzipDirResult instead of throwing. Every path goes
 * through _entryPath, which refuses names that resolve outside the target folder. _dirChecker uses
 * it to create folders, and file entries are copied in 4 KB chunks once their parent folder
 * exists. The path-based unzip also records the distinct four-digit, underscore, four-digit folder
 * names it meets. The constructor creates the target folder itself, before either unzip runs.
 */
using System;
using System.Linq;
using Java.Util.Zip;
using Java.IO;
using System.IO;
using System.Threading.Tasks;
using Teldanor.MobileNav.Purchases;

namespace Teldanor.MobileNav.PurchaseRegionApp
{
    class Decompress
    {
        private String _zipFile;
        private String _location;
        

        public Decompress(String zipFile, String location)
        {
            _zipFile = zipFile;
            _location = location;

            // An empty name resolves to the target folder itself, so this call creates it.
            _dirChecker("");
        }

        /// <summary>
        /// Any failure, including a refused entry path, ends the loop and returns success false.
        /// Files already written stay on disk.
        /// </summary>
        public async Task<UnzipDirResult> unzip(Stream strm){
            UnzipDirResult result = new UnzipDirResult();
            FileOutputStream fout = null;

            try
            {
                ZipInputStream zin = new ZipInputStream(strm);
                ZipEntry ze = null;
             
                while ((ze = zin.NextEntry) != null)
                {
                  
              
                    if (ze.IsDirectory)
                    {
                        _dirChecker(ze.Name);
                        
                    }
                    else
                    {

                        // The parent folder is made first: a file entry may come before its folder
                        // entry, or with no folder entry at all.
                        _dirChecker(ze.Name.Substring(0, ze.Name.LastIndexOf('/') + 1));
                        fout = new FileOutputStream(_entryPath(ze.Name));
                        byte[] buffer = new byte[1024*4];
                        int len;
                        // Read returns -1 at the end of the current entry, not of the whole
                        // archive.
                        while ((len = zin.Read(buffer)) != -1)
                        {
                            fout.Write(buffer, 0, len);
                        }

                        zin.CloseEntry();
                        fout.Close();
                    }

                    ze.Dispose();

                }
               
                zin.Close();
                zin.Dispose();

                result.success = true;

                return result;

            }
            catch (Exception e)
            {
                result.success = false;
                // Closes the file of the entry being copied; closing a closed one does nothing.
                if (fout != null)
                {
                    fout.Close();
                }

                return result;
            }

              
        }

        /// <summary>
        /// Uses the same copy loop as the stream overload, but opens _zipFile and also collects
        /// folder names.
        /// </summary>
        public async Task<UnzipDirResult> unzip()
        {
            UnzipDirResult result = new UnzipDirResult();
            FileOutputStream fout = null;
            ZipInputStream zin = null;

            try
            {
                using FileStream fin = System.IO.File.OpenRead(_zipFile);
              
                // The using declaration above closes the file when the try block is left, whether
                // by return or by exception.
                zin = new ZipInputStream(fin);
                ZipEntry ze = null;
             
                while ((ze = zin.NextEntry) != null)
                {
                  
              
                    if (ze.IsDirectory)
                    {
                        _dirChecker(ze.Name);
                        // Only the first match in each folder entry name is taken. For
                        // 'maps/1234_5678/' that is '1234_5678', and a name already in the list is
                        // not added again.
                        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[0-9]{4}[_][0-9]{4}");
                        System.Text.RegularExpressions.Match match = regex.Match(ze.Name);

                        if (match.Success)
                        {
                            if (!result.directories.Contains(match.Value))
                            {
                                result.directories.Add(match.Value);
                            }
                        }
                    }
                    else
                    {

                        // For 'a/b/c.dat' this gives 'a/b/'. For 'c.dat', LastIndexOf is -1, the
                        // substring is empty and the target folder is used.
                        _dirChecker(ze.Name.Substring(0, ze.Name.LastIndexOf('/') + 1));
                        fout = new FileOutputStream(_entryPath(ze.Name));
                        byte[] buffer = new byte[1024*4];
                        int len;
                        while ((len = zin.Read(buffer)) != -1)
                        {
                            fout.Write(buffer, 0, len);
                        }

                        zin.CloseEntry();
                        fout.Close();
                    }

                }
            
                zin.Close();

                result.success = true;

                return result;
            }
            catch (Exception e)
            {
                result.success = false;
                // Closes the file of the entry being copied and the archive; closing a closed one
                // does nothing.
                if (fout != null)
                {
                    fout.Close();
                }
                if (zin != null)
                {
                    zin.Close();
                }

                return result;
            }
        }

        /// <summary>
        /// Both paths are canonicalized, which resolves '..' segments. They are built by plain
        /// concatenation, so _location needs a trailing '/': with '/data/maps', the entry 'a'
        /// becomes '/data/mapsa', which fails the check.
        /// </summary>
        private String _entryPath(String name)
        {
            Java.IO.File baseDir = new Java.IO.File(_location).CanonicalFile;
            Java.IO.File target = new Java.IO.File(_location + name).CanonicalFile;
            String basePath = baseDir.Path.TrimEnd('/') + "/";

            // Adding '/' to both sides lets the target folder itself pass, since '/data/maps'
            // becomes '/data/maps/'. It also stops a sibling such as '/data/maps2' from matching
            // the prefix '/data/maps'. An entry '../x' resolves to '/data/x' and is refused.
            if (!(target.Path + "/").StartsWith(basePath, StringComparison.Ordinal))
            {
                throw new Java.IO.IOException("Zip entry is outside the target directory: " + name);
            }

            return _location + name;
        }

        /// <summary>
        /// Creates the folder and any missing parents unless it already exists as a folder. The
        /// path check in _entryPath applies here too.
        /// </summary>
        private void _dirChecker(String dir)
        {
            Java.IO.File f = new Java.IO.File(_entryPath(dir));

            if (!f.IsDirectory)
            {
                f.Mkdirs();
            }
        }
    }
}
