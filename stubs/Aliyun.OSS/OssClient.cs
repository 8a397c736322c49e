// Stand-in for the OSS SDK (Aliyun.OSS.dll), which no package registry serves, and for the object
// storage behind it. It has only the members the upload module calls, under the SDK's public names
// and shapes, so the real DLL can take its place. Objects are files under the folder that the
// OSS_STUB_ROOT environment variable names (default: oss-stub in the temp folder), at bucket/key;
// a multipart upload keeps its parts under .multipart/<upload id> until it is completed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly string _root;

        /// <summary>
        /// The endpoint is ignored in this stub, and nothing talks to the OSS service; the SDK
        /// client sends its requests to that endpoint.
        /// </summary>
        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, string securityToken)
        {
            if (string.IsNullOrEmpty(accessKeyId) || string.IsNullOrEmpty(accessKeySecret) || string.IsNullOrEmpty(securityToken))
            {
                throw new ArgumentException("accessKeyId, accessKeySecret and securityToken must not be empty");
            }
            _root = Environment.GetEnvironmentVariable("OSS_STUB_ROOT") ?? Path.Combine(Path.GetTempPath(), "oss-stub");
        }

        /// <summary>
        /// Writes the object to a local file, replacing any earlier one, instead of sending it to
        /// the service.
        /// </summary>
        public PutObjectResult PutObject(string bucketName, string key, Stream content)
        {
            using (FileStream file = File.Create(ObjectPath(bucketName, key)))
            {
                content.CopyTo(file);
            }
            return new PutObjectResult();
        }

        public InitiateMultipartUploadResult InitiateMultipartUpload(InitiateMultipartUploadRequest request)
        {
            string uploadId = Guid.NewGuid().ToString("N");
            string folder = Directory.CreateDirectory(Path.Combine(_root, ".multipart", uploadId)).FullName;
            File.WriteAllText(Path.Combine(folder, "target"), request.BucketName + "/" + request.Key);
            return new InitiateMultipartUploadResult(uploadId);
        }

        public UploadPartResult UploadPart(UploadPartRequest request)
        {
            string folder = UploadFolder(request.BucketName, request.Key, request.UploadId);
            if (request.PartNumber == null || request.PartNumber < 1 || request.PartNumber > 10000 || request.PartSize == null || request.PartSize < 0)
            {
                throw new ArgumentException("PartNumber must be 1 to 10000 and PartSize set");
            }
            byte[] part = new byte[request.PartSize.Value];
            int read = 0;
            while (read < part.Length)
            {
                int count = request.InputStream.Read(part, read, part.Length - read);
                if (count == 0)
                {
                    throw new IOException("the stream ended before PartSize bytes were read");
                }
                read += count;
            }
            File.WriteAllBytes(Path.Combine(folder, request.PartNumber.ToString()), part);
            return new UploadPartResult(new PartETag(request.PartNumber.Value, Md5(part)));
        }

        public CompleteMultipartUploadResult CompleteMultipartUpload(CompleteMultipartUploadRequest request)
        {
            string folder = UploadFolder(request.BucketName, request.Key, request.UploadId);
            List<byte[]> parts = new List<byte[]>();
            foreach (PartETag partETag in request.PartETags)
            {
                string partPath = Path.Combine(folder, partETag.PartNumber.ToString());
                if (!File.Exists(partPath))
                {
                    throw new InvalidOperationException("part " + partETag.PartNumber + " was not uploaded");
                }
                byte[] part = File.ReadAllBytes(partPath);
                if (Md5(part) != partETag.ETag)
                {
                    throw new InvalidOperationException("part " + partETag.PartNumber + " does not match its ETag");
                }
                parts.Add(part);
            }
            using (FileStream file = File.Create(ObjectPath(request.BucketName, request.Key)))
            {
                foreach (byte[] part in parts)
                {
                    file.Write(part, 0, part.Length);
                }
            }
            Directory.Delete(folder, true);
            return new CompleteMultipartUploadResult();
        }

        private string ObjectPath(string bucketName, string key)
        {
            string path = Path.Combine(_root, bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        private string UploadFolder(string bucketName, string key, string uploadId)
        {
            string target = Path.Combine(_root, ".multipart", uploadId ?? "", "target");
            if (string.IsNullOrEmpty(uploadId) || !File.Exists(target) || File.ReadAllText(target) != bucketName + "/" + key)
            {
                throw new InvalidOperationException("no such upload: " + uploadId);
            }
            return Path.GetDirectoryName(target);
        }

        private static string Md5(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "");
            }
        }
    }

    public class InitiateMultipartUploadRequest
    {
        public InitiateMultipartUploadRequest(string bucketName, string key)
        {
            BucketName = bucketName;
            Key = key;
        }

        public string BucketName { get; set; }
        public string Key { get; set; }
    }

    public class UploadPartRequest
    {
        public UploadPartRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }

        public string BucketName { get; set; }
        public string Key { get; set; }
        public string UploadId { get; set; }
        public Stream InputStream { get; set; }
        public long? PartSize { get; set; }
        public int? PartNumber { get; set; }
    }

    public class CompleteMultipartUploadRequest
    {
        public CompleteMultipartUploadRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
            PartETags = new List<PartETag>();
        }

        public string BucketName { get; set; }
        public string Key { get; set; }
        public string UploadId { get; set; }
        public IList<PartETag> PartETags { get; private set; }
    }

    public class PartETag
    {
        public PartETag(int partNumber, string eTag)
        {
            PartNumber = partNumber;
            ETag = eTag;
        }

        public int PartNumber { get; set; }
        public string ETag { get; set; }
    }

    /// <summary>
    /// Empty in this stub, whereas the SDK's result carries the object's ETag and other response
    /// data.
    /// </summary>
    public class PutObjectResult
    {
    }

    public class InitiateMultipartUploadResult
    {
        public InitiateMultipartUploadResult(string uploadId)
        {
            UploadId = uploadId;
        }

        public string UploadId { get; private set; }
    }

    public class UploadPartResult
    {
        public UploadPartResult(PartETag partETag)
        {
            PartETag = partETag;
        }

        public PartETag PartETag { get; private set; }
    }

    /// <summary>
    /// Also empty here, unlike the SDK's result, which reports the completed object's bucket, key
    /// and ETag.
    /// </summary>
    public class CompleteMultipartUploadResult
    {
    }
}
