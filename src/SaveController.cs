using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

[XmlRoot("SaveData")]
public class SaveDataContainer {
	[XmlArray("DeathPoints"), XmlArrayItem("DeathPoint")]
	public List<DeathPoint> deathPoints = new List<DeathPoint>();
	public int won;

	/// <summary>
	/// FileMode.Create truncates any existing file, so each save rewrites the whole container.
	/// </summary>
	public void Save(string path) {
		var serializer = new XmlSerializer(typeof(SaveDataContainer));
		using(var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None)) {
			using(StreamWriter writer = new StreamWriter(stream, Encoding.UTF8)){
				serializer.Serialize(writer, this);
			}
		}
	}

	/// <summary>
	/// A missing file yields an empty container, with no death points and won 0, rather than an
	/// error.
	/// </summary>
	public static SaveDataContainer Load(string path) {
		if(!File.Exists(path)) {
			return new SaveDataContainer();
		}
		
		var serializer = new XmlSerializer(typeof(SaveDataContainer));
		SaveDataContainer data = new SaveDataContainer();
		using(var stream = new FileStream(path, FileMode.Open)) {
			var reader = new XmlTextReader(stream);
			// With no resolver, external entities and DTDs referenced by the file are not fetched.
			reader.XmlResolver = null;
			data = serializer.Deserialize(reader) as SaveDataContainer;
		}
		return data;
	}
}

public class DeathPoint {
	public Vector3 point;
	public Vector3 rotation;
	public Vector3 shiftPoint;

	public DeathPoint() {}

	public DeathPoint(Vector3 p, Vector3 s, Vector3 r) {
		point = p;
		shiftPoint = s;
		rotation = r;
	}
}
