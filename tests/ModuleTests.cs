using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Xunit;

/// <summary>
/// Starts the backend stand-in (stubs/backend.py) on a free port of 127.0.0.1, points
/// UPLOAD_HOST_URL at it before Config is first read, and gives the OSS stand-in a new folder.
/// </summary>
public class StandIns : IDisposable
{
    /// <summary>
    /// A new folder for each fixture, so objects from earlier runs never match; Dispose deletes it.
    /// </summary>
    public readonly string StorageRoot = Path.Combine(Path.GetTempPath(), "upload-tests-" + Guid.NewGuid().ToString("N"));
    public readonly string SdkPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aliyun.OSS.dll");
    private readonly Process _Backend;

    public StandIns() {
        // Port 0 makes the system choose a free port; the listener is stopped at once so the
        // backend can bind that port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string hostUrl = "http://127.0.0.1:" + port + "/api";
        Environment.SetEnvironmentVariable("UPLOAD_HOST_URL", hostUrl);
        Environment.SetEnvironmentVariable("OSS_STUB_ROOT", StorageRoot);

        string folder = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the test binaries folder until one holds stubs/backend.py; TrimEnd makes
        // GetDirectoryName drop the last folder rather than only a trailing slash.
        while (!File.Exists(Path.Combine(folder, "stubs", "backend.py"))) {
            folder = Path.GetDirectoryName(folder.TrimEnd('/'));
        }
        ProcessStartInfo start = new ProcessStartInfo("python3", string.Format("\"{0}\" {1}", Path.Combine(folder, "stubs", "backend.py"), port));
        start.UseShellExecute = false;
        // Output is redirected and read asynchronously with an empty handler, so the backend is
        // never blocked by a full pipe and its lines never reach the test output.
        start.RedirectStandardOutput = true;
        _Backend = Process.Start(start);
        _Backend.OutputDataReceived += (sender, line) => { };
        _Backend.BeginOutputReadLine();
        // Retries the connection every 100 ms; once tries reaches 100 the filter is false and the
        // SocketException ends the fixture, after about ten seconds.
        for (int tries = 0; ; tries++) {
            try {
                new TcpClient("127.0.0.1", port).Close();
                break;
            } catch (SocketException) when (tries < 100) {
                System.Threading.Thread.Sleep(100);
            }
        }
        AssertConfigReads(hostUrl);
    }

    /// <summary>Kept out of the constructor: compiling a method that reads Config may initialize it.</summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void AssertConfigReads(string hostUrl) {
        Assert.Equal(hostUrl, Config.HostUrl);
    }

    public void Dispose() {
        // Stops the backend and removes every stored object and input file.
        _Backend.Kill();
        Directory.Delete(StorageRoot, true);
    }
}

public unsafe class ModuleTests : IClassFixture<StandIns>
{
    private readonly StandIns _StandIns;
    private Http _Handle;

    public ModuleTests(StandIns standIns) {
        _StandIns = standIns;
        // Runs before every test, because tests below clear the session or point the SDK path at a
        // missing file.
        Config.PerPartSize = 1000;
        Assert.True(Module1.SetData(Native(standIns.SdkPath), Native("test-session")));
    }

    /// <summary>A zero-terminated native string, as the host passes it; never freed.</summary>
    private static sbyte* Native(string text) {
        return (sbyte*)Marshal.StringToHGlobalAnsi(text);
    }

    /// <summary>
    /// Each file gets a folder of its own, so equal names never clash, and random bytes, so its
    /// MD5-based key is new each run.
    /// </summary>
    private string RandomFile(string name, int size) {
        byte[] bytes = new byte[size];
        new Random().NextBytes(bytes);
        string path = Path.Combine(_StandIns.StorageRoot, "in-" + Guid.NewGuid().ToString("N"), name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
        return path;
    }

    /// <summary>
    /// The key the module is expected to store a file under: lowercase MD5 hex of the contents plus
    /// the extension, such as the hex followed by ".zip".
    /// </summary>
    private static string FileKey(string path) {
        using (MD5 md5 = MD5.Create()) {
            return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(path))).Replace("-", "").ToLowerInvariant() + Path.GetExtension(path);
        }
    }

    /// <summary>
    /// _Handle is a field of this object, so it has to be pinned with fixed before its address goes
    /// to InitHttp.
    /// </summary>
    private ListData CreateGroup(string name) {
        CreateGroupParameter parameter = new CreateGroupParameter();
        parameter.folderName = name;
        fixed (Http* http = &_Handle) {
            return Module1.CreateGroup(Module1.InitHttp(http), Config.CreateGroupUrl, parameter);
        }
    }

    [Fact]
    public void SetDataKeepsThePathAndSessionAndAnswersWhetherTheSdkIsThere() {
        // The missing path makes SetData1 answer false, yet the path and session are still kept.
        Assert.False(Module1.SetData1(Native("/no/such/Aliyun.OSS.dll"), Native("other-session")));
        Assert.Equal("/no/such/Aliyun.OSS.dll", Config.OSSDllPath);
        Assert.Equal("other-session", Config.SessionId);
        Assert.True(Module1.SetData1(Native(_StandIns.SdkPath), Native("test-session")));
        Assert.Equal(_StandIns.SdkPath, Config.OSSDllPath);
    }

    [Fact]
    public void ARequestWithoutTheSessionCookieIsRefused() {
        // An empty session reaches the backend without the cookie; the next test's constructor
        // restores it.
        Module1.SetData(Native(_StandIns.SdkPath), Native(""));
        fixed (Http* http = &_Handle) {
            Assert.Null(Module1.GetGroupList(http, Config.GetGroupUrl, null));
        }
    }

    [Fact]
    public void GetGroupListListsEveryFolderOrFiltersAndPages() {
        string name = "list-" + Guid.NewGuid().ToString("N");
        ListData first = CreateGroup(name + "-a");
        ListData second = CreateGroup(name + "-b");
        fixed (Http* http = &_Handle) {
            List<ListData> all = Module1.GetGroupList(http, Config.GetGroupUrl, null);
            Assert.Contains(all, group => group.id == first.id && group.folderName == name + "-a");
            Assert.Contains(all, group => group.id == second.id && group.folderName == name + "-b");

            // Both groups match the name filter; with one group per page, page 2 holds the one
            // created second.
            GroupParameter parameter = new GroupParameter();
            parameter.folderName = name;
            parameter.pageNum = "2";
            parameter.pageSize = "1";
            parameter.orderBy = "";
            Assert.Equal(second.id, Assert.Single(Module1.GetGroupList(http, Config.GetGroupUrl, parameter)).id);
        }
    }

    [Fact]
    public void CreateGroupReturnsTheNewFolderAndNullForAnEmptyName() {
        ListData group = CreateGroup("素材组");
        Assert.Equal("素材组", group.folderName);
        Assert.False(string.IsNullOrEmpty(group.id));
        // An empty folder name gives null rather than a group.
        Assert.Null(CreateGroup(""));
    }

    [Fact]
    public void AMaterialUploadStoresBothFilesAndConfirmsItsRecord() {
        string thumbnail = RandomFile("thumb.png", 300);
        string zip = RandomFile("material.zip", 2500);
        // The worker of StartOSSUploadThread, on this thread: a failing step throws here, with no display.
        Module1.StartOSSUpload(new string[] { thumbnail, zip, "木纹", "2", "介绍", "1.0" });

        fixed (Http* http = &_Handle) {
            // Looked up by the zip's key; status 1 and the category parsed from "2" show that the
            // record was created and confirmed.
            PersonalMaterialCurrentListData record = Assert.Single(Module1.GetPersonalMaterialList(http, Config.GetPersonalMaterialListUrl, FileKey(zip)).list);
            Assert.Equal(1, record.status);
            Assert.Equal("木纹", record.materialName);
            Assert.Equal(2, record.category);
            Assert.Equal("1.0", record.versionNo);
            Assert.Equal(File.ReadAllBytes(zip), File.ReadAllBytes(Path.Combine(_StandIns.StorageRoot, Config.BucketNamePrivate, FileKey(zip))));
            Assert.Equal(File.ReadAllBytes(thumbnail), File.ReadAllBytes(Path.Combine(_StandIns.StorageRoot, Config.BucketNamePublic, record.thumbnail)));
            // An unknown key gives an empty list, not null.
            Assert.Empty(Module1.GetPersonalMaterialList(http, Config.GetPersonalMaterialListUrl, "no-such-key.zip").list);
        }
    }

    [Fact]
    public void AMissingFileIsReportedOnTheCallingThread() {
        string zip = RandomFile("material.zip", 10);
        // With no display the message box throws, here rather than on a worker.
        Exception error = Record.Exception(() => Module1.StartOSSUploadThread(Native("/no/such/thumb.png"), Native(zip), Native("a"), Native("1"), Native(""), Native("1")));
        // A MessageBox frame in the stack trace shows that the failure surfaced from the message
        // box call on this thread.
        Assert.Contains("MessageBox", error.StackTrace);
    }

    [Fact]
    public void UploadPakStoresThePackageInItsGroupAndConfirmsIt() {
        ListData group = CreateGroup("packages");
        string pak = RandomFile("level.pak", 3500);
        // UploadPak returns only after the worker ends and clears UploadThread, which the next
        // assert checks.
        Assert.True(Module1.UploadPak(Native(pak), Native("关卡"), Native(group.id)));
        Assert.Null(PakUploadPipline.UploadThread);

        fixed (Http* http = &_Handle) {
            FileListData record = Assert.Single(Module1.GetFileList(http, Config.GetFileListUrl, FileKey(pak)).list);
            Assert.Equal("关卡", record.fileName);
            Assert.Equal(group.id, record.folderId);
            Assert.Equal(File.ReadAllBytes(pak), File.ReadAllBytes(Path.Combine(_StandIns.StorageRoot, Config.BucketNamePrivate, FileKey(pak))));
            List<byte[]> fields = new List<byte[]> { Module1.BuildFormField(http, "fileKey", FileKey(pak)) };
            // Posting the key to the file list URL returns the raw backend reply, which carries
            // the record's confirmed flag.
            Assert.Contains("\"confirmed\": true", Module1.PostForm(http, Config.GetFileListUrl, Config.SessionId, fields));
        }
    }

    [Fact]
    public void CancelUploadPakStopsTheWorkerBeforeConfirmation() {
        ListData group = CreateGroup("cancelled");
        // Large, so that the upload is still running when the cancelling thread sees its record.
        string pak = RandomFile("large.pak", 5000000);
        string fileKey = FileKey(pak);
        System.Threading.Thread cancel = new System.Threading.Thread(() => {
            fixed (Http* http = &_Handle) {
                // Once the file record exists, the worker is uploading its parts.
                while (Module1.GetFileList(http, Config.GetFileListUrl, fileKey).list.Count == 0) {
                }
            }
            Module1.CancelUploadPak();
        });
        cancel.IsBackground = true;
        cancel.Start();
        // A cancelled upload still returns true; the effect shows in the record and the storage
        // below.
        Assert.True(Module1.UploadPak(Native(pak), Native("large"), Native(group.id)));
        Assert.Null(PakUploadPipline.UploadThread);

        fixed (Http* http = &_Handle) {
            List<byte[]> fields = new List<byte[]> { Module1.BuildFormField(http, "fileKey", fileKey) };
            Assert.Contains("\"confirmed\": false", Module1.PostForm(http, Config.GetFileListUrl, Config.SessionId, fields));
        }
        // The parts were never completed, so no object exists in the private bucket.
        Assert.False(File.Exists(Path.Combine(_StandIns.StorageRoot, Config.BucketNamePrivate, fileKey)));
    }

    [Fact]
    public void PipelineStepsFailOnAMissingSdkFileGroupOrUploadAndOnARefusedRecord() {
        string zip = RandomFile("material.zip", 10);
        using (PersonalMaterialPipline pipeline = new PersonalMaterialPipline()) {
            Assert.True(pipeline.GetTokenDataBySessionId());
            Assert.False(pipeline.UploadThumbnail("/no/such/thumb.png"));
            // SetMd5AndStream returns the same key that FileKey computes.
            Assert.Equal(FileKey(zip), pipeline.SetMd5AndStream(zip));
            Assert.False(pipeline.CreatePersonalMaterial("name", "not-a-number", "", "1"));
        }
        using (PakUploadPipline pipeline = new PakUploadPipline()) {
            Assert.True(pipeline.GetTokenDataBySessionId());
            Assert.Null(pipeline.SetMd5AndStream("/no/such/level.pak"));
            Assert.NotNull(pipeline.SetMd5AndStream(zip));
            // False while no multipart upload has been started for this pipeline.
            Assert.False(pipeline.UploadPak());
            // The backend has no such group, so the record is refused.
            Assert.False(pipeline.CreatePakFile("name", "no-such-group"));
        }
        // With the SDK path missing, fetching the token fails; the next test's constructor
        // restores the path.
        Module1.SetData(Native("/no/such/Aliyun.OSS.dll"), Native("test-session"));
        using (PakUploadPipline pipeline = new PakUploadPipline()) {
            Assert.False(pipeline.GetTokenDataBySessionId());
        }
    }
}
