// Stand-in for Microsoft.SharePoint.Client (the SharePoint client library; its server cannot be had here):
// the types MainForm names. Objects are held locally; ExecuteQuery, the round trip to the server, always
// reports that no SharePoint server is reachable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;

namespace Microsoft.SharePoint.Client
{
    public class ClientContext : IDisposable
    {
        public ClientContext(string webFullUrl)
        {
            Url = webFullUrl;
            Web = new Web();
        }

        public string Url { get; }
        public Web Web { get; }

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals)
        {
        }

        public void ExecuteQuery()
        {
            // The library sends the queued requests to the server here, but this always throws, so
            // nothing that was queued is ever carried out.
            throw new InvalidOperationException("SharePoint stand-in: no SharePoint server is reachable at " + Url + ".");
        }

        public void Dispose()
        {
        }
    }

    public class Web
    {
        public ListCollection Lists { get; } = new ListCollection();

        public File GetFileByServerRelativeUrl(string serverRelativeUrl) => new File(Path.GetFileName(serverRelativeUrl));
    }

    public class ListCollection
    {
        private readonly Dictionary<string, List> lists = new Dictionary<string, List>(StringComparer.OrdinalIgnoreCase);

        public List GetByTitle(string title)
        {
            // An unknown title makes a new list on the spot, whereas the library gives a proxy
            // whose use fails on the server when no such list exists.
            if (!lists.TryGetValue(title, out var list)) lists[title] = list = new List(title);
            return list;
        }
    }

    public class List
    {
        internal List(string title)
        {
            RootFolder = new Folder("/" + title);
        }

        public Folder RootFolder { get; }
    }

    public class Folder
    {
        internal Folder(string serverRelativeUrl)
        {
            ServerRelativeUrl = serverRelativeUrl;
        }

        public string ServerRelativeUrl { get; }
        public FileCollection Files { get; } = new FileCollection();
    }

    public class FileCollection : IEnumerable<File>
    {
        private readonly List<File> files = new List<File>();

        public File Add(FileCreationInformation parameters)
        {
            var file = new File(parameters.Url);
            // A file of the same name is replaced whatever Overwrite says.
            files.RemoveAll(f => f.Name == file.Name);
            files.Add(file);
            return file;
        }

        public IEnumerator<File> GetEnumerator() => files.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class File
    {
        internal File(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void DeleteObject()
        {
        }

        public ClientResult<long> StartUpload(Guid uploadId, Stream stream) => new ClientResult<long>(stream.Length);

        public ClientResult<long> ContinueUpload(Guid uploadId, long fileOffset, Stream stream) => new ClientResult<long>(fileOffset + stream.Length);

        public File FinishUpload(Guid uploadId, long fileOffset, Stream stream) => this;
    }

    public class ClientResult<T>
    {
        internal ClientResult(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    public class FileCreationInformation
    {
        public byte[] Content { get; set; }
        public Stream ContentStream { get; set; }
        public string Url { get; set; }
        public bool Overwrite { get; set; }
    }
}
