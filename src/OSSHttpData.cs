//凭证
public class OSSTokenData
{
    /// <summary>
    /// The private backing fields are not serialized, because DataContractJsonSerializer, given a
    /// type without [DataContract], reads and writes only public read/write members; each public
    /// property's exact name is its JSON key, here and in every class and struct below.
    /// </summary>
    private string _accessKeySecret;
    private string _accessKeyId;
    private string _expiration;
    private string _securityToken;

    /// <summary>
    /// UploadPipline.GetTokenDataBySessionId passes accessKeyId, accessKeySecret and securityToken,
    /// in that order after Config.OSSHostUrl, to the OssClient constructor.
    /// </summary>
    public string accessKeySecret { get { return _accessKeySecret; } set { _accessKeySecret = value; } }
    public string accessKeyId { get { return _accessKeyId; } set { _accessKeyId = value; } }
    /// <summary>
    /// expiration is kept as plain text; nothing in these classes parses it into a date or compares
    /// it with the clock, and GetTokenDataBySessionId does not read it.
    /// </summary>
    public string expiration { get { return _expiration; } set { _expiration = value; } }
    public string securityToken { get { return _securityToken; } set { _securityToken = value; } }
}

//创建个人文件
public class PersonalMaterialData
{
    /// <summary>
    /// When a reply lacks a key, the matching member keeps its default: null for the strings, false
    /// for enable and 0 for category and status, so a 0 can mean either a real zero or a missing
    /// key.
    /// </summary>
    private string _id;
    private bool _enable;
    private string _remark;
    private string _createBy;
    /// <summary>
    /// Times are declared as string, so they stay as the server's text and are never turned into
    /// DateTime here; sorting or comparing them needs parsing first.
    /// </summary>
    private string _createTime;
    private string _updateBy;
    private string _updateTime;
    private string _userId;
    private string _materialName;
    /// <summary>
    /// category is an int here but a string in PersonalMaterial, so copying between the two needs
    /// an explicit conversion, for example 3 becoming "3".
    /// </summary>
    private int _category;
    private int _status;
    private string _introduce;
    private string _versionNo;
    private string _fileKey;
    private string _messageId;
    private string _requestId;
    private string _uploadTime;
    private string _enqueueTime;
    private string _endTime;
    public string id { get { return _id; } set { _id = value; } }
    /// <summary>
    /// enable is the only bool in this class; a missing key reads as false.
    /// </summary>
    public bool enable { get { return _enable; } set { _enable = value; } }
    public string remark { get { return _remark; } set { _remark = value; } }
    public string createBy { get { return _createBy; } set { _createBy = value; } }
    public string createTime { get { return _createTime; } set { _createTime = value; } }
    public string updateBy { get { return _updateBy; } set { _updateBy = value; } }
    public string updateTime { get { return _updateTime; } set { _updateTime = value; } }
    public string userId { get { return _userId; } set { _userId = value; } }
    public string materialName { get { return _materialName; } set { _materialName = value; } }
    public int category { get { return _category; } set { _category = value; } }
    /// <summary>
    /// status is an int like category; its values are not named anywhere in these classes.
    /// </summary>
    public int status { get { return _status; } set { _status = value; } }
    public string introduce { get { return _introduce; } set { _introduce = value; } }
    public string versionNo { get { return _versionNo; } set { _versionNo = value; } }
    public string fileKey { get { return _fileKey; } set { _fileKey = value; } }
    public string messageId { get { return _messageId; } set { _messageId = value; } }
    public string requestId { get { return _requestId; } set { _requestId = value; } }
    public string uploadTime { get { return _uploadTime; } set { _uploadTime = value; } }
    public string enqueueTime { get { return _enqueueTime; } set { _enqueueTime = value; } }
    public string endTime { get { return _endTime; } set { _endTime = value; } }
}

//确认上传完成
public class ConfirmData
{
    /// <summary>
    /// Keys are matched by exact, case-sensitive name, so the mixed casing of maxFIleId,
    /// UE4EditorFileId and PakFileId is part of the format; renaming or recasing a property changes
    /// the key it reads and writes.
    /// </summary>
    private string _maxFIleId;
    private int _rangNum;
    private string _UE4EditorFileId;
    /// <summary>
    /// rangCode is a long while rangNum is an int, so 3,000,000,000 fits rangCode but not rangNum.
    /// </summary>
    private long _rangCode;
    private string _materialId;
    private string _PakFileId;

    public string maxFIleId { get { return _maxFIleId; } set { _maxFIleId = value; } }
    public int rangNum { get { return _rangNum; } set { _rangNum = value; } }
    public string UE4EditorFileId { get { return _UE4EditorFileId; } set { _UE4EditorFileId = value; } }
    public long rangCode { get { return _rangCode; } set { _rangCode = value; } }
    public string materialId { get { return _materialId; } set { _materialId = value; } }
    public string PakFileId { get { return _PakFileId; } set { _PakFileId = value; } }

}
/// <summary>
/// Carries the keys of PersonalMaterialData plus thumbnail, uploadId and convertGroupId; the two
/// classes share no base type, so a change to a common key has to be made in both.
/// </summary>
public class PersonalMaterialCurrentListData
{
    private string _id;
    private bool _enable;
    private string _remark;
    private string _createBy;
    private string _createTime;
    private string _updateBy;
    private string _updateTime;
    private string _userId;
    private string _materialName;
    private int _category;
    private string _thumbnail;
    private int _status;
    private string _introduce;
    private string _versionNo;
    /// <summary>
    /// uploadId appears here and in FileListData, PersonalMaterial and CreateFileParameter, always
    /// as a string under the same key.
    /// </summary>
    private string _uploadId;
    private string _fileKey;
    private string _messageId;
    private string _requestId;
    private string _uploadTime;
    private string _enqueueTime;
    private string _endTime;
    private string _convertGroupId;

    public string id { get { return _id; } set { _id = value; } }
    public bool enable { get { return _enable; } set { _enable = value; } }
    public string remark { get { return _remark; } set { _remark = value; } }
    public string createBy { get { return _createBy; } set { _createBy = value; } }
    public string createTime { get { return _createTime; } set { _createTime = value; } }
    public string updateBy { get { return _updateBy; } set { _updateBy = value; } }
    public string updateTime { get { return _updateTime; } set { _updateTime = value; } }
    public string userId { get { return _userId; } set { _userId = value; } }
    public string materialName { get { return _materialName; } set { _materialName = value; } }
    public int category { get { return _category; } set { _category = value; } }
    /// <summary>
    /// thumbnail is a string key that PersonalMaterial also carries.
    /// </summary>
    public string thumbnail { get { return _thumbnail; } set { _thumbnail = value; } }
    public int status { get { return _status; } set { _status = value; } }
    public string introduce { get { return _introduce; } set { _introduce = value; } }
    public string versionNo { get { return _versionNo; } set { _versionNo = value; } }
    public string uploadId { get { return _uploadId; } set { _uploadId = value; } }
    public string fileKey { get { return _fileKey; } set { _fileKey = value; } }
    public string messageId { get { return _messageId; } set { _messageId = value; } }
    public string requestId { get { return _requestId; } set { _requestId = value; } }
    public string uploadTime { get { return _uploadTime; } set { _uploadTime = value; } }
    public string enqueueTime { get { return _enqueueTime; } set { _enqueueTime = value; } }
    public string endTime { get { return _endTime; } set { _endTime = value; } }
    /// <summary>
    /// Only this class carries convertGroupId; reading the same reply with PersonalMaterialData
    /// drops that key.
    /// </summary>
    public string convertGroupId { get { return _convertGroupId; } set { _convertGroupId = value; } }
}

/// <summary>
/// Paged-list envelope; T is the type read from the list key, for example
/// PersonalMaterialCurrentListData[]. The paging counters are only stored; nothing here checks them
/// against each other or against the length of list.
/// </summary>
public class PersonalMaterialListData<T>
{
    /// <summary>
    /// The counters here are ints, while GroupParameter holds pageNum and pageSize as strings, so
    /// the same page number is written as "2" from GroupParameter and read as 2 here.
    /// </summary>
    private int _pageNum;
    private int _pageSize;
    private int _size;
    private string _orderBy;
    private int _startRow;
    private int _endRow;
    private int _total;
    private int _pages;
    /// <summary>
    /// With T as an array type, a missing list key leaves null and an empty JSON array gives a
    /// zero-length array, so callers must tell these apart before indexing.
    /// </summary>
    private T _list;
    private int _firstPage;
    private int _prePage;
    private int _nextPage;
    private int _lastPage;
    private bool _isFirstPage;
    private bool _isLastPage;
    private bool _hasPreviousPage;
    private bool _hasNextPage;
    private int _navigatePages;
    /// <summary>
    /// Same rule for navigatepageNums: null when absent, zero-length when the reply holds an empty
    /// array.
    /// </summary>
    private int[] _navigatepageNums;
    public int pageNum { get { return _pageNum; } set { _pageNum = value; } }
    public int pageSize { get { return _pageSize; } set { _pageSize = value; } }
    public int size { get { return _size; } set { _size = value; } }
    public string orderBy { get { return _orderBy; } set { _orderBy = value; } }
    public int startRow { get { return _startRow; } set { _startRow = value; } }
    public int endRow { get { return _endRow; } set { _endRow = value; } }
    public int total { get { return _total; } set { _total = value; } }
    public int pages { get { return _pages; } set { _pages = value; } }
    public T list { get { return _list; } set { _list = value; } }
    public int firstPage { get { return _firstPage; } set { _firstPage = value; } }
    public int prePage { get { return _prePage; } set { _prePage = value; } }
    public int nextPage { get { return _nextPage; } set { _nextPage = value; } }
    public int lastPage { get { return _lastPage; } set { _lastPage = value; } }
    public bool isFirstPage { get { return _isFirstPage; } set { _isFirstPage = value; } }
    public bool isLastPage { get { return _isLastPage; } set { _isLastPage = value; } }
    public bool hasPreviousPage { get { return _hasPreviousPage; } set { _hasPreviousPage = value; } }
    public bool hasNextPage { get { return _hasNextPage; } set { _hasNextPage = value; } }
    public int navigatePages { get { return _navigatePages; } set { _navigatePages = value; } }
    public int[] navigatepageNums { get { return _navigatepageNums; } set { _navigatepageNums = value; } }
}

/// <summary>
/// Reads only id and folderName; other keys in a list element are skipped by the serializer rather
/// than raising an error.
/// </summary>
public class ListData
{
    private string _id;
    private string _folderName;
    public string id { get { return _id; } set { _id = value; } }
    public string folderName { get { return _folderName; } set { _folderName = value; } }
}

/// <summary>
/// Every member is a string, ids and times included, and a missing key leaves null.
/// </summary>
public class FileListData
{
    private string _id;
    private string _remark;
    private string _createBy;
    private string _createTime;
    private string _updateBy;
    private string _updateTime;
    private string _fileKey;
    private string _bucket;
    private string _uploadId;
    private string _folderId;
    private string _fileName;
    public string id { get { return _id; } set { _id = value; } }
    public string remark { get { return _remark; } set { _remark = value; } }
    public string createBy { get { return _createBy; } set { _createBy = value; } }
    public string createTime { get { return _createTime; } set { _createTime = value; } }
    public string updateBy { get { return _updateBy; } set { _updateBy = value; } }
    public string updateTime { get { return _updateTime; } set { _updateTime = value; } }
    public string fileKey { get { return _fileKey; } set { _fileKey = value; } }
    public string bucket { get { return _bucket; } set { _bucket = value; } }
    public string uploadId { get { return _uploadId; } set { _uploadId = value; } }
    public string folderId { get { return _folderId; } set { _folderId = value; } }
    public string fileName { get { return _fileName; } set { _fileName = value; } }
}

/// <summary>
/// Same members and keys as PersonalMaterialListData, so either can read the same paged reply.
/// </summary>
public class GroupData<T>
{
    /// <summary>
    /// The counters follow the same ints-and-defaults rules as PersonalMaterialListData: a missing
    /// key reads as 0 or false.
    /// </summary>
    private int _pageNum;
    private int _pageSize;
    private int _size;
    private string _orderBy;
    private int _startRow;
    private int _endRow;
    private int _total;
    private int _pages;
    /// <summary>
    /// _list follows the same rules as in PersonalMaterialListData: null when the key is missing,
    /// zero-length for an empty array.
    /// </summary>
    private T _list;
    private int _firstPage;
    private int _prePage;
    private int _nextPage;
    private int _lastPage;
    private bool _isFirstPage;
    private bool _isLastPage;
    private bool _hasPreviousPage;
    private bool _hasNextPage;
    private int _navigatePages;
    private int[] _navigatepageNums;
    public int pageNum { get { return _pageNum; } set { _pageNum = value; } }
    public int pageSize { get { return _pageSize; } set { _pageSize = value; } }
    public int size { get { return _size; } set { _size = value; } }
    public string orderBy { get { return _orderBy; } set { _orderBy = value; } }
    public int startRow { get { return _startRow; } set { _startRow = value; } }
    public int endRow { get { return _endRow; } set { _endRow = value; } }
    public int total { get { return _total; } set { _total = value; } }
    public int pages { get { return _pages; } set { _pages = value; } }
    public T list { get { return _list; } set { _list = value; } }
    public int firstPage { get { return _firstPage; } set { _firstPage = value; } }
    public int prePage { get { return _prePage; } set { _prePage = value; } }
    public int nextPage { get { return _nextPage; } set { _nextPage = value; } }
    public int lastPage { get { return _lastPage; } set { _lastPage = value; } }
    public bool isFirstPage { get { return _isFirstPage; } set { _isFirstPage = value; } }
    public bool isLastPage { get { return _isLastPage; } set { _isLastPage = value; } }
    public bool hasPreviousPage { get { return _hasPreviousPage; } set { _hasPreviousPage = value; } }
    public bool hasNextPage { get { return _hasNextPage; } set { _hasNextPage = value; } }
    public int navigatePages { get { return _navigatePages; } set { _navigatePages = value; } }
    public int[] navigatepageNums { get { return _navigatepageNums; } set { _navigatepageNums = value; } }
}


/// <summary>
/// Envelope around a payload type, for example StandMessage&lt;GroupData&lt;ListData[]&gt;&gt;;
/// nothing here tests code, and data keeps its default, null for class types, when the key is
/// absent, so it should be checked before use.
/// </summary>
public class StandMessage<T>
{
    private T _data;
    /// <summary>
    /// code reads as 0 when the key is missing, the same as a sent 0.
    /// </summary>
    private int _code;
    private string _errMsg;
    private string _timestamp;
    public T data { get { return _data; } set { _data = value; } }
    /// <summary>
    /// 状态码
    /// </summary>
    public int code { get { return _code; } set { _code = value; } }
    /// <summary>
    /// 错误提示信息，可能返回null
    /// </summary>
    public string errMsg { get { return _errMsg; } set { _errMsg = value; } }

    /// <summary>
    /// timestamp is stored as text, not as a number or DateTime, whatever form it takes in the
    /// reply.
    /// </summary>
    public string timestamp { get { return _timestamp; } set { _timestamp = value; } }
}

/// <summary>
/// The handle Module1 takes as Http*: InitHttp hands it back and ReleaseHttp frees nothing, so it
/// holds no state.
/// </summary>
public struct Http
{
}

//创建个人素材参数
public struct PersonalMaterial
{
    /// <summary>
    /// A struct, so assignment and argument passing copy it; setting a property on a copy leaves
    /// the original unchanged. Every member is a string, category included, and a default instance
    /// serializes each as null.
    /// </summary>
    private string _materialName;
    private string _category;
    private string _introduce;
    private string _versionNo;
    private string _fileKey;
    private string _uploadId;
    private string _thumbnail;

    public string materialName { get { return _materialName; } set { _materialName = value; } }
    public string category { get { return _category; } set { _category = value; } }
    public string introduce { get { return _introduce; } set { _introduce = value; } }
    public string versionNo { get { return _versionNo; } set { _versionNo = value; } }
    public string fileKey { get { return _fileKey; } set { _fileKey = value; } }
    public string uploadId { get { return _uploadId; } set { _uploadId = value; } }
    public string thumbnail { get { return _thumbnail; } set { _thumbnail = value; } }
}

//确认个人素材参数
public struct MaterialId
{
    /// <summary>
    /// One key, materialId, the same name and type ConfirmData uses, so a value can move from one
    /// to the other without renaming.
    /// </summary>
    private string _materialId;

    public string materialId { get { return _materialId; } set { _materialId = value; } }
}

//分组列表参数
public struct GroupParameter
{
    /// <summary>
    /// pageNum and pageSize are strings, so serializing gives "pageNum":"1" rather than
    /// "pageNum":1, unlike the int counters in GroupData.
    /// </summary>
    private string _folderName;
    private string _pageNum;
    private string _pageSize;
    private string _orderBy;

    public string folderName { get { return _folderName; } set { _folderName = value; } }
    public string pageNum { get { return _pageNum; } set { _pageNum = value; } }
    public string pageSize { get { return _pageSize; } set { _pageSize = value; } }
    public string orderBy { get { return _orderBy; } set { _orderBy = value; } }
}

//创建分组参数
public struct CreateGroupParameter
{
    /// <summary>
    /// A single key, folderName, also present in GroupParameter and ListData.
    /// </summary>
    private string _folderName;

    public string folderName { get { return _folderName; } set { _folderName = value; } }
}

//创建文件参数
public struct CreateFileParameter
{
    /// <summary>
    /// fileSize is a string, so a length taken from FileStream.Length, a long, has to be converted
    /// first, for example 1048576 becoming "1048576".
    /// </summary>
    private string _fileName;
    private string _fileKey;
    private string _fileSize;
    private string _fileType;
    /// <summary>
    /// folderId is a string, the same type as ListData.id, so an id read there can be copied in
    /// unchanged.
    /// </summary>
    private string _folderId;
    private string _uploadId;

    public string fileName { get { return _fileName; } set { _fileName = value; } }
    public string fileKey { get { return _fileKey; } set { _fileKey = value; } }
    public string fileSize { get { return _fileSize; } set { _fileSize = value; } }
    public string fileType { get { return _fileType; } set { _fileType = value; } }
    public string folderId { get { return _folderId; } set { _folderId = value; } }
    public string uploadId { get { return _uploadId; } set { _uploadId = value; } }
}

//确认文件上传参数
public struct ConfirmUploadParameter
{
    /// <summary>
    /// Only fileId; ConfirmData uses separate ids such as maxFIleId and PakFileId instead.
    /// </summary>
    private string _fileId;

    public string fileId { get { return _fileId; } set { _fileId = value; } }
}
