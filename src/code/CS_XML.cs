/*
 * Static helpers for reading and writing XML files. The "WithDefaultPath" variants turn a bare
 * name into a path under persistentDataPath/Datas/ with ".xml" appended. Loading returns null when
 * the file is missing. LoadXML keeps one shared reader in textReader so that Close, and the array
 * form of CreateXML, can close it later.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class CS_XML : MonoBehaviour {

	public static XmlTextReader textReader;
	/// <summary>
	/// Example: "save" becomes persistentDataPath + "/Datas/save.xml".
	/// </summary>
	public static string DEFAULT_DATA_PATH = Application.persistentDataPath+"/Datas/";
	
	public static XmlDocument LoadXMLAsDocWithDefaultPath (string filename){
		string filePath = DEFAULT_DATA_PATH+filename+".xml";
		return LoadXMLAsDoc(filePath);
	}
	
	public static XmlDocument LoadXMLAsDoc (string filepath){
		if (System.IO.File.Exists(filepath)){
			XmlDocument doc = new XmlDocument();
			// With no resolver, the document's external resources are not fetched while loading.
			doc.XmlResolver = null;
			doc.Load(filepath);
			return doc;
		}
		print ("Unexists path : "+ filepath);
		return null;
	}
	
	public static XmlTextReader LoadXMLWithDefaultPath (string filename){
		string filePath = DEFAULT_DATA_PATH+filename+".xml";
		return LoadXML(filePath);
	}
	
	public static XmlTextReader LoadXML (string filepath){
			if (System.IO.File.Exists(filepath)){
				print ("File exists !");
				// The reader is also kept in the static field; the caller reads from the returned
				// reference.
				textReader = new XmlTextReader(filepath);
				textReader.XmlResolver = null;
				return textReader;
			}
			return null;
	}
	
	public static void Close (){
		if (textReader != null){
			textReader.Close();
		}
	}
	
	public static void CreateXMLWithDefaultPath (string filename, string data){
		string filePath = DEFAULT_DATA_PATH+filename+".xml";
		CreateXML(filePath, data);
	}
	
	public static void CreateXMLWithDefaultPath (string filename,  string[] elements, string[] datas){
		string filePath = DEFAULT_DATA_PATH+filename+".xml";
		CreateXML (filePath,elements,datas);
	}
	
	public static void CreateXML (string filepath, string data){
		// Only the default data folder is created, whatever folder filepath names.
		if (!Directory.Exists(DEFAULT_DATA_PATH)){
			Directory.CreateDirectory(DEFAULT_DATA_PATH);
		}
		// The file is overwritten if it already exists.
		StreamWriter sw = new StreamWriter(filepath);
		sw.Write(data);
		sw.Close();
	}
	
	public static void CreateXML (string filepath,  string[] elements, string[] datas){
		// Closing the shared reader first releases its file, in case that file is the one being
		// rewritten.
		if (textReader != null){
			textReader.Close();
		}
		if (!Directory.Exists(DEFAULT_DATA_PATH)){
			Directory.CreateDirectory(DEFAULT_DATA_PATH);
		}
		
		StreamWriter sw = new StreamWriter(filepath);

		sw.WriteLine ("<xml>");
		for (int i = 0 ; i < elements.Length; i ++){
			// datas must have at least as many items as elements. Example: element "a" with data
			// "x<y" writes <a>x&lt;y</a> inside a root <xml> element.
			sw.WriteLine("<" + elements[i]+">" +System.Security.SecurityElement.Escape(datas[i]) + "</"+elements[i]+">");
		}
		sw.Write("</xml>");
		sw.Close();
	}

	public static void SaveXmlDoc(XmlDocument doc, string filename)
	{
		string filepath = DEFAULT_DATA_PATH + filename+".xml";
		// Saves to the default folder without creating it, and overwrites any existing file.
		doc.Save(filepath);
	}
}
