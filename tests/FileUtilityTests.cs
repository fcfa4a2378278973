using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Fenladex.Common.FileUtils;
using Xunit;

public class FileUtilityTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "fileutility-" + Guid.NewGuid().ToString("N"));

    public FileUtilityTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    [Fact]
    public void LocalPathsCreateWriteCopyFindAndDelete()
    {
        string sub = folder + "/in/deep";
        Assert.True(FileUtility.CreateFolder(sub));
        Assert.True(FileUtility.FolderExists(sub));
        FileUtility.WriteTextFile(sub + "/a.txt", "alpha");
        Assert.True(FileUtility.FileExists(sub + "/a.txt"));

        bool canceled = true;
        FileUtility.CopyFile(sub + "/a.txt", folder + "/b.txt", true, false, ref canceled);
        Assert.False(canceled);
        Assert.Equal("alpha", FileUtility.ReadTextFile(folder + "/b.txt"));

        FileInformation info = FileUtility.GetFileProperties(folder + "/b.txt");
        Assert.Equal("b.txt", info.Name);
        Assert.Equal(File.GetLastWriteTime(folder + "/b.txt"), info.LastWriteTime);
        Assert.Null(FileUtility.GetFileProperties(folder + "/none.txt"));

        Assert.Equal(new[] { Path.Combine(folder, "b.txt") }, FileUtility.FindFiles(folder, "*.txt", false));
        Assert.Equal(2, FileUtility.FindFiles(folder, "*.txt", true).Length);

        Assert.True(FileUtility.DeleteFile(sub + "/a.txt"));
        Assert.True(FileUtility.DeleteFolder(sub));
        Assert.False(FileUtility.FolderExists(sub));
    }

    [Fact]
    public void WebDavUrlsCreateWriteCopyFindMoveAndDelete()
    {
        using (WebDavServer.Server server = new WebDavServer.Server(folder, 0))
        {
            string url = server.Url;
            Assert.True(FileUtility.CreateFolder(url + "in/deep"));
            Assert.True(Directory.Exists(folder + "/in/deep"));
            Assert.True(FileUtility.CreateFolder(url + "in/deep"));
            Assert.True(FileUtility.FolderExists(url + "in"));
            Assert.False(FileUtility.FolderExists(url + "out"));

            FileUtility.WriteTextFile(url + "in/a.txt", "alpha");
            Assert.Equal("alpha", File.ReadAllText(folder + "/in/a.txt"));
            Assert.Equal("alpha", FileUtility.ReadTextFile(url + "in/a.txt"));

            File.WriteAllText(folder + "/book.xlsx", "workbook");
            Assert.True(FileUtility.FileExists(url + "book.xlsx"));
            Assert.False(FileUtility.FileExists(url + "none.xlsx"));
            Assert.False(FileUtility.FileExists(url + "none.txt"));
            FileInformation info = FileUtility.GetFileProperties(url + "book.xlsx");
            Assert.Equal("book.xlsx", info.Name);
            Assert.Equal(File.GetLastWriteTime(folder + "/book.xlsx"), info.LastWriteTime, TimeSpan.FromSeconds(1));

            bool canceled = true;
            FileUtility.CopyFile(url + "book.xlsx", folder + "/copy.xlsx", true, false, ref canceled);
            Assert.False(canceled);
            Assert.Equal("workbook", File.ReadAllText(folder + "/copy.xlsx"));
            // A Windows-style local path (backslashes) is reached through a temporary folder beside it.
            FileUtility.CopyFile(url + "book.xlsx", folder + "/win\\copy.xlsx", true, false, ref canceled);
            Assert.Equal("workbook", File.ReadAllText(folder + "/win\\copy.xlsx"));
            FileUtility.CopyFile(folder + "/copy.xlsx", url + "in/deep/up.xlsx", true, false, ref canceled);
            Assert.Equal("workbook", File.ReadAllText(folder + "/in/deep/up.xlsx"));

            Assert.Equal(new[] { url + "in/a.txt" }, FileUtility.FindFiles(url + "in", "*.txt", false));
            Assert.Equal(new[] { url + "in/deep" }, FileUtility.FindFolders(url + "in", "*", false));

            Assert.True(FileUtility.Move(url + "in/a.txt", url + "b.txt"));
            Assert.True(File.Exists(folder + "/b.txt"));
            Assert.True(FileUtility.DeleteFile(url + "b.txt"));
            Assert.False(File.Exists(folder + "/b.txt"));
            Assert.True(FileUtility.DeleteFile(url + "in/deep/up.xlsx"));
            Assert.True(FileUtility.DeleteFolder(url + "in/deep"));
            Assert.False(Directory.Exists(folder + "/in/deep"));
        }
    }

    [Fact]
    public void CancelOnTheProgressDialogStopsACopyAndKeepsItsTarget()
    {
        // The source sends the start of a file and then waits, so each copy runs until Cancel is pressed.
        TcpListener source = new TcpListener(IPAddress.Loopback, 0);
        source.Start();
        List<TcpClient> held = new List<TcpClient>();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpClient client = source.AcceptTcpClient();
                    held.Add(client);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 1000\r\n\r\npartial");
                    client.GetStream().Write(head, 0, head.Length);
                }
            }
            catch (Exception)
            {
                // Stopped.
            }
        }) { IsBackground = true }.Start();
        string sourceUrl = "http://127.0.0.1:" + ((IPEndPoint)source.LocalEndpoint).Port + "/book.xlsx";

        using (System.Windows.Forms.Timer clicker = new System.Windows.Forms.Timer { Interval = 200 })
        using (WebDavServer.Server server = new WebDavServer.Server(folder, 0))
        {
            clicker.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType().Name == "UploadProgressForm")
                    {
                        foreach (Control control in form.Controls)
                        {
                            (control as Button)?.PerformClick();
                        }
                    }
                }
            };
            clicker.Start();

            File.WriteAllText(folder + "/target.xlsx", "old");
            bool canceled = false;
            FileUtility.CopyFile(sourceUrl, server.Url + "target.xlsx", true, true, ref canceled);
            Assert.True(canceled);
            Assert.Equal("old", File.ReadAllText(folder + "/target.xlsx"));

            File.WriteAllText(folder + "/win\\target.xlsx", "old");
            canceled = false;
            FileUtility.CopyFile(sourceUrl, folder + "/win\\target.xlsx", true, true, ref canceled);
            Assert.True(canceled);
            Assert.Equal("old", File.ReadAllText(folder + "/win\\target.xlsx"));
        }
        source.Stop();
        held.ForEach(client => client.Close());
    }

    [Fact]
    public void InvokeFTMethodWritesTheFileAHostAsksForAndRefusesARequestWithoutFunctionOrFile()
    {
        IFileUtilControl control = new FileUtilControl();
        using (WebDavServer.Server server = new WebDavServer.Server(folder, 0))
        {
            string result = control.InvokeFTMethod(
                "<RequestParameters><RequestType>WriteFile</RequestType><FilePath>" + server.Url + "host.txt</FilePath>"
                + "<FileText>from the host</FileText></RequestParameters>");
            Assert.Equal("", result);
            Assert.Equal("from the host", File.ReadAllText(folder + "/host.txt"));
        }

        Exception noFunction = Assert.Throws<NotSupportedException>(() => control.InvokeFTMethod("<RequestParameters><FilePath>x</FilePath></RequestParameters>"));
        Assert.Contains("RequestType", noFunction.Message);
        Exception unknown = Assert.Throws<NotSupportedException>(() => control.InvokeFTMethod("<RequestParameters><RequestType>Print</RequestType></RequestParameters>"));
        Assert.Contains("Print", unknown.Message);
        Assert.Throws<NotSupportedException>(() => control.InvokeFTMethod("<RequestParameters><RequestType>WriteFile</RequestType><FileText>t</FileText></RequestParameters>"));
        Assert.False(File.Exists(Path.Combine(folder, "x")));
    }
}
