// Stand-in for the maker's shared add-in library (Welvidor.RevitCommonUtils): XML reading/writing over System.Xml.
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Welvidor.RevitCommonUtils
{
    public class CXmlParser : IDisposable
    {
        private XmlDocument m_doc;
        private string m_error = "";

        public bool openXmlForRead(string path)
        {
            try
            {
                m_doc = new XmlDocument();
                m_doc.Load(path);
                return true;
            }
            catch (Exception ex)
            {
                m_doc = null;
                m_error = ex.Message;
                return false;
            }
        }

        public string errorDesc()
        {
            return m_error;
        }

        //*** value is written only when the XPath finds a node
        public bool queryStringValue(string xpath, ref string value)
        {
            try
            {
                XmlNode node = m_doc.SelectSingleNode(xpath);
                if (node == null)
                {
                    m_error = "Node not found: " + xpath;
                    return false;
                }
                value = node.InnerText;
                return true;
            }
            catch (Exception ex)
            {
                m_error = ex.Message;
                return false;
            }
        }

        public bool queryDoubleValue(string xpath, ref double value)
        {
            string text = null;
            double d;
            if (!queryStringValue(xpath, ref text))
                return false;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                m_error = "Not a number at " + xpath + ": " + text;
                return false;
            }
            value = d;
            return true;
        }

        public bool createXmlFile(string rootElementName)
        {
            try
            {
                m_doc = new XmlDocument();
                m_doc.AppendChild(m_doc.CreateXmlDeclaration("1.0", "utf-8", null));
                m_doc.AppendChild(m_doc.CreateElement(rootElementName));
                return true;
            }
            catch (Exception ex)
            {
                m_error = ex.Message;
                return false;
            }
        }

        //*** "A/B" finds or creates element A under the root and B under A, then sets B's text
        public bool insertStringValue(string relativePath, string value)
        {
            try
            {
                XmlNode node = m_doc.DocumentElement;
                foreach (string name in relativePath.Split('/'))
                    node = node.SelectSingleNode(name) ?? node.AppendChild(m_doc.CreateElement(name));
                node.InnerText = value ?? "";
                return true;
            }
            catch (Exception ex)
            {
                m_error = ex.Message;
                return false;
            }
        }

        public bool saveXmlStream(Stream s)
        {
            try
            {
                m_doc.Save(s);
                return true;
            }
            catch (Exception ex)
            {
                m_error = ex.Message;
                return false;
            }
        }

        public void Dispose()
        {
            m_doc = null;
        }
    }
}
