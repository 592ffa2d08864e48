/*
 * Runs one ZipTools command chosen by the first argument, then prints the resulting code and text,
 * and for unzip the extracted file list.
 */
#:project ../src/Zip_lib-master/src/ziptools/ZipTools.csproj
using WelteVia;

ZipTools tools = new ZipTools();
if (args[0] == "unzip") tools.doUnzipFile(args[1], args[2]);
if (args[0] == "zip") tools.doZipFolder(args[1], args[2]);
if (args[0] == "ziplist") tools.doZipListFiles(args[1], args[2]);
Console.WriteLine(tools.getZipErrCode() + ": " + tools.getZipErrText());
if (args[0] == "unzip") Console.WriteLine(tools.getFileList());
