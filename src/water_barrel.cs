/*
 * Spent water source: hides its mesh, disables its collider and drops the water tag for time
 * seconds, then restores all three.
 */
using UnityEngine;
using System.Collections;

public class water_barrel : MonoBehaviour, IInterractable {

    public bool global_water;

	public int time = 30;

	public bool enable = true;

	public void Use()
	{
		enable = false;
		StartCoroutine ("wait");
	}

	IEnumerator wait()
	{
        MeshRenderer mesh = GetComponent<MeshRenderer>();
        Collider col = GetComponent<Collider>();

        mesh.enabled = false;
        col.enabled = false;

        tag = "Untagged";

        yield return new WaitForSeconds(time);
        mesh.enabled = true;
        col.enabled = true; 

        tag = "water";
	}
}
