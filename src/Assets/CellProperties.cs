using UnityEngine;

public class CellProperties {
	public float movable; //< Random variable which tells how hard it is to 'move onto' a field.
	public float light; //< Random variable which tells the amount of light of a field.
	public float nutrient; //< Random variable which tells the amount of nutrients for worms on a field.

	public CellProperties() {
		movable = 0f;
		light = 0f;
		nutrient = 0f;
	}

	public CellProperties(float[] values) {
		movable = values[0];
		light = values[1];
		nutrient = values[2];
	}

	public void Interpolate(float t, CellProperties from, CellProperties to) {
		movable = (1f - t) * from.movable + t * to.movable;
		light = (1f - t) * from.light + t * to.light;
		nutrient = (1f - t) * from.nutrient + t * to.nutrient;
	}
}
