/*
 * Moves files between local folders and SharePoint document libraries through the client-side
 * object model. Settings rows read from an XML file supply a site URL, a user name, an encrypted
 * password, the Art value that MyClientContext uses to pick an authentication path, and the
 * library names that download and upload flows then use against a library root folder.
 * Download_Folder picks items whose DMSStatus is 0. After each download it either sets DMSStatus
 * to 1 or deletes the file, depending on the processing type. Uploads walk local subfolders
 * recursively. Work queued on a ClientContext reaches the server only at ExecuteQuery, so
 * properties are read only after a Load and an execute, and most public methods pass errors to
 * MyFunctions.LogError and return a fallback value instead of throwing.
 */
using Garlevex;
using Microsoft.SharePoint.Client;
using Newtonsoft.Json.Linq;
using OfficeDevPnP.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security;
using System.Threading;
using System.Windows.Forms;

namespace Garlevex
{
  /// <summary>
  /// Holds only static methods and no shared state; each call receives a ClientContext or builds
  /// one from settings.
  /// </summary>
  public class MySharepoint
  {
    /// <summary>
    /// Writes the address into the Title field of a new item without checking for duplicates;
    /// EmailExistsInLibrary queries that same Title field.
    /// </summary>
    public static void AddEmailToLibrary(ClientContext ctx, string libraryName, string emailAddress)
    {
      try
      {
        Web web = ctx.Web;

        // Get the library by title
        List library = web.Lists.GetByTitle(libraryName);

        // Create a new item
        ListItemCreationInformation itemCreateInfo = new ListItemCreationInformation();
        ListItem newItem = library.AddItem(itemCreateInfo);

        // Set the email address field
        newItem["Title"] = emailAddress;

        // Update the item
        newItem.Update();

        // The AddItem and Update calls queued above take effect only here; failures are logged and
        // swallowed, so the caller cannot tell whether the item was written.
        ctx.ExecuteQuery();
      }
      catch (Exception ex)
      {
        MyFunctions.LogError(ex.Message, "AddEmailToLibrary");
      }
    }
    /// <summary>
    /// Compares the lowercased last extension with each semicolon-separated entry, so "Scan.PDF"
    /// gives ".pdf" and matches, and "a.tar.gz" is judged as ".gz". Entries need the leading dot. A
    /// trailing ";" adds an empty entry, which matches files that have no extension at all.
    /// </summary>
    private static bool AllowedFiles(string filename, string allowedExtensions = ".pdf;.png;.jpg")
    {
      string fileExtension = Path.GetExtension(filename).ToLower();
      return allowedExtensions.Split(';').Any(ext => ext.ToLower() == fileExtension);
    }
    /// <summary>
    /// Reads the settings row at index ID and downloads the root of the library named in
    /// SharePointAusgang into the local Ausgang folder; returns the download count, or 0 when the
    /// row is missing, the folder is missing or an error occurs.
    /// </summary>
    public static int Connect_And_Download_Files(int ID)
    {
      int i = 0;
      try {
        DataRow settingsRow = GetSettingsRow(MyFunctions.mySharePointFile, ID);
        if (settingsRow != null) {
          var settings = ExtractSharePointSettings(settingsRow);
          string OutPutFolder = settingsRow["Ausgang"].ToString();

          // The local folder must already exist, because nothing here creates it, unlike
          // Get_OutputFolder.
          if (Directory.Exists(OutPutFolder)) {
            i = DownloadFromSharePoint(settings.Art, settings.SiteUrl, settings.UserName, settings.Password, settings.SharePointAusgang, OutPutFolder);
          }
        }
      }
      catch (Exception ex){MyFunctions.LogError(ex.Message, "Connect_And_Download_Files");}
      return i;
    }
    // Create a folder in SharePoint
    public static bool CreateFolder(ClientContext ctx, string LibaryName, string MyFolder)
    {
      try
      {
        Web web = ctx.Web;
        List myDocLibrary = web.Lists.GetByTitle(LibaryName);

        // Only the folder's leaf name is trimmed, while Title keeps the raw text, so " Invoices "
        // creates a folder named "Invoices" whose Title is " Invoices ".
        ListItemCreationInformation itemCreateInfo = new ListItemCreationInformation {
          UnderlyingObjectType = FileSystemObjectType.Folder,
          LeafName = MyFolder.Trim()
        };
        ListItem li = myDocLibrary.AddItem(itemCreateInfo);
        li["Title"] = MyFolder;
       
        li.Update();
        ctx.ExecuteQuery();
         
        return true;
      }
      catch (Exception ex)
      {
        MyFunctions.LogError(ex.Message, "CreateFolder");
        return false;
      }
    }
    public static bool CreateList(ClientContext ctx, string MyList)
    {
      try
      {
        // Creates a document library whose title and description are both MyList; true is returned
        // only after ExecuteQuery succeeds.
        Web web = ctx.Web;

        // Define the list creation information
        ListCreationInformation creationInfo = new ListCreationInformation {Title = MyList, Description = MyList , TemplateType = (int)ListTemplateType.DocumentLibrary};

        // Add the new list to the SharePoint site
        List newList = web.Lists.Add(creationInfo);
        newList.OnQuickLaunch = true; // Optional: Show this navigation in the quick bar
        newList.Update();

        // Execute the changes in the SharePoint site
        ctx.ExecuteQuery();
        return true;
      }
      catch (Exception ex)
      {
        MyFunctions.LogError(ex.Message, "CreateList");
        return false;
      }
    }
    private static void DeleteFileFromSharePoint(ClientContext ctx, ListItem item)
    {
      try {
        // Name is read from the client-side File object loaded with the item, so the messages
        // still show the name after the delete.
        item.File.DeleteObject();
        ctx.ExecuteQuery();
        MyFunctions.AddPurMessage("File deleted from SharePoint: " + item.File.Name);
      }
      catch (Exception ex) {
        MyFunctions.LogError("Error deleting file from SharePoint: " + item.File.Name + ". Error: " + ex.Message, "DeleteFileFromSharePoint");
      }
    }
    //Delete a column in the SharePoint library
    public static bool Delete_Column(ClientContext ctx, string LibaryName, string ColumnName)
    {
      try
      {
        Web web = ctx.Web;
        List library = web.Lists.GetByTitle(LibaryName);
        // GetByTitle looks up the column by its display title; the field is removed only when
        // ExecuteQuery runs.
        Field field = library.Fields.GetByTitle(ColumnName);
        field.DeleteObject();
        ctx.ExecuteQuery();
        return true;
      }
      catch (Exception ex)
      {
        MyFunctions.LogError("Error deleting column " + ColumnName + " in " + LibaryName + ": " + ex.Message, "Delete_Column");
        return false;
      }
    }
    //Delete a file in the SharePoint library
    public static bool Delete_Sharepoint_File(ClientContext ctx, string LibaryName, string FileName)
    {
      try
      {
        // Get the SharePoint list
        var list = ctx.Web.Lists.GetByTitle(LibaryName);

        // Construct the CAML query to find the file
        CamlQuery camlQuery = new CamlQuery {
          ViewXml = "<View><Query><Where><Eq><FieldRef Name='LinkFilename' /><Value Type='Text'>" + SecurityElement.Escape(FileName) + "</Value></Eq></Where></Query></View>"
        };

        // Retrieve the file using the CAML query
        ListItemCollection items = list.GetItems(camlQuery);
        // SecurityElement.Escape keeps characters such as & or < in the name from breaking the
        // CAML XML; LinkFilename is compared against the file name.
        ctx.Load(items);
        ctx.ExecuteQuery();

        // Check if the file exists
        var item = items.FirstOrDefault();
        // Only the first matching item is deleted. The view sets no Scope, so the query covers the
        // root level of the library.
        if (item != null)
        {
          // Delete the file
          var file = item.File;
          file.DeleteObject();
          ctx.ExecuteQuery();
          return true;
        }
        else
        {
          MyFunctions.AddPurMessage("File " + FileName + " not found in " + LibaryName + ".");
          return false;
        }
      }
      catch (Exception ex)
      {
        MyFunctions.LogError("Error deleting file " + FileName + " from " + LibaryName + ": " + ex.Message, "Delete_Sharepoint_File");
        return false;
      }
    }
    private static bool DownloadFile(ClientContext ctx, ListItem item, string localFilePath)
    {
      try
      {
        // Streams the file by its server-relative URL, which must be loaded on item.File.
        // File.Create overwrites any local file at that path, and any failure gives false.
        FileInformation fileInformation = Microsoft.SharePoint.Client.File.OpenBinaryDirect(ctx, item.File.ServerRelativeUrl);
        using (var stream = System.IO.File.Create(localFilePath))
        {
          fileInformation.Stream.CopyTo(stream);
          return true;
        }
      }
      catch
      {
        MyFunctions.LogError("Error downloading file: " + item.File.Name, "DownloadFile");
        return false;
      }
    }
    // Download files from a SharePoint library
    public static int DownloadFromSharePoint(int Art, string SiteUrl, string UserName, string Password, string LibaryName, string OutPutFolder)
    {
      int result = 0;
      try
      {
        // A new context is built for each call. Only the root folder is passed on, and
        // GetFoldersAndFiles does not descend into subfolders.
        ClientContext ctx = MyClientContext(Art, SiteUrl, UserName, Password);
        List myDocLibrary = ctx.Web.Lists.GetByTitle(LibaryName);
        Folder mainFolder = myDocLibrary.RootFolder;

        // Download the files in the main folder
        result = GetFoldersAndFiles(mainFolder, ctx, OutPutFolder);
      }
      catch (Exception ex)
      {
        MyFunctions.LogError("Error in DownloadFromSharePoint (SiteUrl: " + SiteUrl + ", LibaryName: " + LibaryName + "): " + ex.Message, "DownloadFromSharePoint");
      }
      return result;
    }
    // Download files from a SharePoint library, filtered by DMSStatus = 0
    public static int Download_Folder(ClientContext ctx, string LibaryName, string OutPutFolder, int ProcessingType = 0)
    {
      // Only items with DMSStatus 0 are fetched. Allowed files are downloaded and then
      // post-processed, while folders and other extensions are marked 1 so the next query no
      // longer returns them. A file that already exists locally is neither counted nor marked, so
      // it stays at 0 and is tried again on the next call.
      int DownloadedFilesCount = 0;
      try
      {
        ListItemCollection items = GetListItemsFromLibrary(ctx, LibaryName);

        foreach (ListItem item in items)
        {
          if (IsFile(item) && IsAllowedFile(item.File.Name))
          {
            if (TryDownloadFile(ctx, item, OutPutFolder))
            {
              DownloadedFilesCount++;
              HandleFilePostProcessing(ctx, item, ProcessingType);
            }
          }
          else
          {
            // Marks folders and files with disallowed extensions as handled without downloading
            // them.
            UpdateFileStatus(ctx, item, "1");
          }
        }
      }
      catch (Exception ex)
      {
        MyFunctions.LogError("Error in Download_Folder (LibaryName: " + LibaryName + "): " + ex.Message, "Download_Folder");
      }
      return DownloadedFilesCount;
    }
    //It Uploads a file to a SharePoint library
    public static bool Do_UploadSharepointFile(string mySharePointFile, int ID, string FileName)
    {
      bool Successful=false;
      try
      {
        // A zero-length settings file skips ReadXml, leaving an empty table, so nothing is
        // uploaded and false is returned. A missing file makes FileInfo.Length throw, and the
        // catch below turns that into false.
        DataTable dt = new DataTable("SharePointFolder");
        FileInfo fi = new FileInfo(mySharePointFile);
        
        if(fi.Length>0)
        {
          dt.ReadXml(mySharePointFile);
        }
        if (dt != null && dt.Rows.Count > 0)
        {
          // ID is a zero-based row index; an index outside the table throws, which ends in a false
          // result through the catch.
          DataRow row = dt.Rows[ID];
          string SharePointUrl = row["SharePointUrl"].ToString();
          string Username = row["Username"].ToString();
          string Passwort = MyFunctions.Decrypt(row["Passwort"].ToString());
          int Art = Convert.ToInt32(row["Art"].ToString());
          string SharePointAusgang = row["SharePointAusgang"].ToString();
          // Uploads into the root of the library named in SharePointAusgang.
          bool UploadSuccess = FileUpload_OhneClient(FileName, Art, SharePointUrl, Username, Passwort, SharePointAusgang);
          if (UploadSuccess)
          {
            Successful=true;
            MyFunctions.AddPurMessage("File successfully uploaded to SharePoint: " + FileName);
          }
          else {MyFunctions.AddPurMessage("Failed to upload file to SharePoint: " + FileName);}
        }
      }
      catch (Exception ex)
      {
        MyFunctions.LogError("Error in function Do_UploadSharepointFile: " + ex.Message, "Do_UploadSharepointFile");
      }
      return Successful;
    }
    //Check if email exist in Libary
    public static bool EmailExistsInLibrary(ClientContext ctx, string libraryName, string emailAddress)
    {
      try
      {
        Web web = ctx.Web;

        // Get the library by title
        List library = web.Lists.GetByTitle(libraryName);

        // Create a CAML query to find items with the specific email address
        CamlQuery query = new CamlQuery {ViewXml = "<View><Query><Where><Eq><FieldRef Name='Title' /><Value Type='Text'>" + SecurityElement.Escape(emailAddress) + "</Value></Eq></Where></Query>" + "<ViewFields><FieldRef Name='Title' /></ViewFields><QueryOptions /></View>"};

        // Eq compares the whole Title value, and ViewFields limits the data returned to Title.
        ListItemCollection items = library.GetItems(query);
        ctx.Load(items);
        ctx.ExecuteQuery();

        return items.Count > 0;
      }
      catch
      {
        // A connection or query failure also returns false, which looks the same as the address
        // not being present.
        return false;
      }
    }
    //Upload the complete folder into Sharepoint recursively
    public static int ExecuteUploadRecursively(ClientContext ctx, string sourceFolder, string LibaryName)
    {
      int uploadfiles=0;
      Web web = ctx.Web;
      // Filters the lists by exact title. If no list matches, 0 is returned without an error, and
      // nothing else in this method catches exceptions, so server and disk errors reach the
      // caller.
      IEnumerable<List> lists = ctx.LoadQuery(web.Lists.Where(p => p.Title == LibaryName));
      ctx.ExecuteQuery();
      List tasksList = lists.FirstOrDefault();
      if (tasksList == null) {return uploadfiles;}

      // get root folder of document library
      Folder rootFolder = tasksList.RootFolder;
      DirectoryInfo localDirInfo = new DirectoryInfo(sourceFolder);
      // The root folder must be loaded so that UploadFolderRecursively can read its
      // ServerRelativeUrl.
      ctx.Load(tasksList.RootFolder);
      ctx.ExecuteQuery();
      // Passing true for logUpload logs each uploaded file and sets its DMSStatus to 1.
      uploadfiles=UploadFolderRecursively(uploadfiles, ctx, LibaryName, localDirInfo, rootFolder, "*.*", true);
      return uploadfiles;
    }
    //Convert the row into a SharePointSettings object
    private static MySharepoint.SharePointSettings ExtractSharePointSettings(DataRow settingsRow)
    {
      // A missing column throws ArgumentException, and Art must parse as an integer. Password
      // holds the decrypted text.
      return new MySharepoint.SharePointSettings {SiteUrl=settingsRow["SharePointUrl"].ToString(),UserName=settingsRow["Username"].ToString(),Password=MyFunctions.Decrypt(settingsRow["Passwort"].ToString()),Art=Convert.ToInt32(settingsRow["Art"].ToString()),SharePointAusgang=settingsRow["SharePointAusgang"].ToString()};
    }
    //Upload a file to a SharePoint library
    public static bool FileUpload(ClientContext ctx, string LibraryName, string FileName)
    {
      bool result = false;
      try
      {
        string targetFolderUrl = "";
        Web web = ctx.Web;
        List myDocLibrary = web.Lists.GetByTitle(LibraryName);
        Folder mainFolder = myDocLibrary.RootFolder;

        // Only ServerRelativeUrl is loaded, because the target path needs nothing else. For
        // example, a root of "/sites/a/Docs" and a file "C:\in\b.pdf" give "/sites/a/Docs/b.pdf",
        // and overwrite=true replaces any existing file with that name.
        ctx.Load(mainFolder, f => f.ServerRelativeUrl);
        ctx.ExecuteQuery();
        targetFolderUrl = mainFolder.ServerRelativeUrl;
        using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
        {
          Microsoft.SharePoint.Client.File.SaveBinaryDirect(ctx, targetFolderUrl + "/" + Path.GetFileName(FileName), fs, true);
        }

        MyFunctions.WriteLog(FileName + " in SharePoint folder " + LibraryName + " uploaded");
        result = true;
      }
      catch (Exception ex)
      {
        MyFunctions.LogError(ex.Message, "FileUpload");
      }
      return result;
    }
    //Upload a file to a SharePoint library without a client context
    private static bool FileUpload_OhneClient(string FileName, int Art, string SiteUrl, string UserName, string Password, string LibaryName)
    {
      bool result = false;
      // The context is created outside the try. An invalid Art throws to the caller instead of
      // returning false, and the using block disposes the context after the upload.
      using (ClientContext ctx = MyClientContext(Art, SiteUrl, UserName, Password))
      {
        try
        {
          // Get the specified document library
          Web web = ctx.Web;
          List myDocLibrary = web.Lists.GetByTitle(LibaryName);
          Folder mainFolder = myDocLibrary.RootFolder;

          // Load the necessary properties for the folder
          ctx.Load(mainFolder, f => f.ServerRelativeUrl);
          ctx.ExecuteQuery();

          // Get the server-relative URL for the target folder
          string targetFolderUrl = mainFolder.ServerRelativeUrl;

          // Open the file for upload
          using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
          {
            // Writes into the library root under the local file name, replacing a file with the
            // same name.
            Microsoft.SharePoint.Client.File.SaveBinaryDirect(ctx, targetFolderUrl + "/" + Path.GetFileName(FileName), fs, true);
          }
          result = true;
        }
        catch (ServerException ex)
        {
          MyFunctions.LogError("SharePoint error: " + ex.Message, "FileUpload_OhneClient");
        }
        catch (Exception ex)
        {
          MyFunctions.LogError(ex.Message, "FileUpload_OhneClient");
        }
      }
      return result;
    }
    //This function will download all files from the SharePoint folder
    public static int GetFoldersAndFiles(Folder mainFolder, ClientContext ctx, string OutPutFolder)
    {
      int DownloadedFilesCount = 0;
      try{
        // Loads the Name and Files of this folder only, so subfolder contents are never visited.
        ctx.Load(mainFolder, k => k.Name, k => k.Files);
        ctx.ExecuteQuery();

        foreach (Microsoft.SharePoint.Client.File myFile in mainFolder.Files){
          // Only .pdf and .png are accepted here, not the .jpg that AllowedFiles includes by
          // default.
          if (AllowedFiles(myFile.Name,".pdf;.png")){
            string replacefile = Path.Combine(OutPutFolder, myFile.Name);

            // An existing local file is left untouched and is not counted, so repeated runs do not
            // overwrite earlier downloads.
            if (!System.IO.File.Exists(replacefile)){
              try{
                string fileUrl = myFile.ServerRelativeUrl;
                FileInformation fileInfo = Microsoft.SharePoint.Client.File.OpenBinaryDirect(ctx, fileUrl);

                using (FileStream fileStream = System.IO.File.Create(replacefile)){
                  fileInfo.Stream.CopyTo(fileStream);
                  DownloadedFilesCount++;
                }
              }
              catch (ServerException ex){MyFunctions.LogError("SharePoint error during file download: " + ex.Message, "GetFoldersAndFiles");}
              catch (IOException ex){MyFunctions.LogError("I/O error during file download: " + ex.Message, "GetFoldersAndFiles");}
            }
          }
        }
      }
      catch (Exception ex){MyFunctions.LogError(ex.Message, "GetFoldersAndFiles");}
      return DownloadedFilesCount;
    }
    //Get items from a SharePoint library
    private static ListItemCollection GetListItemsFromLibrary(ClientContext ctx, string LibaryName)
    {
      Web web = ctx.Web;
      List list = web.Lists.GetByTitle(LibaryName);
      // Resolves the library by title and returns only the items that still have DMSStatus 0.
      return GetListItemsWithStatusZero(ctx, list);
    }

    //Get items from a SharePoint library with status 0
    private static ListItemCollection GetListItemsWithStatusZero(ClientContext ctx, List list)
    {
      // DMSStatus is compared as text against "0".
      CamlQuery query = new CamlQuery {
        ViewXml = @"<View>
                        <Query>
                            <Where>
                                <Eq>
                                    <FieldRef Name='DMSStatus' />
                                    <Value Type='Text'>0</Value>
                                </Eq>
                            </Where>
                        </Query>
                    </View>"
      };
      ListItemCollection items = list.GetItems(query);
      ctx.Load(items);
      // The second Load includes each item's File, so Name and ServerRelativeUrl are available
      // without another round trip. Both loads run in the single ExecuteQuery below.
      ctx.Load(items, its => its.Include(i => i.File));
      ctx.ExecuteQuery();
      return items;
    }
    //Get the setting row from the SharePoint folder from an XML file
    private static DataRow GetSettingsRow(string settingsFile, int rowId)
    {
      // An empty file leaves the table empty and gives null. A missing file makes FileInfo.Length
      // throw, and the exception goes to the caller.
      DataTable dt = new DataTable("SharePointFolder");
      FileInfo fi = new FileInfo(settingsFile);
      if(fi.Length>0)
      {
        dt.ReadXml(settingsFile);
      }
      // Out-of-range indexes, including negative ones, return null instead of throwing.
      return rowId >= 0 && rowId < dt.Rows.Count ? dt.Rows[rowId] : null;
    }

    //Get the SharePoint site title
    public static string GetSharePointSiteTitle(int art, string siteUrl, string userName, string password)
    {
      // Returns an empty string on any failure, including bad credentials, so an empty result
      // means the title could not be read.
      try
      {
        ClientContext ctx = MyClientContext(art, siteUrl, userName, password);
        Web web = ctx.Web;
        ctx.Load(web, w => w.Title);
        ctx.ExecuteQuery();
        return web.Title;
      }
      catch (Exception ex)
      {
        MyFunctions.LogError("Error in GetSharePointSiteTitle: " + ex.Message, "GetSharePointSiteTitle");
        return string.Empty;
      }
    }
    //Get the proper out put folder
    public static string Get_OutputFolder(DataRow row,int Art)
    {
      string OutPutFolder;
      // ProcessingType is read only when Art is above 0. For example, Art 1 with ProcessingType 3
      // gives BasisFolder\ProcessingTemp, while Art 0 with any ProcessingType gives Ausgang.
      if(Art>0)
      {
        int ProcessingType=Convert.ToInt32(row["ProcessingType"].ToString());
        OutPutFolder=row["Ausgang"].ToString();
        if(new int[] {2, 3, 4}.Contains(ProcessingType))
        {
          OutPutFolder = Path.Combine(MainForm.BasisFolder, "ProcessingTemp");
          // This is just local, so we can do stuff and after that remove it from SharePoint
        }
      }
      else {OutPutFolder=row["Ausgang"].ToString();}
      // Creates the chosen folder when it is missing, so callers always get an existing path.
      if(!Directory.Exists(OutPutFolder)) {Directory.CreateDirectory(OutPutFolder);}
      return OutPutFolder;
    }
    //Handle the post processing for the file
    private static void HandleFilePostProcessing(ClientContext ctx, ListItem item, int processingType)
    {
      // Types 0 and 3 mark the item with DMSStatus 1 and keep it, while types 1, 2 and 4 delete it
      // from SharePoint. Any other value leaves the item at status 0, so the next query returns it
      // again.
      switch (processingType)
      {
        case 0:
          UpdateFileStatus(ctx, item, "1");
          break;
        case 1:
        case 2:
        case 4:
          DeleteFileFromSharePoint(ctx, item);
          break;
        case 3:
          UpdateFileStatus(ctx, item, "1");
          break;
          default: break;
      }
    }
    //Check if the file is allowed
    private static bool IsAllowedFile(string filename) {return AllowedFiles(filename, ".pdf;.png");}
    //Check if the item is a file
    private static bool IsFile(ListItem item){return item.FileSystemObjectType == FileSystemObjectType.File;}

    // Establish a SharePoint client context
    public static ClientContext MyClientContext(int Art, string SiteUrl, string UserName, string Password)
    {
      // Each Art value gets its own credentials, and any other value throws ArgumentException.
      ClientContext clientContext = new ClientContext(SiteUrl);
      ICredentials credentials = null;
      
      switch (Art)
      {
        case 0:         // CLOUD - SharePointOnlineCredentials
          SecureString passWord = new SecureString();
          // The password is copied character by character into the SecureString that
          // SharePointOnlineCredentials requires.
          foreach (char c in Password.ToCharArray()) passWord.AppendChar(c);
          credentials = new SharePointOnlineCredentials(UserName, passWord);
          clientContext.Credentials = credentials;
          break;

        case 1:         // LOCAL - NetworkCredential
          credentials = new NetworkCredential(UserName, Password);
          clientContext.Credentials = credentials;
          break;

        case 2:         // MFA Web Login
        case 3:         // MFA Web Login Old
          OfficeDevPnP.Core.AuthenticationManager authManager = new OfficeDevPnP.Core.AuthenticationManager();
          // Replaces the context created above with one from an interactive web login, so UserName
          // and Password are not used for Art 2 or 3.
          clientContext = authManager.GetWebLoginClientContext(SiteUrl);

          // Access cookies from WebRequest if needed
          clientContext.ExecutingWebRequest += (sender, e) =>
          {
            var cookieCollection = e.WebRequestExecutor.WebRequest.CookieContainer.GetCookies(new System.Uri(SiteUrl));
          };
          break;

        default:
          throw new ArgumentException("Invalid authentication type provided.", nameof(Art));
      }

      return clientContext;
    }
    //Try to download the file
    private static bool TryDownloadFile(ClientContext ctx, ListItem item, string OutPutFolder)
    {
      // The local path is the output folder plus the SharePoint file name. If that file already
      // exists, false is returned without a download, the same result as a failed download.
      string replacefile = Path.Combine(OutPutFolder, item.File.Name);
      if (!System.IO.File.Exists(replacefile)){return DownloadFile(ctx, item, replacefile);}
      return false;
    }
    //Update the DMSStatus for the file
    private static bool UpdateDMSStatusForFile(ClientContext ctx, string libraryName, string fileName)
    {
      try
      {
        Web web = ctx.Web;
        List library = web.Lists.GetByTitle(libraryName);
        // FileLeafRef matches the file name. Every matching item that is a file gets DMSStatus 1
        // in one ExecuteQuery, and true is returned even when nothing matched.
        CamlQuery query = new CamlQuery {ViewXml = @"<View><Query><Where><Eq><FieldRef Name='FileLeafRef' /><Value Type='File'>" + SecurityElement.Escape(fileName) + "</Value></Eq></Where></Query></View>"};

        ListItemCollection items = library.GetItems(query);
        ctx.Load(items);
        ctx.ExecuteQuery();

        foreach (var item in items)
        {
          if (item.FileSystemObjectType == FileSystemObjectType.File)
          {
            item["DMSStatus"] = "1";
            item.Update();
          }
        }
        ctx.ExecuteQuery();
        return true;
      }
      catch (Exception ex)
      {
        MyFunctions.LogError(ex.Message, "UpdateDMSStatusForFile");
        return false;
      }
    }
    //Update the DMSStatus for the file
    private static void UpdateFileStatus(ClientContext ctx, ListItem item, string status)
    {
      // Sets the status on this single item. Failures are logged with the file name, which
      // requires item.File to be loaded.
      try {
        item["DMSStatus"] = status;
        item.Update();
        ctx.ExecuteQuery();
      }
      catch (Exception ex) {
        MyFunctions.LogError("Error updating status for file: " + item.File.Name + ". Error: " + ex.Message, "UpdateFileStatus");
      }
    }
    //Upload a directory into SharePoint
    public static int UploadDirectoryToSharePoint(ClientContext ctx, string sourceDir, string libraryName)
    {
      int uploadfiles=0;
      try
      {
        Web web = ctx.Web;
        IEnumerable<List> lists = ctx.LoadQuery(web.Lists.Where(p => p.Title == libraryName));
        ctx.ExecuteQuery();

        // A missing library throws here so that the catch logs it and 0 is returned, unlike
        // ExecuteUploadRecursively, which returns 0 silently.
        var library = lists.FirstOrDefault() ?? throw new Exception($"Library '{libraryName}' not found.");
        Folder rootFolder = library.RootFolder;

        DirectoryInfo localDirInfo = new DirectoryInfo(sourceDir);
        ctx.Load(library.RootFolder);
        ctx.ExecuteQuery();

        // Starts the running count at 0 and logs each upload, which also sets each file's
        // DMSStatus to 1.
        uploadfiles=UploadFolderRecursively(uploadfiles, ctx, libraryName, localDirInfo, rootFolder, "*.*", true);
      }
      catch (Exception ex)
      {
        MyFunctions.LogError(ex.Message, "UploadDirectoryToSharePoint");
      }
      return uploadfiles;
    }
    //Upload a file to SharePoint DMS when it is not processable in case of the error and set the status to 1 so that it can be manually processed
    public static bool UploadErrorFileAndSetStatus(string fileName, DataRow settingsRow)
    {
      // Only types 1, 2 and 4 act here, the same types whose files HandleFilePostProcessing
      // deletes after download. Every other type returns true at once. These conversions run
      // before the try, so a malformed row throws to the caller.
      int processingType=Convert.ToInt32(settingsRow["ProcessingType"]);
      if (processingType != 1 && processingType != 2 && processingType != 4) {
        return true; // Exit early since we don't need to do anything
      }
      string SharePointUrl = settingsRow["SharePointUrl"].ToString();
      string Username = settingsRow["Username"].ToString();
      string Passwort =MyFunctions.Decrypt(settingsRow["Passwort"].ToString());
      int Art = Convert.ToInt32(settingsRow["Art"]);
      string SharePointEingang = settingsRow["SharePointEingang"].ToString();
      try
      {
        //========================== Upload the File ============================
        using (ClientContext ctx = MyClientContext(Art, SharePointUrl, Username, Passwort))
        {
          // Uploads back into the library named in SharePointEingang, not SharePointAusgang.
          var library = ctx.Web.Lists.GetByTitle(SharePointEingang);
          ctx.Load(library.RootFolder);
          ctx.ExecuteQuery();

          string targetFolderUrl = library.RootFolder.ServerRelativeUrl;
          using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
          {
            Microsoft.SharePoint.Client.File.SaveBinaryDirect(ctx, targetFolderUrl + "/" + Path.GetFileName(fileName), fs, true);
          }
          // Give SharePoint a moment to process the file
          Thread.Sleep(TimeSpan.FromSeconds(2));
          //========================== Upload the File ============================
          // Update the DMSStatus for the file
          UpdateDMSStatusForFile(ctx, SharePointEingang, Path.GetFileName(fileName));
          // The result of UpdateDMSStatusForFile is not checked, so true is returned once the
          // upload has succeeded, whether or not the status was set.
          return true;
        }
      }
      catch (Exception ex)
      {
        MyFunctions.LogError(ex.Message, "UploadErrorFileAndSetStatus");
        return false;
      }
    }

    // Upload files to SharePoint
    public static bool UploadFileToSharePoint(ClientContext ctx, string localFilePath, string serverPath, bool logSuccess = false)
    {
      bool succesful = false;
      try
      {
        // serverPath must be the full server-relative path including the file name, and
        // overwrite=true replaces an existing file.
        using (FileStream fs = new FileStream(localFilePath, FileMode.Open))
        {
          Microsoft.SharePoint.Client.File.SaveBinaryDirect(ctx, serverPath, fs, true);
          if(logSuccess) 
          {MyFunctions.WriteLog(Path.GetFileName(localFilePath) + " uploaded to SharePoint.");}
          succesful = true;
        }
      }
      catch (Exception ex)
      {
        MyFunctions.LogError("Error uploading " + localFilePath + ". Error: " + ex.Message, "UploadFileToSharePoint");
      }
      return succesful;
    }
    //Upload a folder recursively into SharePoint
    public static int UploadFolderRecursively(int uploadedFileCount, ClientContext ctx, string libraryName, DirectoryInfo localDirInfo, Folder spFolder, string fileFilter = "*.*", bool logUpload = false)
    {
      // uploadedFileCount is a running total passed down and returned. If the file listing fails,
      // the error is logged and subfolders are skipped as well, so the count comes back unchanged.
      FileInfo[] files = null;
      try
      {
        files = localDirInfo.GetFiles(fileFilter);
      }
      catch (UnauthorizedAccessException ex)
      {
        MyFunctions.LogError(ex.Message, "UploadFolderRecursively");
      }
      catch (DirectoryNotFoundException ex)
      {
        MyFunctions.LogError(ex.Message, "UploadFolderRecursively");
      }

      if (files != null)
      {
        foreach (FileInfo file in files)
        {
          // spFolder.ServerRelativeUrl must already be loaded; callers load the root folder, and
          // each new subfolder is loaded below.
          bool success = UploadFileToSharePoint(ctx, file.FullName, spFolder.ServerRelativeUrl + "/" + file.Name,logUpload);
          // Status updates are tied to logUpload, so uploads without logging leave DMSStatus
          // untouched.
          if(logUpload && success) {UpdateDMSStatusForFile(ctx, libraryName, file.Name);}
          if (success){uploadedFileCount++;}
        }

        DirectoryInfo[] directories = localDirInfo.GetDirectories();
        foreach (DirectoryInfo subDir in directories)
        {
          // Files go up before subfolders are created. For example, a local folder with a.pdf and
          // subfolder x holding b.pdf, starting at 0, uploads a.pdf (count 1), creates x, then
          // uploads b.pdf into the x folder and returns 2. An error while creating a folder is not
          // caught here.
          Folder newSPFolder = spFolder.Folders.Add(subDir.Name);
          ctx.Load(newSPFolder);
          ctx.ExecuteQuery();

          uploadedFileCount = UploadFolderRecursively(uploadedFileCount, ctx, libraryName, subDir, newSPFolder, fileFilter, logUpload);
        }
      }
      return uploadedFileCount;
    }

    // Method to Upload files to SharePoint (Öffentlich)
    public static int UploadSharePointFolder(string settingsFile, int rowId, string sourceFolder)
    {
      // Uploads into the library named in SharePointAusgang with logging off, so DMSStatus is not
      // changed. A missing row returns 0.
      int uploadedFileCount = 0;
      try
      {
        DataRow settingsRow = GetSettingsRow(settingsFile, rowId);
        if (settingsRow != null)
        {
          var settings = ExtractSharePointSettings(settingsRow);
          ClientContext ctx = MyClientContext(settings.Art, settings.SiteUrl, settings.UserName, settings.Password);
          if (ctx != null)
          {
            Web web = ctx.Web;
            List library = web.Lists.GetByTitle(settings.SharePointAusgang);

            ctx.Load(library.RootFolder);
            ctx.ExecuteQuery();

            DirectoryInfo localDirInfo = new DirectoryInfo(sourceFolder);
            uploadedFileCount = UploadFolderRecursively(0,ctx, settings.SharePointAusgang, localDirInfo, library.RootFolder);
          }
        }
      }
      catch (Exception ex)
      {
        MyFunctions.LogError(ex.Message, "UploadSharePointFolder");
      }
      return uploadedFileCount;
    }
    // Define a structure to hold SharePoint settings
    private struct SharePointSettings
    {
      /// <summary>
      /// Filled only by ExtractSharePointSettings. Password holds the decrypted value, and Art
      /// selects the branch taken in MyClientContext.
      /// </summary>
      public int Art;
      public string Password;
      public string SharePointAusgang;
      public string SiteUrl;
      public string UserName;
    }
  }
}
