using System;
using System.IO;

/// <summary>
/// The steps of a package upload into a group, called in order by Module1.StartOSSUploadPak.
/// </summary>
public unsafe class PakUploadPipline : UploadPipline
{
    /// <summary>
    /// The worker Module1.UploadPak starts and spins on until the worker clears it; volatile so
    /// that the spinning thread sees it cleared.
    /// </summary>
    public static volatile System.Threading.Thread UploadThread;
    private UploadIdFileId _UploadIdFileId;

    public bool CreatePakFile(string PakName, string GroupId) {
        if (!InitiateUpload()) {
            return false;
        }
        CreateFileParameter file = new CreateFileParameter();
        file.fileName = PakName;
        file.fileKey = _FileKey;
        file.fileSize = _FileStream.Length.ToString();
        file.fileType = Path.GetExtension(_FileStream.Name).TrimStart('.');
        file.folderId = GroupId;
        file.uploadId = _UploadId;
        FileListData data = Module1.CreateFile(_Http, Config.CreateFileUrl, file);
        if (data == null) {
            return false;
        }
        _UploadIdFileId = new UploadIdFileId();
        _UploadIdFileId.UploadId = _UploadId;
        _UploadIdFileId.FileId = data.id;
        return true;
    }

    public bool UploadPak() {
        return UploadParts();
    }

    public bool CheckConfrim() {
        ConfirmUploadParameter parameter = new ConfirmUploadParameter();
        parameter.fileId = _UploadIdFileId.FileId;
        try {
            return Module1.ConfirmUpload(_Http, Config.ConfirmFileUrl, parameter);
        } catch (Exception ex) {
            Console.WriteLine(string.Format("解析数据出错：{0}", ex.Message));
            return false;
        }
    }
}
