/*
 * Integration tests run the built console server as a child process and drive it both through the
 * built client executable and through RemotingManager called in the test process. ServerFixture is
 * shared by the RemotingTests class through IClassFixture, so the server starts once, before the
 * first test, and blocks until it prints its ready line. When the tests finish, the fixture sends
 * Enter and waits for the server to exit. One test also starts a second server inside a new
 * AppDomain, to check the error a client gets for an interface the server did not register.
 */
using System;
using System.Diagnostics;
using System.IO;

using RemotingInterface;
using RemotingLibrary;
using Xunit;

namespace RemotingTests
{
    /// <summary>
    /// Runs the built server from its output folder for the tests, and stops it with Enter.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// With a base folder four levels deep, such as Tests/bin/Debug/net48, Root is the folder
        /// holding Tests; the server and client folders are taken relative to it.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        public static readonly string ServerFolder = Path.Combine(Root, "002_RemotingConsoleServer/bin/Debug/net48");

        private readonly Process server;

        public ServerFixture()
        {
            this.server = Start(ServerFolder, "RemotingConsoleServer.exe");
            string line;
            while ((line = this.server.StandardOutput.ReadLine()) != "分布式服务已启动 ...")
            {
                // ReadLine returns null once the server closes its output, so without this check a
                // server that exits early would loop here forever.
                if (line == null)
                    throw new InvalidOperationException("The server stopped before it started serving.");
            }
        }

        /// <summary>
        /// Redirecting input and output needs UseShellExecute off; the working directory makes
        /// relative paths resolve inside the program's own folder.
        /// </summary>
        public static Process Start(string folder, string exe)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(folder, exe))
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            };
            // The programs print Chinese; Mono writes it as UTF-8 only under a UTF-8 locale.
            info.EnvironmentVariables["LC_ALL"] = "C.UTF-8";
            return Process.Start(info);
        }

        public void Dispose()
        {
            // An empty line is the Enter the server waits for to shut down; waiting ensures it has
            // exited before the fixture is done.
            this.server.StandardInput.WriteLine();
            this.server.WaitForExit();
        }
    }

    public class RemotingTests : IClassFixture<ServerFixture>
    {
        [Fact]
        public void ClientListsServerFolderOrPrintsException()
        {
            // Path.Combine returns d:/Test itself where that path is rooted, and a subfolder of
            // the server folder elsewhere, matching the server's working directory from Start.
            string folder = Path.Combine(ServerFixture.ServerFolder, "d:/Test");
            Directory.CreateDirectory(folder);
            string[] files = { Path.Combine(folder, "a.txt"), Path.Combine(folder, "b.txt") };
            foreach (string file in files)
                File.WriteAllText(file, file);

            string output = RunClient();
            Assert.Contains("已获取文件列表:", output);
            // The client prints each listed file on its own tab-indented line with its full path.
            foreach (string file in files)
                Assert.Contains("\t" + Path.GetFullPath(file), output);

            // With the folder gone, the same client run must print an exception naming the path
            // instead of a list.
            Directory.Delete(folder, true);
            output = RunClient();
            Assert.Contains("Exception: ", output);
            Assert.Contains("d:/Test", output);
        }

        [Fact]
        public void ClientPrintsErrorOfServerWithoutInterface()
        {
            // A second server on port 8001: the server's RemotingManager, whose static constructor reads
            // the config named after its domain, publishes itself but has no interface registered.
            string folder = Path.Combine(Path.GetTempPath(), "RemotingUnregistered");
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(ClientFolder))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            File.WriteAllText(Path.Combine(folder, "RemotingClient.exe.config"), File.ReadAllText(Path.Combine(ClientFolder, "RemotingClient.exe.config")).Replace("8000", "8001"));
            // The domain below is named folder/server, so the static constructor reads
            // folder/server.config, a copy of the server's config moved to port 8001.
            File.WriteAllText(Path.Combine(folder, "server.config"), File.ReadAllText(Path.Combine(ServerFixture.ServerFolder, "RemotingConsoleServer.exe.config")).Replace("8000", "8001"));
            // ApplicationBase points at the server folder so RemotingLibrary loads from there.
            AppDomain server = AppDomain.CreateDomain(Path.Combine(folder, "server"), null, new AppDomainSetup { ApplicationBase = ServerFixture.ServerFolder });
            server.CreateInstance("RemotingLibrary", "RemotingLibrary.RemotingManager");

            Assert.Contains("Exception: 服务端未注册的接口类型 IRemotingFile", RunClient(folder));
        }

        [Fact]
        public void RenamesAndDeletesOnServer()
        {
            string erroMessage;
            IRemotingFile remotingFile = RemotingManager.GetManager().GetObject<IRemotingFile>(out erroMessage);
            Assert.Null(erroMessage);

            // GetTempFileName creates an empty file, so the rename has a real source.
            string oriFileName = Path.GetTempFileName();
            string newFileName = oriFileName + ".new";
            remotingFile.ChangeFileName(newFileName, oriFileName, out erroMessage);
            Assert.Null(erroMessage);
            Assert.False(File.Exists(oriFileName));
            Assert.True(File.Exists(newFileName));

            remotingFile.DeleteFile(newFileName, out erroMessage);
            Assert.Null(erroMessage);
            Assert.False(File.Exists(newFileName));

            // The original name no longer exists after the first rename, so renaming it again must
            // fail.
            remotingFile.ChangeFileName(oriFileName + ".other", oriFileName, out erroMessage);
            Assert.NotNull(erroMessage);
        }

        [Fact]
        public void UnregisteredInterfaceGivesError()
        {
            string erroMessage;
            IRemotingImage remotingImage = RemotingManager.GetManager().GetObject<IRemotingImage>(out erroMessage);
            // An unregistered interface yields a null object and a message naming the interface.
            Assert.Null(remotingImage);
            Assert.Equal("服务端未注册的接口类型 IRemotingImage", erroMessage);
        }

        private static readonly string ClientFolder = Path.Combine(ServerFixture.Root, "001_RemotingClient/bin/Debug/net48");

        /// <summary>
        /// A null folder means the normal client folder; Enter is sent up front, and all output is
        /// read before waiting for exit so a full pipe cannot block the client.
        /// </summary>
        private static string RunClient(string folder = null)
        {
            Process client = ServerFixture.Start(folder ?? ClientFolder, "RemotingClient.exe");
            client.StandardInput.WriteLine();
            string output = client.StandardOutput.ReadToEnd();
            client.WaitForExit();
            return output;
        }
    }
}
