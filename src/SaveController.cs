/*
 * Keeps deaths and the win as XML in the persistent data folder and respawns a flower and a grave
 * for each saved death at scene start. SaveData reads the whole file, appends one death or sets
 * won, and rewrites it. Load returns an empty container when the file is absent, so the first save
 * creates the file. HasSave only checks that the file exists.
 */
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
	/// <summary>
	/// Set to 1 by SaveData on a win. Nothing here resets it to 0.
	/// </summary>
	public int won;

	public void Save(string path) {
		var serializer = new XmlSerializer(typeof(SaveDataContainer));
		// FileMode.Create truncates an existing file, so each save replaces the whole contents.
		using(var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None)) {
			using(StreamWriter writer = new StreamWriter(stream, Encoding.UTF8)){
				serializer.Serialize(writer, this);
			}
		}
	}

	public static SaveDataContainer Load(string path) {
		if(!File.Exists(path)) {
			return new SaveDataContainer();
		}
		
		var serializer = new XmlSerializer(typeof(SaveDataContainer));
		SaveDataContainer data = new SaveDataContainer();
		using(var stream = new FileStream(path, FileMode.Open)) {
			var reader = new XmlTextReader(stream);
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			reader.XmlResolver = null;
			data = serializer.Deserialize(reader) as SaveDataContainer;
		}
		return data;
	}
}

/// <summary>
/// point is where the flower goes, shiftPoint is where the grave goes, and rotation is the Euler
/// angles in degrees applied to the grave. XmlSerializer needs the parameterless constructor.
/// </summary>
public class DeathPoint {
	public Vector3 point;
	public Vector3 rotation;
	public Vector3 shiftPoint;

	public DeathPoint() {}

	/// <summary>
	/// The arguments come in the order point, shiftPoint, rotation, which is not the order of the
	/// fields.
	/// </summary>
	public DeathPoint(Vector3 p, Vector3 s, Vector3 r) {
		point = p;
		shiftPoint = s;
		rotation = r;
	}
}

/// <summary>
/// Writes deaths and the win to the save file, and places the flower and grave of each saved death
/// when the scene starts. The saved points are the spots the death scene placed them from, so they
/// are placed on the ground below again.
/// </summary>
public class SaveController : MonoBehaviour {
	public string fileName = "save.xml";

	public static SaveController instance {get; private set;}

	void Awake() {
		instance = this;
	}

	void Start() {
		SaveDataContainer data = SaveDataContainer.Load(SavePath());
		foreach(DeathPoint d in data.deathPoints) {
			GameObject flower = Instantiate(GameplayController.instance.deathFlower) as GameObject;
			Util.instance.PhysicsPlaceObject(d.point, flower);
			GameObject grave = Instantiate(GameplayController.instance.graveStone) as GameObject;
			Util.instance.PhysicsPlaceObject(d.shiftPoint, grave, false);
			// The rotation is applied after placement, on top of whatever orientation placement
			// gave.
			grave.transform.Rotate(d.rotation);
			GameplayController.instance.graveStones.Add(grave);
		}
	}

	string SavePath() {
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	public bool HasSave() {
		return File.Exists(SavePath());
	}

	/// <summary>
	/// A win only sets the flag. The death positions are added only when won is false.
	/// </summary>
	public void SaveData(Vector3 flowerPos, Vector3 gravePos, Vector3 rotation, bool won) {
		SaveDataContainer data = SaveDataContainer.Load(SavePath());
		if(won) {
			data.won = 1;
		} else {
			data.deathPoints.Add(new DeathPoint(flowerPos, gravePos, rotation));
		}
		data.Save(SavePath());
	}
}
