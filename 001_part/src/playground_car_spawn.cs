/*
 * Spawns a random one of four car prefabs at this object's pose after a random delay, keeps it for
 * 11 seconds, destroys it and picks again, with randomizer and place_car calling each other. The
 * cycle starts only when render_side matches main_obj's y rotation: side 1 needs a nonzero angle,
 * side 2 needs zero, and any other value spawns nothing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class playground_car_spawn : MonoBehaviour {
	public GameObject car_type_a;
	public GameObject car_type_b;
	public GameObject car_type_c;
	public GameObject car_type_d;
	public int render_side;
	public Transform main_obj;
	private GameObject car_selected;

	public playground_car_spawn() {
	}

	public virtual void Start() {
		if (render_side == 1) {
			if (main_obj.localEulerAngles.y != 0) {
				randomizer();
			}
		}
		else if (render_side == 2) {
			if (main_obj.localEulerAngles.y == 0) {
				randomizer();
			}
		}
	}

	public virtual void randomizer() {
		int random_number;
		// The integer range excludes the maximum, so 0 to 3.
		random_number = Random.Range(0, 4);
		switch (random_number) {
			case 0:
				car_selected = car_type_a;
				break;
			case 1:
				car_selected = car_type_b;
				break;
			case 2:
				car_selected = car_type_c;
				break;
			case 3:
				car_selected = car_type_d;
				break;
		}
		StartCoroutine(place_car(car_selected));
	}

	public virtual IEnumerator place_car(GameObject car_selected) {
		yield return new WaitForSeconds(Random.Range(1f, 15f));
		GameObject generatedObject = Instantiate(car_selected, transform.position, transform.rotation);
		// Disabling it before its Start runs keeps the clone active despite the prefab's
		// disable_on_start.
		generatedObject.GetComponent<disable_on_start>().enabled = false;
		yield return new WaitForSeconds(11);
		Destroy(generatedObject);
		this.randomizer();
	}
	public virtual void Main() {
	}
}
