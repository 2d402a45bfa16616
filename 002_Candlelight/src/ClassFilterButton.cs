/*
 * Holds a class for a filter button and shows its aggregats icon; a null class keeps the previous
 * icon.
 */
using UnityEngine;

public class ClassFilterButton : MonoBehaviour {

	public AsyncImage classImage;
	private ClassData classData;

	public ClassData GetClass () {
		return classData;
	}

	public void setClass (ClassData classData) {
		this.classData = classData;

		if(classData != null)
			classImage.SetImage ("aggregats", classData.GetID () + ".png", 1, "png");
	}
}
