using System.Windows.Forms;

public class Config
{
    /// <summary>
    /// OSS static Config
    /// </summary>
    public static int PerPartSize = 5 * 1024 * 1024;
    public static string OSSHostUrl = "http://oss-cn-hangzhou.aliyuncs.com";
    /// <summary>
    /// Static fields initialize in textual order, so HostUrl must stay above the URLs built from
    /// it. Each URL is formatted once, so assigning HostUrl later leaves them unchanged. The
    /// UPLOAD_HOST_URL environment variable, when set, replaces the default address.
    /// </summary>
    public static string HostUrl = System.Environment.GetEnvironmentVariable("UPLOAD_HOST_URL") ?? "http://203.0.113.10/craftsman-master";
    public static string OSSTokenUrl = string.Format("{0}/auth/ossToken/get", HostUrl);
    public static string CreatePersonalMaterialUrl = string.Format("{0}/personalMaterial/create", HostUrl);
    public static string GetPersonalMaterialListUrl = string.Format("{0}/personalMaterial/read/list", HostUrl);
    public static string ConfirmUrl = string.Format("{0}/personalMaterial/confirm", HostUrl);
    public static string GetGroupUrl = string.Format("{0}/folder/read/list", HostUrl);
    public static string CreateGroupUrl = string.Format("{0}/folder/create", HostUrl);
    public static string GetFileListUrl = string.Format("{0}/file/read/list", HostUrl);
    public static string CreateFileUrl = string.Format("{0}/file/create", HostUrl);
    public static string ConfirmFileUrl = string.Format("{0}/file/confirm", HostUrl);
    public static string OSSDllPath = "";
    /// <summary>
    /// Starts empty and is only changed by whoever assigns it.
    /// </summary>
    public static string SessionId = "";
    public static string BucketNamePrivate = "craftsman";
    public static string BucketNamePublic = "craftsman-open";
    public static string ZipFilePath = "";// zip下载目录

}
