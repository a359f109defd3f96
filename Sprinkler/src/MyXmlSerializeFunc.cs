/*
 * Saves one object of type T to a fixed file path as XML and reads it back.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Sprinkler
{
    /// <summary>
    /// 指定したファイルにオブジェクトをXMLで保存し、読み込むクラスです
    /// </summary>
    public class MyXmlSerializeFunc<T>
    {
        /// <summary>XMLファイルのパスです</summary>
        private string _xmlFilePath;

        public MyXmlSerializeFunc(string xmlFilePath)
        {
            // The path is stored as given; nothing is checked until a save or load runs.
            _xmlFilePath = xmlFilePath;
        }

        /// <summary>オブジェクトをXMLファイルに保存します</summary>
        public void SetXMLObject(T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // FileMode.Create overwrites an existing file or creates a new one.
            using (FileStream fs = new FileStream(_xmlFilePath, FileMode.Create))
            {
                serializer.Serialize(fs, obj);
            }
        }

        /// <summary>XMLファイルからオブジェクトを読み込みます（ファイルがない場合、Tとして読めない場合はnull）</summary>
        public object GetXMLObject()
        {
            // A missing file gives null without raising an exception.
            if (!File.Exists(_xmlFilePath))
            {
                return null;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (FileStream fs = new FileStream(_xmlFilePath, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    // XmlSerializer reports malformed XML or a mismatched root as
                    // InvalidOperationException, which gives null here; other exceptions, such as
                    // I/O errors, propagate. The result is typed object, so callers cast it.
                    return serializer.Deserialize(fs);
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
        }
    }
}
