/*
 * Dumps each direct child of this object to a text file when the scene starts, one record per
 * child with its index, name, converted position, rotation and scale. Positions are scaled by 100
 * with x and z negated, and the x rotation is shifted by 90 degrees before writing.
 */
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public class name_and_position : MonoBehaviour {
	public name_and_position() {
	}
	public virtual void Start() {
		// Relative path, so the file lands in the process working directory; an existing file is
		// overwritten.
		StreamWriter writer = new StreamWriter("playground_asset_positions.txt");
		int i=0;
		while(i < this.gameObject.transform.GetChildCount()) {
			int objID = i;
			var objName = this.gameObject.transform.GetChild(i).name;
			// A child at local x 0.25 is written as -25; height comes from local y.
			float objPosX = this.gameObject.transform.GetChild(i).localPosition.x*(-100);
			float objPosZ = this.gameObject.transform.GetChild(i).localPosition.z*(-100);
			float objPosHeight = this.gameObject.transform.GetChild(i).localPosition.y*(100);
			float objRotX = this.gameObject.transform.GetChild(i).localRotation.eulerAngles.x+90;
			float objRotZ = this.gameObject.transform.GetChild(i).localRotation.eulerAngles.z;
			float objRotY = this.gameObject.transform.GetChild(i).localRotation.eulerAngles.y;
			var objScale = this.gameObject.transform.GetChild(i).localScale;
			// Position and rotation are written in x, z, y order although labelled (x,y,z); scale
			// uses Vector3's own formatting.
			writer.WriteLine("Objekt-ID: " + objID
			+ ", Objektname: "
			+ objName
			+ ", Objekt-Position (x,y,z): ("
			+ objPosX
			+ ","
			+ objPosZ
			+ ","
			+ objPosHeight
			+ "), Objekt-Rotation (x,y,z): ("
			+ objRotX
			+ ","
			+ objRotZ
			+ ","
			+ objRotY
			+ "), Objekt-Skalierung (x,y,z): "
			+ objScale);
			writer.WriteLine("--------------------");
			writer.WriteLine("\t\t\t\t");
			writer.WriteLine("\t\t\t\t");
			i++;
		}
		writer.Close();
	}
	public virtual void Main() {
	}
}
