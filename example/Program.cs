/*
 * Runs one command of the upload module from the command line, standing in for the host that loads
 * it. It first hands the SDK path and session from OSS_SDK_PATH and UPLOAD_SESSION_ID to
 * Module1.SetData and stops with exit code 1 if that fails. Every later call shares one Http
 * handle that lives in Main's frame. The first argument and the argument count pick the command:
 * query commands print one tab-separated line per record, and upload commands pass native strings
 * to the module. Exit codes are 0 on success, 1 on failure and 2 with the usage text.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Plays the editor plug-in's host: hands its arguments to Module1 as native zero-terminated
/// strings, as the host does, and calls the module. See the README for the commands.
/// </summary>
internal static unsafe class Program
{
    private const string Usage = "usage: Example.exe groups [folderName pageNum pageSize orderBy] | create-group NAME | materials FILEKEY | files FILEKEY\n"
        + "       | upload-material THUMBNAIL ZIP NAME CATEGORY INTRODUCE VERSION | upload-pak PAK NAME GROUPID";

    /// <summary>
    /// Copies the text to unmanaged memory as a zero-terminated ANSI string, so characters outside
    /// the system code page do not survive. The pointer goes to the module and is not freed here.
    /// </summary>
    private static sbyte* Native(string text) {
        return (sbyte*)Marshal.StringToHGlobalAnsi(text);
    }

    private static int Main(string[] args) {
        // A missing variable becomes an empty string, so the message below then shows ''.
        string sdkPath = Environment.GetEnvironmentVariable("OSS_SDK_PATH") ?? "";
        if (!Module1.SetData(Native(sdkPath), Native(Environment.GetEnvironmentVariable("UPLOAD_SESSION_ID") ?? ""))) {
            Console.WriteLine("The OSS SDK is not at '{0}' (set OSS_SDK_PATH).", sdkPath);
            return 1;
        }
        // The handle is storage on Main's stack, and InitHttp works on its address; the returned
        // pointer is used for every request and is valid only while Main runs.
        Http handle;
        Http* http = Module1.InitHttp(&handle);
        string command = args.Length > 0 ? args[0] : "";
        bool done = true;

        // Lists either everything (no extra arguments) or with all four filter values; any other
        // count falls through to the usage text.
        if (command == "groups" && (args.Length == 1 || args.Length == 5)) {
            // GroupParameter is assigned to a ValueType, so it is a struct that gets boxed here;
            // null means no filter.
            ValueType parameter = null;
            if (args.Length == 5) {
                GroupParameter groupParameter = new GroupParameter();
                groupParameter.folderName = args[1];
                groupParameter.pageNum = args[2];
                groupParameter.pageSize = args[3];
                groupParameter.orderBy = args[4];
                parameter = groupParameter;
            }
            System.Collections.Generic.List<ListData> groups = Module1.GetGroupList(http, Config.GetGroupUrl, parameter);
            done = groups != null;
            // The done check keeps a null list from being indexed; each group prints as its id, a
            // tab, then its name.
            for (int i = 0; done && i < groups.Count; i++) {
                Console.WriteLine("{0}\t{1}", groups[i].id, groups[i].folderName);
            }
        } else if (command == "create-group" && args.Length == 2) {
            CreateGroupParameter parameter = new CreateGroupParameter();
            parameter.folderName = args[1];
            ListData group = Module1.CreateGroup(http, Config.CreateGroupUrl, parameter);
            done = group != null;
            if (done) {
                Console.WriteLine("created group {0}\t{1}", group.id, group.folderName);
            }
        } else if (command == "materials" && args.Length == 2) {
            PersonalMaterialListData<System.Collections.Generic.List<PersonalMaterialCurrentListData>> materials = Module1.GetPersonalMaterialList(http, Config.GetPersonalMaterialListUrl, args[1]);
            done = materials != null;
            for (int i = 0; done && i < materials.list.Count; i++) {
                PersonalMaterialCurrentListData material = materials.list[i];
                Console.WriteLine("id {0}\tname {1}\tkey {2}\tcategory {3}\tversion {4}\tstatus {5}\tthumbnail {6}", material.id, material.materialName, material.fileKey, material.category, material.versionNo, material.status, material.thumbnail);
            }
        } else if (command == "files" && args.Length == 2) {
            GroupData<System.Collections.Generic.List<FileListData>> files = Module1.GetFileList(http, Config.GetFileListUrl, args[1]);
            done = files != null;
            for (int i = 0; done && i < files.list.Count; i++) {
                FileListData file = files.list[i];
                Console.WriteLine("id {0}\tname {1}\tkey {2}\tgroup {3}", file.id, file.fileName, file.fileKey, file.folderId);
            }
        } else if (command == "upload-material" && args.Length == 7) {
            // The upload runs on the module's worker; the program ends when that ends.
            Module1.StartOSSUploadThread(Native(args[1]), Native(args[2]), Native(args[3]), Native(args[4]), Native(args[5]), Native(args[6]));
        } else if (command == "upload-pak" && args.Length == 4) {
            // ReadLine gives null at end of input, so closing or redirecting stdin never cancels.
            System.Threading.Thread cancel = new System.Threading.Thread(() => {
                if (Console.In.ReadLine() != null) {
                    Module1.CancelUploadPak();
                }
            });
            // Background, so this thread, still blocked on input, does not keep the process alive
            // once UploadPak returns.
            cancel.IsBackground = true;
            cancel.Start();
            Console.WriteLine("uploading; type a line and Enter to cancel");
            Console.WriteLine("UploadPak returned {0}", Module1.UploadPak(Native(args[1]), Native(args[2]), Native(args[3])));
        } else {
            // Unknown commands and wrong counts exit with 2 before the handle is released.
            Console.WriteLine(Usage);
            return 2;
        }
        // Reached for every command that ran, uploads included; done stays true for both upload
        // commands, so they exit 0 whatever UploadPak returned.
        Module1.ReleaseHttp(http);
        if (!done) {
            Console.WriteLine("{0} failed", command);
        }
        return done ? 0 : 1;
    }
}
