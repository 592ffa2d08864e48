/*
 * Tests each ZipTools operation against real files in new random temp folders, so tests never
 * share state. Each success test writes a.txt and b.txt, runs one call, checks getZipErrCode, then
 * reads the archive or extracted files back through System.IO.Compression and compares them as
 * sorted "name=content" strings.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using WelteVia;
using Xunit;

public class ZipToolsTests
{
    static String NewDir()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    }

    static String WriteFile(String dir, String name)
    {
        String path = Path.Combine(dir, name);
        File.WriteAllText(path, "text of " + name);
        return path;
    }

    static String[] Contents(String zipFile)
    {
        using (ZipArchive archive = ZipFile.OpenRead(zipFile))
        {
            // Sorting by entry name makes the comparison independent of the order the archive
            // stores entries in.
            return archive.Entries.OrderBy(e => e.FullName)
                .Select(e => e.FullName + "=" + new StreamReader(e.Open()).ReadToEnd()).ToArray();
        }
    }

    /// <summary>
    /// The sorted "name=content" form of the two files WriteFile creates, shared by all content
    /// checks.
    /// </summary>
    static readonly String[] Both = { "a.txt=text of a.txt", "b.txt=text of b.txt" };

    [Fact]
    public void UnzipExtractsAndListsEntries()
    {
        String src = NewDir();
        WriteFile(src, "a.txt");
        WriteFile(src, "b.txt");
        String zip = Path.Combine(NewDir(), "in.zip");
        ZipFile.CreateFromDirectory(src, zip);
        String outDir = Path.Combine(NewDir(), "out");
        ZipTools tools = new ZipTools();
        tools.doUnzipFile(zip, outDir);
        Assert.Equal("UZIP000", tools.getZipErrCode());
        // The list is split on ';' with empty parts dropped, so a trailing separator does not
        // matter, and sorted because its order is not asserted.
        Assert.Equal(new[] { "a.txt", "b.txt" }, tools.getFileList().Split(';', StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n));
        Assert.Equal(Both, Directory.GetFiles(outDir).OrderBy(f => f).Select(f => Path.GetFileName(f) + "=" + File.ReadAllText(f)));
    }

    [Fact]
    public void ZipFolderHoldsItsFiles()
    {
        String src = NewDir();
        WriteFile(src, "a.txt");
        WriteFile(src, "b.txt");
        String zip = Path.Combine(NewDir(), "out.zip");
        ZipTools tools = new ZipTools();
        tools.doZipFolder(src, zip);
        Assert.Equal("ZIP000", tools.getZipErrCode());
        Assert.Equal(Both, Contents(zip));
    }

    [Fact]
    public void ZipListFilesFromTwoFolders()
    {
        // Full paths from two different folders, ';'-separated with a trailing ';'; the archive is
        // still expected to hold only the bare names a.txt and b.txt.
        String list = WriteFile(NewDir(), "a.txt") + ";" + WriteFile(NewDir(), "b.txt") + ";";
        String zip = Path.Combine(NewDir(), "out.zip");
        ZipTools tools = new ZipTools();
        tools.doZipListFiles(list, zip);
        Assert.Equal("ZIP000", tools.getZipErrCode());
        Assert.Equal(Both, Contents(zip));
    }

    [Fact]
    public void ErrorsAreReported()
    {
        String dir = NewDir();
        String file = WriteFile(dir, "a.txt");
        String zip = Path.Combine(NewDir(), "in.zip");
        String missing = Path.Combine(dir, "missing");
        ZipTools tools = new ZipTools();

        // An empty or blank argument gives code 001 for each operation.
        tools.doUnzipFile("", dir);
        Assert.Equal("UZIP001", tools.getZipErrCode());
        tools.doZipFolder(dir, " ");
        Assert.Equal("ZIP001", tools.getZipErrCode());
        tools.doZipListFiles("", zip);
        Assert.Equal("ZIP001", tools.getZipErrCode());

        // A missing source gives 002; for a list, one missing path among existing ones is enough,
        // and no archive is left behind.
        tools.doUnzipFile(missing, dir);
        Assert.Equal("UZIP002", tools.getZipErrCode());
        tools.doZipFolder(missing, zip);
        Assert.Equal("ZIP002", tools.getZipErrCode());
        tools.doZipListFiles(file + ";" + missing, zip);
        Assert.Equal("ZIP002", tools.getZipErrCode());
        Assert.False(File.Exists(zip));

        // The first call creates the archive; zipping onto an existing target gives 003.
        tools.doZipFolder(dir, zip);
        tools.doZipFolder(dir, zip);
        Assert.Equal("ZIP003", tools.getZipErrCode());
        tools.doZipListFiles(file, zip);
        Assert.Equal("ZIP003", tools.getZipErrCode());
        // Extracting below a path that is a file gives UZIP003; extracting into dir, which already
        // holds a.txt, gives UZIP004.
        tools.doUnzipFile(zip, Path.Combine(file, "out"));
        Assert.Equal("UZIP003", tools.getZipErrCode());
        tools.doUnzipFile(zip, dir);
        Assert.Equal("UZIP004", tools.getZipErrCode());
    }
}
