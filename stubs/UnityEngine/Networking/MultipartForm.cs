// Stand-in for UnityEngine.Networking's multipart form sections (engine host): named parts serialized as multipart/form-data.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public string sectionName { get; private set; }
        public byte[] sectionData { get; private set; }
        public string fileName { get { return null; } }
        public string contentType { get; private set; }

        public MultipartFormDataSection(string name, string data)
        {
            sectionName = name;
            // A null or empty string gives an empty section body here, unlike Unity, whose
            // constructor throws an ArgumentException when there is no body data.
            sectionData = Encoding.UTF8.GetBytes(data ?? "");
            contentType = "text/plain; charset=utf-8";
        }

        public MultipartFormDataSection(string name, byte[] data)
        {
            sectionName = name;
            sectionData = data;
        }
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        public string sectionName { get; private set; }
        public byte[] sectionData { get; private set; }
        public string fileName { get; private set; }
        public string contentType { get; private set; }

        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            sectionName = name ?? "file";
            // Null or empty data is stored as given here, unlike Unity, whose constructor throws
            // an ArgumentException when there is no body data.
            sectionData = data;
            this.fileName = fileName ?? "file.dat";
            this.contentType = contentType ?? "application/octet-stream";
        }
    }

    static class MultipartForm
    {
        public static byte[] Serialize(List<IMultipartFormSection> sections, string boundary)
        {
            var body = new MemoryStream();
            foreach (IMultipartFormSection section in sections)
            {
                var head = new StringBuilder();
                head.Append("--").Append(boundary).Append("\r\n");
                head.Append("Content-Disposition: form-data; name=\"").Append(section.sectionName).Append('"');
                if (section.fileName != null)
                    head.Append("; filename=\"").Append(section.fileName).Append('"');
                head.Append("\r\n");
                if (section.contentType != null)
                    head.Append("Content-Type: ").Append(section.contentType).Append("\r\n");
                head.Append("\r\n");
                Write(body, head.ToString());
                if (section.sectionData != null)
                    body.Write(section.sectionData, 0, section.sectionData.Length);
                Write(body, "\r\n");
            }
            Write(body, "--" + boundary + "--\r\n");
            return body.ToArray();
        }

        static void Write(MemoryStream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
