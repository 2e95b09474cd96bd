using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Text;

/// <summary>
/// Saved data of one triangle slot: its index, its neighbours' indices and its state.
/// </summary>
public class TriSlotData {
	public int index;
	public List<int> neighbors = new List<int>();
	public State savedState;

	public TriSlotData() {}

	public TriSlotData(int index, List<int> neighbors, State savedState) {
		this.index = index;
		this.neighbors = neighbors;
		this.savedState = savedState;
	}
}

/// <summary>
/// The slots of one ground mesh.
/// </summary>
public class MeshData {
	[XmlArray("TriSlots"), XmlArrayItem("TriSlot")]
	public List<TriSlotData> TriSlots = new List<TriSlotData>();

	public MeshData() {}

	public MeshData(List<TriSlotData> triSlots) {
		TriSlots = triSlots;
	}
}

[XmlRoot("TriSlotContainer")]
public class TriSlotContainer {
	[XmlArray("Meshes"), XmlArrayItem("Mesh")]
	public List<MeshData> Meshes = new List<MeshData>();

	/// <summary>
	/// Writes the container as XML, replacing any existing file.
	/// </summary>
	public void Save(string path) {
		var serializer = new XmlSerializer(typeof(TriSlotContainer));
		using(var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None)) {
			using(StreamWriter writer = new StreamWriter(stream, Encoding.UTF8)) {
				serializer.Serialize(writer, this);
			}
		}
	}
}
