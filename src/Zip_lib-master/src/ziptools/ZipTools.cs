/*
 * Wraps System.IO.Compression zip and unzip calls so that each operation reports its outcome
 * through a stored code and message instead of throwing. Callers run doUnzipFile, doZipFolder or
 * doZipListFiles, then read getZipErrCode and getZipErrText, where a code ending in 000 means
 * success. Unzipping also records the archive's entry names, which getFileList returns as
 * semicolon-separated text. doZipListFiles takes its input paths in that same semicolon-separated
 * form.
 */
using System;
using System.IO.Compression;
using System.Collections;
using System.IO;

namespace WelteVia
{
    public class ZipTools
    {
        /// <summary>
        /// Null until doUnzipFile opens an archive; afterwards it keeps the last opened archive's
        /// entry names until another unzip replaces it.
        /// </summary>
        protected ArrayList FileList;
        protected String ZipErrCode;
        protected String ZipErrText;
        public String getFileList()
        {
            if (FileList != null)
            {
                String vRetVal="";
                foreach (String tmpFName in FileList)
                {
                    // Each name gets a trailing separator, so entries "a.txt" and "d/b.txt" give
                    // "a.txt;d/b.txt;". An archive with no entries gives "".
                    vRetVal=vRetVal+tmpFName+";";    
                }
                return vRetVal;
            }
            return "";
        }
        public String getZipErrCode()
        {
             return ZipErrCode;
        }
        public String getZipErrText()
        {
            return ZipErrText;
        }
        public void doUnzipFile(String zipFile, String outputFolder)
        {
            // Whitespace-only arguments are treated as empty.
            if ((zipFile.Trim() == "") || (outputFolder.Trim() == ""))
            {
                ZipErrCode = "UZIP001";
                ZipErrText = "Invalid Prams, can't continue";
                return ;
            }

            if (!File.Exists(zipFile))
            {
                ZipErrCode = "UZIP002";
                ZipErrText = "Invalid Zip File, can't continue";
                return ;
            }
            if (!Directory.Exists(outputFolder))
            {
                // A failure here is ignored on purpose: the Exists check below decides the result
                // and reports UZIP003.
                try
                {
                    Directory.CreateDirectory(outputFolder);
                }
                catch (Exception)
                {
                }
            }
            if (Directory.Exists(outputFolder))
            {
                try
                {
                    // The names are read in a separate read-only pass before extraction. If
                    // extraction then fails with UZIP004, FileList still holds this archive's
                    // names.
                    using (ZipArchive archive = ZipFile.OpenRead(zipFile))
                    {
                        FileList = new ArrayList();
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            FileList.Add(entry.FullName);
                        }
                    }
                    // This two-argument overload does not overwrite, so an existing file at any
                    // target path ends in UZIP004.
                    ZipFile.ExtractToDirectory(zipFile, outputFolder);
                    ZipErrCode = "UZIP000";
                    ZipErrText = "File unzip successfully";
                }
                catch (Exception ex)
                {
                    ZipErrCode = "UZIP004";
                    ZipErrText = "Can't unzip file, error detail: " +ex.Message;
                    return ;
                }
            }
            else
            {
                ZipErrCode = "UZIP003";
                ZipErrText = "Can't create destination folder, check permission";
                return;
            }
        }
        public void doZipFolder(String inputFolder, String zipFile)
        {
            if ((zipFile.Trim() == "") || (inputFolder.Trim() == ""))
            {
                ZipErrCode = "ZIP001";
                ZipErrText = "Invalid Prams, can't continue";
                return;
            }
            if (!Directory.Exists(inputFolder))
            {
                ZipErrCode = "ZIP002";
                ZipErrText = "Invalid InputFolder, can't continue";
                return;
            }
            try
            {
                // Fails with ZIP003 if zipFile already exists.
                ZipFile.CreateFromDirectory(inputFolder, zipFile);
                ZipErrCode = "ZIP000";
                ZipErrText = "File zip successfully";
            }
            catch (Exception ex)
            {
                ZipErrCode = "ZIP003";
                ZipErrText = "Can't zip file, error detail: " + ex.Message;
                return ;
            }
        }
        public void doZipListFiles(String listFilesStr, String zipFile)
        {
            if ((zipFile.Trim() == "") || (listFilesStr.Trim() == ""))
            {
                ZipErrCode = "ZIP001";
                ZipErrText = "Invalid Prams, can't continue";
                return;
            }
            // Empty pieces are dropped, so "a.txt;;b.txt;" yields two paths.
            String[] listFiles = listFilesStr.Split(';', StringSplitOptions.RemoveEmptyEntries);
            // Every path is checked before the archive is opened, so one missing file means no zip
            // file is created.
            foreach (String tmpFName in listFiles)
            {
                if (!File.Exists(tmpFName))
                {
                    ZipErrCode = "ZIP002";
                    ZipErrText = "Invalid InputFile, can't continue";
                    return;
                }
            }
            try
            {
                using (ZipArchive archive = ZipFile.Open(zipFile, ZipArchiveMode.Create))
                {
                    foreach (String tmpFName in listFiles)
                    {
                        // Only the file name is kept as the entry name, so inputs from different
                        // folders that share a name produce duplicate entries.
                        archive.CreateEntryFromFile(tmpFName, Path.GetFileName(tmpFName));
                    }
                }
                ZipErrCode = "ZIP000";
                ZipErrText = "File zip successfully";
            }
            catch (Exception ex)
            {
                ZipErrCode = "ZIP003";
                ZipErrText = "Can't zip file, error detail: " + ex.Message;
            }
        }
    }
}
