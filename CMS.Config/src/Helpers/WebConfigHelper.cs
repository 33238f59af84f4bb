/*
 * Writes database connection settings into the appSettings section of an XML configuration file.
 * SaveToWebConfig builds a fixed map of eight keys to values and loads the file. For each key it
 * updates every matching add element, or appends a new one when none matches. The document is then
 * saved back to the same path, so the whole change is a single load, edit and save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CMS.DB;

namespace CMS.Config.Helpers
{
    internal static class WebConfigHelper
    {
        /// <summary>
        /// Saves the new sql settings into the web.config
        /// </summary>
        /// <param name="fileName">Path of the web.config</param>
        /// <param name="type">Type of the sql DB</param>
        /// <param name="webServicePath">Path of the web service</param>
        /// <param name="server">Name of the server</param>
        /// <param name="connectionName">Name of the connection</param>
        /// <param name="user">User of the sql server</param>
        /// <param name="password">Password of the sql server</param>
        /// <param name="port">Port the sql server is using</param>
        /// <param name="database">Database name</param>
        public static void SaveToWebConfig(
            string fileName, DatabaseType type, 
            string webServicePath, string server, string connectionName,
            string user, string password, int port, string database)
        {
            // The database type and the port are stored through ToString; the keys are the exact
            // names written as key attributes.
            var dic = new Dictionary<string, string>
            {
                { "DatabaseType", type.ToString() },
                { "FilePath", webServicePath },
                { "ConnectionServer", server },
                { "ConnectionName", connectionName },
                { "ConnectionUser", user },
                { "ConnectionPassword", password },
                { "ConnectionPort", port.ToString() },
                { "ConnectionDatabase", database }
            };
            
            var doc = new XmlDocument();
            doc.Load(fileName);
            XmlElement root = doc.DocumentElement;
            // The indexer returns the first child element named appSettings, or null. If the root
            // has no such direct child, the loop below throws before anything is saved.
            XmlNode setting = root["appSettings"];
            foreach (var pair in dic)
            {
                var found = false;
                // Every child with a matching key is updated, not only the first, so duplicate
                // entries all receive the new value.
                foreach (XmlNode node in setting.ChildNodes)
                {
                    // Non-element nodes such as comments and whitespace have null Attributes and
                    // are skipped.
                    if (node.Attributes == null)
                    {
                        continue;
                    }
                    var key = node.Attributes.GetNamedItem("key");
                    var value = node.Attributes.GetNamedItem("value");
                    // An element that lacks either the key or the value attribute is left
                    // untouched and does not count as found, so a key-only entry leads to a
                    // second, complete entry being appended.
                    if (key == null || value == null)
                    {
                        continue;
                    }
                    var keyValue = key.Value;
                    var valueValue = value.Value;
                    if (keyValue != pair.Key)
                    {
                        continue;
                    }
                    // Because keyValue equals pair.Key here, dic[keyValue] is pair.Value; the
                    // attribute is only written when its text differs.
                    if (valueValue != dic[keyValue].ToString())
                    {
                        value.Value = dic[keyValue];
                    }
                    found = true;
                }
                if (found)
                {
                    continue;
                }
                // The new element takes the root element's namespace URI so it lives in the same
                // namespace as the document.
                XmlNode element = doc.CreateNode(XmlNodeType.Element, "add", doc.DocumentElement.NamespaceURI);
                var att = doc.CreateAttribute("key");
                att.Value = pair.Key;
                var at2 = doc.CreateAttribute("value");
                at2.Value = pair.Value;

                element.Attributes.Append(att);
                element.Attributes.Append(at2);
                // New entries are appended after the existing children, so missing keys end up at
                // the end of appSettings.
                setting.AppendChild(element);
            }
            // The file is overwritten in place; if loading or a lookup throws earlier, nothing is
            // written.
            doc.Save(fileName);
        }
    }
}
