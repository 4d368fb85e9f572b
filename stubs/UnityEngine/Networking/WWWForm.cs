// Stand-in for UnityEngine.WWWForm (engine host): url-encoded fields, or multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<IMultipartFormSection> m_Sections = new List<IMultipartFormSection>();
        bool m_Multipart;

        public void AddField(string fieldName, string value)
        {
            m_Sections.Add(new MultipartFormDataSection(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Multipart = true;
            m_Sections.Add(new MultipartFormFileSection(fieldName, contents, fileName, mimeType));
        }

        internal byte[] Build(out string contentType)
        {
            if (m_Multipart)
            {
                // A new boundary is made on each Build, so two builds of the same form differ;
                // Unity's WWWForm picks its random boundary once, in its constructor.
                string boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N");
                contentType = "multipart/form-data; boundary=" + boundary;
                return MultipartForm.Serialize(m_Sections, boundary);
            }
            var text = new StringBuilder();
            foreach (IMultipartFormSection section in m_Sections)
            {
                if (text.Length > 0)
                    text.Append('&');
                text.Append(Uri.EscapeDataString(section.sectionName)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(section.sectionData)));
            }
            contentType = "application/x-www-form-urlencoded";
            return Encoding.UTF8.GetBytes(text.ToString());
        }
    }
}
