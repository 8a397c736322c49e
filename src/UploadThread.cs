/*
 * Uploads a local file to the private OSS bucket in parts, with the SDK reached through
 * reflection. A derived pipeline's construction allocates the Http handle. GetTokenDataBySessionId
 * then loads the SDK and builds the client, SetMd5AndStream opens the file and sets its key,
 * InitiateUpload gets the upload id, and UploadParts sends the parts and completes the upload.
 * These steps share state only through the protected fields, so each needs the fields set by the
 * steps before it. Dispose closes the stream and releases the handle.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

/// <summary>
/// One part's upload parameters; UploadParts fills a fresh instance per part, and every instance
/// shares one FileStream and one PartETags list.
/// </summary>
public class UploadPartData
{
    private string _BucketName;
    private string _Key;
    private FileStream _FileStream;
    private int _TempSize;
    private int _PartIndex;
    private int _PartCount;
    private List<Object> _PartETags;
    private int _PerPartSize;
    private int _FileSize;
    private int _SkipBytes;
    private Assembly _OSSAssembly;
    private Object _CurrentOssClient;

    public string BucketName { get { return _BucketName; } set { _BucketName = value; } }
    public string Key { get { return _Key; } set { _Key = value; } }
    public FileStream FileStream { get { return _FileStream; } set { _FileStream = value; } }
    public int TempSize { get { return _TempSize; } set { _TempSize = value; } }
    public int PartIndex { get { return _PartIndex; } set { _PartIndex = value; } }
    public int PartCount { get { return _PartCount; } set { _PartCount = value; } }
    public List<Object> PartETags { get { return _PartETags; } set { _PartETags = value; } }
    public int PerPartSize { get { return _PerPartSize; } set { _PerPartSize = value; } }
    public int FileSize { get { return _FileSize; } set { _FileSize = value; } }
    public int SkipBytes { get { return _SkipBytes; } set { _SkipBytes = value; } }
    public Assembly OSSAssembly { get { return _OSSAssembly; } set { _OSSAssembly = value; } }
    public Object CurrentOssClient { get { return _CurrentOssClient; } set { _CurrentOssClient = value; } }
}

public class UploadIdFileId
{
    private string _UploadId;
    private string _FileId;

    public string UploadId { get { return _UploadId; } set { _UploadId = value; } }
    public string FileId { get { return _FileId; } set { _FileId = value; } }

}

/// <summary>
/// The steps both upload pipelines share: the OSS token and client, the file's MD5 and stream, the
/// start of its multipart upload in the private bucket, and the part upload. The SDK is loaded from
/// Config.OSSDllPath and only reached through reflection and dynamic binding.
/// </summary>
public abstract unsafe class UploadPipline : IDisposable
{
    /// <summary>
    /// _Http points to unmanaged memory from AllocHGlobal; this instance owns it and Dispose frees
    /// it once, after ReleaseHttp.
    /// </summary>
    protected Http* _Http;
    protected Assembly _OSSAssembly;
    protected Object _OssClient;
    protected FileStream _FileStream;
    protected string _FileKey;
    protected string _UploadId;

    protected UploadPipline() {
        // The block is sizeof(Http) bytes of unmanaged memory; the pointer InitHttp returns is the
        // one stored and later passed to FreeHGlobal, so it has to be the allocated block.
        _Http = Module1.InitHttp((Http*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(Http)));
    }

    public bool GetTokenDataBySessionId() {
        // A null token ends the step before the SDK assembly is loaded, leaving _OSSAssembly and
        // _OssClient unset.
        OSSTokenData tokenData = Module1.GetOSSToken(_Http, Config.OSSTokenUrl);
        if (tokenData == null) {
            return false;
        }
        try {
            _OSSAssembly = Assembly.LoadFrom(Config.OSSDllPath);
            // Activator.CreateInstance wraps a failing constructor's exception in a
            // TargetInvocationException, so the catch prints InnerException's message when there
            // is one and ex.Message otherwise, as for a failed LoadFrom.
            _OssClient = Activator.CreateInstance(_OSSAssembly.GetType("Aliyun.OSS.OssClient", true), Config.OSSHostUrl, tokenData.accessKeyId, tokenData.accessKeySecret, tokenData.securityToken);
        } catch (Exception ex) {
            Console.WriteLine(string.Format("无法创建OSS客户端：{0}", ex.InnerException != null ? ex.InnerException.Message : ex.Message));
            return false;
        }
        return true;
    }

    /// <summary>
    /// A file's object key: its MD5 in lowercase hex followed by its extension, for example
    /// "0cc175b9c0f1b6a831c399e269772661.pak". Null when the MD5 can't be read.
    /// </summary>
    protected static string KeyOf(FileStream Stream) {
        string md5 = Module1.GetFileMd5(Stream);
        if (md5 == string.Empty) {
            return null;
        }
        return md5 + Path.GetExtension(Stream.Name);
    }

    /// <summary>
    /// Opens the file and keys it by KeyOf. Null when the file can't be read.
    /// </summary>
    public string SetMd5AndStream(string FilePath) {
        try {
            _FileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
        } catch (Exception ex) {
            Console.WriteLine(string.Format("无法打开文件：{0}", ex.Message));
            return null;
        }
        _FileKey = KeyOf(_FileStream);
        return _FileKey;
    }

    protected bool InitiateUpload() {
        try {
            // The upload goes to Config.BucketNamePrivate under _FileKey; the returned UploadId is
            // stored for the part and complete requests in UploadParts.
            dynamic request = Activator.CreateInstance(_OSSAssembly.GetType("Aliyun.OSS.InitiateMultipartUploadRequest", true), Config.BucketNamePrivate, _FileKey);
            _UploadId = ((dynamic)_OssClient).InitiateMultipartUpload(request).UploadId;
        } catch (Exception ex) {
            Console.WriteLine(string.Format("无法开始分片上传：{0}", ex.Message));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uploads the stream in parts of Config.PerPartSize, in order, then completes the upload with
    /// their PartETags. False on any failure.
    /// </summary>
    protected bool UploadParts() {
        List<Object> partETags = new List<Object>();
        int fileSize = (int)_FileStream.Length;
        // Ceiling division done in long so the sum can't wrap near int.MaxValue. With 5 MiB parts
        // a 12,582,912-byte file gives (12,582,912 + 5,242,879) / 5,242,880 = 3 parts; a
        // zero-length file gives 0, so no part is sent and the upload is completed with no
        // PartETags.
        int partCount = (int)(((long)fileSize + Config.PerPartSize - 1) / Config.PerPartSize);
        try {
            for (int i = 0; i < partCount; i++) {
                UploadPartData data = new UploadPartData();
                data.BucketName = Config.BucketNamePrivate;
                data.Key = _FileKey;
                data.FileStream = _FileStream;
                data.OSSAssembly = _OSSAssembly;
                data.CurrentOssClient = _OssClient;
                data.PartETags = partETags;
                data.PartCount = partCount;
                data.PerPartSize = Config.PerPartSize;
                data.FileSize = fileSize;
                data.PartIndex = i;
                data.SkipBytes = i * Config.PerPartSize;
                // Only the last part can be shorter: in the 12,582,912-byte example the offsets
                // are 0, 5,242,880 and 10,485,760, and the last TempSize is 12,582,912 -
                // 10,485,760 = 2,097,152.
                data.TempSize = Math.Min(Config.PerPartSize, fileSize - data.SkipBytes);

                dynamic request = Activator.CreateInstance(data.OSSAssembly.GetType("Aliyun.OSS.UploadPartRequest", true), data.BucketName, data.Key, _UploadId);
                // All parts read from one shared stream, so it is moved to this part's offset
                // before each request; without the seek a part would start wherever the stream's
                // position was left.
                data.FileStream.Seek(data.SkipBytes, SeekOrigin.Begin);
                request.InputStream = data.FileStream;
                request.PartSize = data.TempSize;
                // OSS part numbers start at 1, so index 0 is sent as part 1.
                request.PartNumber = data.PartIndex + 1;
                // Parts are uploaded one at a time in index order, so partETags ends in
                // part-number order, which the complete request receives unchanged.
                data.PartETags.Add(((dynamic)data.CurrentOssClient).UploadPart(request).PartETag);
            }

            dynamic complete = Activator.CreateInstance(_OSSAssembly.GetType("Aliyun.OSS.CompleteMultipartUploadRequest", true), Config.BucketNamePrivate, _FileKey, _UploadId);
            foreach (dynamic partETag in partETags) {
                complete.PartETags.Add(partETag);
            }
            ((dynamic)_OssClient).CompleteMultipartUpload(complete);
        } catch (Exception ex) {
            Console.WriteLine(string.Format("分片上传失败：{0}", ex.Message));
            return false;
        }
        return true;
    }

    public void Dispose() {
        if (_FileStream != null) {
            _FileStream.Close();
            _FileStream = null;
        }
        if (_Http != null) {
            Module1.ReleaseHttp(_Http);
            // ReleaseHttp runs before FreeHGlobal so the handle is released while its memory is
            // still valid; clearing _Http and _FileStream makes a second Dispose do nothing.
            System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)_Http);
            _Http = null;
        }
    }
}
