/// <summary>
/// Drives uploads of files and form data to a web service for native callers, which pass in
/// null-terminated byte strings. SetData stores the session id that every request sends as a
/// cookie, so it must run before any upload. The upload entry points check inputs and then start a
/// worker thread. That thread runs a pipeline object step by step, and the steps call the
/// Get/Create/Confirm helpers here. Each helper builds multipart fields with BuildFormField, posts
/// them through PostForm, and unwraps the JSON reply, treating code 1 as success and null as
/// failure.
/// </summary>
internal class Module1 {
	/// <summary>
	/// Hashes the whole stream with MD5 and returns it as lowercase hex, two characters per byte,
	/// so the 16-byte digest gives 32 characters. A failure is logged and yields an empty string
	/// instead of throwing.
	/// </summary>
	internal static string GetFileMd5(System.IO.FileStream FileStream) {
		int index;
		System.Text.StringBuilder builder;
		byte[] hash;
		string md5 = null;
		System.Security.Cryptography.MD5 provider = null;

		hash = null;
		builder = null;
		md5 = string.Empty;
		try {
			provider = new System.Security.Cryptography.MD5CryptoServiceProvider();
			hash = provider.ComputeHash(FileStream);
			builder = new System.Text.StringBuilder();
			index = 0;

			while (index < hash.Length) {
				byte value = hash[index];
				// "x2" pads each byte to two digits, e.g. 10 becomes "0a", which keeps the string
				// a fixed 32 characters.
				builder.Append(value.ToString("x2"));
				index = index + 1;
			}

			md5 = builder.ToString();
		} catch (System.Exception ex) {
			System.Console.WriteLine(string.Format("无法获取MD5值：{0}", ex.Message));
		} finally {
			if (provider != null) {
				provider.Dispose();
			}
		}

		// ComputeHash reads the stream to its end, so the position is reset here to let the caller
		// read the same stream again from the start.
		FileStream.Position = 0L;
		return md5;
	}

	internal static unsafe Http* InitHttp(Http* http) {
		return http;
	}

	internal static unsafe void ReleaseHttp(Http* http) {
	}

	/// <summary>
	/// Sends a POST with no body (null field list) and returns the token payload, or null if the
	/// call or parsing fails.
	/// </summary>
	internal static unsafe OSSTokenData GetOSSToken(Http* http, string Url) {
		return RequestOSSTokenData(http, Url, null);
	}

	/// <summary>
	/// The boxed value must be a PersonalMaterial, or the casts throw. Its seven properties each
	/// become one multipart field. A null property value is formatted as an empty field value.
	/// </summary>
	internal static unsafe PersonalMaterialData CreatePersonalMaterial(Http* http, string Url, System.ValueType TempPersonalMaterial) {
		System.Collections.Generic.List<byte[]> fields = new System.Collections.Generic.List<byte[]>();

		byte[] thumbnailField, uploadIdField, fileKeyField, versionNoField, introduceField, categoryField;
		
		byte[] materialNameField = BuildFormField(http, "materialName", ((PersonalMaterial)TempPersonalMaterial).materialName);
		fields.Add(materialNameField);

		categoryField = BuildFormField(http, "category", ((PersonalMaterial)TempPersonalMaterial).category);
		fields.Add(categoryField);

		introduceField = BuildFormField(http, "introduce", ((PersonalMaterial)TempPersonalMaterial).introduce);
		fields.Add(introduceField);

		versionNoField = BuildFormField(http, "versionNo", ((PersonalMaterial)TempPersonalMaterial).versionNo);
		fields.Add(versionNoField);

		fileKeyField = BuildFormField(http, "fileKey", ((PersonalMaterial)TempPersonalMaterial).fileKey);
		fields.Add(fileKeyField);

		uploadIdField = BuildFormField(http, "uploadId", ((PersonalMaterial)TempPersonalMaterial).uploadId);
		fields.Add(uploadIdField);

		thumbnailField = BuildFormField(http, "thumbnail", ((PersonalMaterial)TempPersonalMaterial).thumbnail);
		fields.Add(thumbnailField);

		return RequestPersonalMaterialData(http, Url, fields);
	}

	/// <summary>
	/// Posts one materialId field taken from a boxed MaterialId and returns the reply data, or null
	/// on failure.
	/// </summary>
	internal static unsafe ConfirmData ConfirmMaterial(Http* http, string Url, System.ValueType TempMaterialId) {
		System.Collections.Generic.List<byte[]> fields = new System.Collections.Generic.List<byte[]>();

		byte[] materialIdField = BuildFormField(http, "materialId", ((MaterialId)TempMaterialId).materialId);
		fields.Add(materialIdField);

		return RequestConfirmData(http, Url, fields);
	}

	internal static unsafe PersonalMaterialListData<System.Collections.Generic.List<PersonalMaterialCurrentListData>> GetPersonalMaterialList(Http* http, string Url, string TempFileKey) {
		System.Collections.Generic.List<byte[]> fields = new System.Collections.Generic.List<byte[]>();

		byte[] fileKeyField = BuildFormField(http, "fileKey", TempFileKey);
		fields.Add(fileKeyField);

		return RequestPersonalMaterialListData(http, Url, fields);
	}

	/// <summary>
	/// A null parameter leaves fields null, so PostForm sends the POST with no body. Otherwise the
	/// four paging fields of the boxed GroupParameter are sent. Only the inner list is returned,
	/// and null is returned when the request fails.
	/// </summary>
	internal static unsafe System.Collections.Generic.List<ListData> GetGroupList(Http* http, string Url, System.ValueType TempGetGroupParameter) {
		System.Collections.Generic.List<byte[]> fields = null;
		GroupData<System.Collections.Generic.List<ListData>> groupData;

		if (TempGetGroupParameter != null) {
			fields = new System.Collections.Generic.List<byte[]>();

			byte[] orderByField, pageSizeField, pageNumField;
			
			byte[] folderNameField = BuildFormField(http, "folderName", ((GroupParameter)TempGetGroupParameter).folderName);
			fields.Add(folderNameField);

			pageNumField = BuildFormField(http, "pageNum", ((GroupParameter)TempGetGroupParameter).pageNum);
			fields.Add(pageNumField);

			pageSizeField = BuildFormField(http, "pageSize", ((GroupParameter)TempGetGroupParameter).pageSize);
			fields.Add(pageSizeField);

			orderByField = BuildFormField(http, "orderBy", ((GroupParameter)TempGetGroupParameter).orderBy);
			fields.Add(orderByField);
		}

		groupData = RequestGroupData(http, Url, fields);
		if (groupData != null) {
			return groupData.list;
		}

		return null;
	}

	/// <summary>
	/// As with GetGroupList, a null parameter sends an empty POST; otherwise only folderName is
	/// sent.
	/// </summary>
	internal static unsafe ListData CreateGroup(Http* http, string Url, System.ValueType TempCreateGroupParameter) {
		System.Collections.Generic.List<byte[]> fields = null;

		if (TempCreateGroupParameter != null) {
			fields = new System.Collections.Generic.List<byte[]>();

			byte[] folderNameField = BuildFormField(http, "folderName", ((CreateGroupParameter)TempCreateGroupParameter).folderName);
			fields.Add(folderNameField);
		}
		
		return RequestListData(http, Url, fields);
	}

	internal static unsafe GroupData<System.Collections.Generic.List<FileListData>> GetFileList(Http* http, string Url, string TempFileKey) {
		System.Collections.Generic.List<byte[]> fields = new System.Collections.Generic.List<byte[]>();

		byte[] fileKeyField = BuildFormField(http, "fileKey", TempFileKey);
		fields.Add(fileKeyField);

		return RequestFileGroupData(http, Url, fields);
	}

	/// <summary>
	/// Sends the six fields of a boxed CreateFileParameter in a fixed order and returns the created
	/// file record, or null.
	/// </summary>
	internal static unsafe FileListData CreateFile(Http* http, string Url, System.ValueType TempCreateFileParameter) {
		System.Collections.Generic.List<byte[]> fields = new System.Collections.Generic.List<byte[]>();

		byte[] uploadIdField, folderIdField, fileTypeField, fileSizeField, fileKeyField;
		
		byte[] fileNameField = BuildFormField(http, "fileName", ((CreateFileParameter)TempCreateFileParameter).fileName);
		fields.Add(fileNameField);

		fileKeyField = BuildFormField(http, "fileKey", ((CreateFileParameter)TempCreateFileParameter).fileKey);
		fields.Add(fileKeyField);

		fileSizeField = BuildFormField(http, "fileSize", ((CreateFileParameter)TempCreateFileParameter).fileSize);
		fields.Add(fileSizeField);

		fileTypeField = BuildFormField(http, "fileType", ((CreateFileParameter)TempCreateFileParameter).fileType);
		fields.Add(fileTypeField);

		folderIdField = BuildFormField(http, "folderId", ((CreateFileParameter)TempCreateFileParameter).folderId);
		fields.Add(folderIdField);

		uploadIdField = BuildFormField(http, "uploadId", ((CreateFileParameter)TempCreateFileParameter).uploadId);
		fields.Add(uploadIdField);

		return RequestFileListData(http, Url, fields);
	}

	/// <summary>
	/// Success means the server replied with code 1. Unlike the Request* helpers, this parses the
	/// reply directly and shows no message box when the code is not 1.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ConfirmUpload(Http* http, string Url, System.ValueType TempConfirmUploadParameter) {
		System.Collections.Generic.List<byte[]> fields = new System.Collections.Generic.List<byte[]>();

		byte[] fileIdField = BuildFormField(http, "fileId", ((ConfirmUploadParameter)TempConfirmUploadParameter).fileId);
		fields.Add(fileIdField);

		return ParseJson.Parse<StandMessage<string>>(PostForm(http, Url, Config.SessionId, fields)).code == 1;
	}

	/// <summary>
	/// Posts to Url and returns the response body as UTF-8 text. Any exception is logged and turns
	/// into an empty string. With a field list, the body is multipart: each field is preceded by
	/// "--boundary\r\n", and the list ends with "--boundary--". A null list sends the POST with no
	/// body.
	/// </summary>
	internal static unsafe string PostForm(Http* http, string Url, string Jsessionid, System.Collections.Generic.List<byte[]> BytesList) {
		System.Net.HttpWebRequest request;
		System.IO.Stream requestStream;
		string boundary;
		System.IO.StreamReader reader;
		System.Net.WebResponse response;
		byte[] field, endBoundaryBytes, boundaryBytes;
		string responseText = null;

		request = null;
		boundary = null;
		boundaryBytes = null;
		endBoundaryBytes = null;
		requestStream = null;
		field = null;
		response = null;
		reader = null;

		responseText = string.Empty;
		try {
			request = System.Net.WebRequest.Create(Url) as System.Net.HttpWebRequest;
			request.Accept = "application/json, */*";
			// The session cookie is only added when an id was given, so requests made before
			// SetData carry no cookie when the id is empty.
			if (Jsessionid != string.Empty) {
				request.Headers.Add("cookie", "SESSION=" + Jsessionid);
			}

			request.Method = "POST";
			// The timeout is in milliseconds, so requests that take longer than 5 seconds fail and
			// return an empty string.
			request.Timeout = 5000;
			if (BytesList != null) {
				System.Collections.Generic.List<byte[]>.Enumerator enumerator;
				// The boundary is the current tick count in hex. This makes it unlikely to appear
				// inside a field value, which would split the body wrongly.
				boundary = System.DateTime.Now.Ticks.ToString("X");
				request.ContentType = "multipart/form-data;charset=utf-8;boundary=" + boundary;
				request.Accept = "*/*";
				boundaryBytes = System.Text.Encoding.UTF8.GetBytes("--" + boundary + "\r\n");
				endBoundaryBytes = System.Text.Encoding.UTF8.GetBytes("--" + boundary + "--");
				requestStream = request.GetRequestStream();
				enumerator = BytesList.GetEnumerator();

				while (enumerator.MoveNext()) {
					field = enumerator.Current;
					// Each field from BuildFormField already ends in "\r\n". That ending separates
					// it from the next boundary line written on the following loop pass.
					requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
					requestStream.Write(field, 0, field.Length);
				}

				requestStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
				// The request stream has to be closed before GetResponse sends the body. The
				// finally block may close it a second time.
				requestStream.Close();
			}

			response = request.GetResponse();
			reader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
			responseText = reader.ReadToEnd();
		} catch (System.Exception ex) {
			System.Console.WriteLine(string.Format("请求数据出错：{0}", ex.Message));
		} finally {
			if (requestStream != null) {
				requestStream.Close();
			}

			if (reader != null) {
				reader.Close();
			}

			if (response != null) {
				response.Close();
			}
		}

		return responseText;
	}

	/// <summary>
	/// Turns one name/value pair into the headers and value of a multipart part. For example,
	/// ("fileKey", "abc") becomes Content-Disposition: form-data; name="fileKey", then a blank
	/// line, then abc, with the whole part ending in CRLF. The value is not escaped.
	/// </summary>
	internal static unsafe byte[] BuildFormField(Http* http, string Param, string Value) {
		System.Text.StringBuilder builder = new System.Text.StringBuilder(string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n", Param, Value));
		return System.Text.Encoding.UTF8.GetBytes(builder.ToString());
	}

	/// <summary>
	/// Shares its pattern with the other Request* helpers: post, parse into StandMessage, and
	/// return data only when code is 1. A code other than 1 shows the code and errMsg in a message
	/// box. A parse failure or a null message is caught and logged, and all failures return null.
	/// </summary>
	internal static unsafe OSSTokenData RequestOSSTokenData(Http* http, string Url, System.Collections.Generic.List<byte[]> BytesList) {
		StandMessage<OSSTokenData> message;
		OSSTokenData data;
		string response = null;

		message = null;
		data = null;
		try {
			response = PostForm(http, Url, Config.SessionId, BytesList);
			message = ParseJson.Parse<StandMessage<OSSTokenData>>(response);
			if (message.code != 1) {
				System.Windows.Forms.MessageBox.Show("code:" + message.code + "\nerrMsg:" + message.errMsg);
			} else {
				data = message.data;
			}
		} catch (System.Exception ex) {
			System.Console.WriteLine(string.Format("解析数据出错：{0}", ex.Message));
		}

		return data;
	}

	internal static unsafe PersonalMaterialData RequestPersonalMaterialData(Http* http, string Url, System.Collections.Generic.List<byte[]> BytesList) {
		StandMessage<PersonalMaterialData> message;
		PersonalMaterialData data;
		string response = null;

		message = null;
		data = null;

		try {
			response = PostForm(http, Url, Config.SessionId, BytesList);
			message = ParseJson.Parse<StandMessage<PersonalMaterialData>>(response);
			if (message.code != 1) {
				System.Windows.Forms.MessageBox.Show("code:" + message.code + "\nerrMsg:" + message.errMsg);
			} else {
				data = message.data;
			}
		} catch (System.Exception ex) {
			System.Console.WriteLine(string.Format("解析数据出错：{0}", ex.Message));
		}

		return data;
	}

	internal static unsafe ConfirmData RequestConfirmData(Http* http, string Url, System.Collections.Generic.List<byte[]> BytesList) {
		StandMessage<ConfirmData> message;
		ConfirmData data;
		string response = null;

		message = null;
		data = null;

		try {
			response = PostForm(http, Url, Config.SessionId, BytesList);
			message = ParseJson.Parse<StandMessage<ConfirmData>>(response);
			if (message.code != 1) {
				System.Windows.Forms.MessageBox.Show("code:" + message.code + "\nerrMsg:" + message.errMsg);
			} else {
				data = message.data;
			}
		} catch (System.Exception ex) {
			System.Console.WriteLine(string.Format("解析数据出错：{0}", ex.Message));
		}

		return data;
	}

	internal static unsafe PersonalMaterialListData<System.Collections.Generic.List<PersonalMaterialCurrentListData>> RequestPersonalMaterialListData(Http* http, string Url, System.Collections.Generic.List<byte[]> BytesList) {
		StandMessage<PersonalMaterialListData<System.Collections.Generic.List<PersonalMaterialCurrentListData>>> message;
		PersonalMaterialListData<System.Collections.Generic.List<PersonalMaterialCurrentListData>> data;
		string response = null;

		message = null;
		data = null;

		try {
			response = PostForm(http, Url, Config.SessionId, BytesList);
			message = ParseJson.Parse<StandMessage<PersonalMaterialListData<System.Collections.Generic.List<PersonalMaterialCurrentListData>>>>(response);
			if (message.code != 1) {
				System.Windows.Forms.MessageBox.Show("code:" + message.code + "\nerrMsg:" + message.errMsg);
			} else {
				data = message.data;
			}
		} catch (System.Exception ex) {
			System.Console.WriteLine(string.Format("解析数据出错：{0}", ex.Message));
		}

		return data;
	}

	internal static unsafe GroupData<System.Collections.Generic.List<ListData>> RequestGroupData(Http* http, string Url, System.Collections.Generic.List<byte[]> BytesList) {
		StandMessage<GroupData<System.Collections.Generic.List<ListData>>> message;
		GroupData<System.Collections.Generic.List<ListData>> data;
		string response = null;

		message = null;
		data = null;

		try {
			response = PostForm(http, Url, Config.SessionId, BytesList);
			message = ParseJson.Parse<StandMessage<GroupData<System.Collections.Generic.List<ListData>>>>(response);
			if (message.code != 1) {
				System.Windows.Forms.MessageBox.Show("code:" + message.code + "\nerrMsg:" + message.errMsg);
			} else {
				data = message.data;
			}
		} catch (System.Exception ex) {
			System.Console.WriteLine(string.Format("解析数据出错：{0}", ex.Message));
		}

		return data;
	}

	internal static unsafe ListData RequestListData(Http* http, string Url, System.Collections.Generic.List<byte[]> BytesList) {
		StandMessage<ListData> message;
		ListData data;
		string response = null;

		message = null;
		data = null;

		try {
			response = PostForm(http, Url, Config.SessionId, BytesList);
			message = ParseJson.Parse<StandMessage<ListData>>(response);
			if (message.code != 1) {
				System.Windows.Forms.MessageBox.Show("code:" + message.code + "\nerrMsg:" + message.errMsg);
			} else {
				data = message.data;
			}
		} catch (System.Exception ex) {
			System.Console.WriteLine(string.Format("解析数据出错：{0}", ex.Message));
		}

		return data;
	}

	internal static unsafe GroupData<System.Collections.Generic.List<FileListData>> RequestFileGroupData(Http* http, string Url, System.Collections.Generic.List<byte[]> BytesList) {
		StandMessage<GroupData<System.Collections.Generic.List<FileListData>>> message;
		GroupData<System.Collections.Generic.List<FileListData>> data;
		string response = null;

		message = null;
		data = null;

		try {
			response = PostForm(http, Url, Config.SessionId, BytesList);
			message = ParseJson.Parse<StandMessage<GroupData<System.Collections.Generic.List<FileListData>>>>(response);
			if (message.code != 1) {
				System.Windows.Forms.MessageBox.Show("code:" + message.code + "\nerrMsg:" + message.errMsg);
			} else {
				data = message.data;
			}
		} catch (System.Exception ex) {
			System.Console.WriteLine(string.Format("解析数据出错：{0}", ex.Message));
		}

		return data;
	}

	internal static unsafe FileListData RequestFileListData(Http* http, string Url, System.Collections.Generic.List<byte[]> BytesList) {
		StandMessage<FileListData> message;
		FileListData data;
		string response = null;

		message = null;
		data = null;

		try {
			response = PostForm(http, Url, Config.SessionId, BytesList);
			message = ParseJson.Parse<StandMessage<FileListData>>(response);
			if (message.code != 1) {
				System.Windows.Forms.MessageBox.Show("code:" + message.code + "\nerrMsg:" + message.errMsg);
			} else {
				data = message.data;
			}
		} catch (System.Exception ex) {
			System.Console.WriteLine(string.Format("解析数据出错：{0}", ex.Message));
		}

		return data;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool SetData(sbyte* OSSDllPath, sbyte* SessionId) {
		Config.OSSDllPath = new string(OSSDllPath);
		Config.SessionId = new string(SessionId);
		return System.IO.File.Exists(Config.OSSDllPath);
	}

	/// <summary>
	/// Runs on the worker thread started by StartOSSUploadThread. Parameter is the six-string array
	/// built there, and indexes 0–5 must keep that order. The steps run in sequence, and the first
	/// failing step shows its own negative code and stops the rest. The pipeline is always
	/// disposed, even when an exception is thrown.
	/// </summary>
	internal static void StartOSSUpload(object Parameter) {
		PersonalMaterialPipline pipeline;
		string[] parameters = (string[])Parameter;

		pipeline = new PersonalMaterialPipline();

		try {
			try {
				if (!pipeline.GetTokenDataBySessionId()) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -100));
				} else if (!pipeline.UploadThumbnail(parameters[0])) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -101));
				} else if (pipeline.SetMd5AndStream(parameters[1]) == null) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -102));
				} else if (!pipeline.CreatePersonalMaterial(parameters[2], parameters[3], parameters[4], parameters[5])) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -103));
				} else if (!pipeline.UploadZip()) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -104));
				} else if (!pipeline.CheckConfrim()) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -105));
				}
			} catch (System.Exception ex) {
				System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", ex.Message));
			}
		} finally {
			pipeline.Dispose();
		}
	}

	/// <summary>
	/// The file checks run on the calling thread, and a missing file only produces a message box.
	/// Otherwise the method returns right after starting the thread, so success or failure is
	/// reported later by StartOSSUpload's message boxes.
	/// </summary>
	internal static unsafe void StartOSSUploadThread(sbyte* ThumbnailFilePath, sbyte* ZipFilePath, sbyte* MaterialName, sbyte* Category, sbyte* Introduce, sbyte* VersionNo) {
		if (!System.IO.File.Exists(new string(ThumbnailFilePath))) {
			System.Windows.Forms.MessageBox.Show(string.Format("文件不存在：{0}", new string(ThumbnailFilePath)));
		} else if (!System.IO.File.Exists(new string(ZipFilePath))) {
			System.Windows.Forms.MessageBox.Show(string.Format("文件不存在：{0}", new string(ZipFilePath)));
		} else {
			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(StartOSSUpload));

			string[] parameters = new string[6];
			parameters[0] = new string(ThumbnailFilePath);
			parameters[1] = new string(ZipFilePath);
			parameters[2] = new string(MaterialName);
			parameters[3] = new string(Category);
			parameters[4] = new string(Introduce);
			parameters[5] = new string(VersionNo);
			thread.Start(parameters);
		}
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool SetData1(sbyte* OSSDllPath, sbyte* SessionId) {
		Config.OSSDllPath = new string(OSSDllPath);
		Config.SessionId = new string(SessionId);
		return System.IO.File.Exists(Config.OSSDllPath);
	}

	/// <summary>
	/// Runs on the thread stored in PakUploadPipline.UploadThread. Parameter holds the pak path,
	/// name and group id in that order. The steps stop at the first failure, which shows a code
	/// from -200 to -204.
	/// </summary>
	internal static void StartOSSUploadPak(object Parameter) {
		PakUploadPipline pipeline;
		string[] parameters;
		
		parameters = (string[])Parameter;
		pipeline = new PakUploadPipline();

		try {
			try {
				if (!pipeline.GetTokenDataBySessionId()) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -200));
				} else if (pipeline.SetMd5AndStream(parameters[0]) == null) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -201));
				} else if (!pipeline.CreatePakFile(parameters[1], parameters[2])) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -202));
				} else if (!pipeline.UploadPak()) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -203));
				} else if (!pipeline.CheckConfrim()) {
					System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", -204));
				}
			} catch (System.Exception ex) {
				System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", ex.Message));
			}
		} finally {
			pipeline.Dispose();
			// UploadPak waits until this field becomes null, so clearing it here in finally
			// releases that waiting caller on success, on failure and on abort.
			PakUploadPipline.UploadThread = null;
		}
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool UploadPak(sbyte* PakFilePath, sbyte* PakName, sbyte* GroupId) {
		string[] parameters = null;

		try {
		    PakUploadPipline.UploadThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(StartOSSUploadPak));
			parameters = new string[3];
			parameters[0] = new string(PakFilePath);
			parameters[1] = new string(PakName);
			parameters[2] = new string(GroupId);

		    PakUploadPipline.UploadThread.Start(parameters);
			// Spins until StartOSSUploadPak's finally block sets the static field to null.
			while (PakUploadPipline.UploadThread != null) {
			}
		} catch (System.Exception ex) {
			System.Windows.Forms.MessageBox.Show(string.Format("错误：{0}", ex.Message));
			return false;
		}

		return true;
	}

	/// <summary>
	/// Aborting raises ThreadAbortException in the worker, whose finally block still runs. That
	/// disposes the pipeline and clears UploadThread, which ends UploadPak's wait.
	/// </summary>
	internal static void CancelUploadPak() {
		System.Threading.Thread thread = PakUploadPipline.UploadThread;
		if (thread != null) {
			thread.Abort();
		}
	}
}
