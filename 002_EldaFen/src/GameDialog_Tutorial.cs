using UnityEngine;

/// <summary>
/// A tutorial prompt: the step number, and pointers at the fruit and at its target where the game
/// camera shows them. A zero position hides its pointer.
/// </summary>
public class GameDialog_Tutorial : Dialog
{
	public FontSelector step;
	public Transform pointerFrom;
	public Transform pointerTo;

	public void Set(Vector3 pWorldFrom, int pStep, Vector3 pWorldTarget)
	{
		step.SetText(pStep.ToString());

		Place(pointerFrom, pWorldFrom);
		Place(pointerTo, pWorldTarget);
	}

	private void Place(Transform pPointer, Vector3 pWorld)
	{
		pPointer.gameObject.SetActive(pWorld != Vector3.zero);

		Camera ui = UnityHelper.FindCameraUpTree(gameObject);
		Vector3 screen = GameGlobal.camera.GetComponent<Camera>().WorldToScreenPoint(pWorld);
		screen.z = pPointer.position.z - ui.transform.position.z;
		pPointer.position = ui.ScreenToWorldPoint(screen);
	}
}
