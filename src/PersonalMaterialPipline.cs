/*
 * Runs the steps of a material upload, which share state through the two fields. UploadThumbnail
 * stores the thumbnail as one object and keeps its key. CreatePersonalMaterial starts the
 * multipart upload of the stream set up earlier and posts a record carrying the file key, the
 * upload id and that thumbnail key; it keeps the returned id. UploadZip sends the parts, and
 * CheckConfrim posts the kept id to confirm the record.
 */
using System;
using System.IO;

/// <summary>
/// The steps of a personal material upload, called in order by Module1.StartOSSUpload: the
/// thumbnail goes into the public bucket, the zip into the private bucket.
/// </summary>
public unsafe class PersonalMaterialPipline : UploadPipline
{
    private string _Thumbnail;
    private string _MaterialId;

    public bool UploadThumbnail(string ThumbnailFilePath) {
        try {
            using (FileStream stream = new FileStream(ThumbnailFilePath, FileMode.Open, FileAccess.Read)) {
                string key = KeyOf(stream);
                // A null key ends the step before anything is stored, and the caller sees false.
                if (key == null) {
                    return false;
                }
                ((dynamic)_OssClient).PutObject(Config.BucketNamePublic, key, stream);
                _Thumbnail = key;
            }
        } catch (Exception ex) {
            Console.WriteLine(string.Format("缩略图上传失败：{0}", ex.Message));
            return false;
        }
        return true;
    }

    public bool CreatePersonalMaterial(string MaterialName, string Category, string Introduce, string VersionNo) {
        if (!InitiateUpload()) {
            return false;
        }
        PersonalMaterial material = new PersonalMaterial();
        material.materialName = MaterialName;
        material.category = Category;
        material.introduce = Introduce;
        material.versionNo = VersionNo;
        material.fileKey = _FileKey;
        material.uploadId = _UploadId;
        // Stays null when UploadThumbnail was skipped or failed.
        material.thumbnail = _Thumbnail;
        PersonalMaterialData data = Module1.CreatePersonalMaterial(_Http, Config.CreatePersonalMaterialUrl, material);
        if (data == null) {
            return false;
        }
        _MaterialId = data.id;
        return true;
    }

    public bool UploadZip() {
        return UploadParts();
    }

    public bool CheckConfrim() {
        MaterialId materialId = new MaterialId();
        materialId.materialId = _MaterialId;
        // Any non-null answer from the backend counts as confirmed.
        return Module1.ConfirmMaterial(_Http, Config.ConfirmUrl, materialId) != null;
    }
}
