using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

/// <summary>
/// State handed to one part upload. The OSS client and its assembly are held as Assembly and
/// Object, so any call on them goes through reflection or dynamic binding.
/// </summary>
public class UploadPartData
{
    private string _BucketName;
    private string _Key;
    private FileStream _FileStream;
    private int _TempSize;
    private int _i;
    private int _PartCount;
    private List<Object> _PartETags;
    private int _PerPartSize;
    /// <summary>
    /// FileSize and SkipBytes are int, so they hold at most 2,147,483,647 bytes, about 409 parts of
    /// 5 MiB.
    /// </summary>
    private int _FileSize;
    private int _SkipBytes;
    private Assembly _OSSAssembly;
    private Object _CurrentOssClient;

    public string BucketName { get { return _BucketName; } set { _BucketName = value; } }
    public string Key { get { return _Key; } set { _Key = value; } }
    public FileStream FileStream { get { return _FileStream; } set { _FileStream = value; } }
    public int TempSize { get { return _TempSize; } set { _TempSize = value; } }
    public int i { get { return _i; } set { _i = value; } }
    public int PartCount { get { return _PartCount; } set { _PartCount = value; } }
    /// <summary>
    /// Entries are untyped, so nothing here checks what is added.
    /// </summary>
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
