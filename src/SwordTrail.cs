/*
 * Builds a ribbon mesh behind inventoryHandler.activeInstanceOfWeapon. Each cycle adds two
 * vertices, at the target's origin and width along its local z, joined to the previous pair by two
 * triangles. Every cycle's age is kept in cycleTime, oldest first, and cycles older than deathTime
 * are trimmed from the front, so the buffers hold only the visible tail.
 */
using UnityEngine;

public class SwordTrail : MonoBehaviour {
	
	Transform target;
	Mesh mesh;
	
	Vector3[] vertices;
	Vector3[] allVertices;
	Vector3[] tempVector3;
	Vector2[] uv;
	int[] triangles;
	int[] allTriangles;
	int[] tempInt;
	float[] cycleTime;
	float[] tempFloat;

	public float width = 1;
	float minDeltaTime = 0.005f;
	
	int numberOfCyclesToRender;
	int numberOfCyclesToHide;
	float deathTime;
	float timeSinceLastCycle;
	int cycleNumber;

	InventoryHandler inventoryHandler;
	Stats stats;
	
	void Awake () {

		inventoryHandler = GameObject.Find ("InventoryHandler").GetComponent<InventoryHandler> ();
		stats = GameObject.Find ("player").GetComponent<Stats> ();
		target = inventoryHandler.activeInstanceOfWeapon;
		mesh = new Mesh();
		gameObject.GetComponent<MeshFilter>().mesh = mesh;
		mesh.vertices = new Vector3[0];
		mesh.uv = new Vector2[0];
		mesh.triangles = new int[0];
		cycleTime = new float[0];
		
	}

	void Start () {

		// Example: an attack time of 0.5 s keeps each segment for about 0.083 s.
		deathTime = stats.currentAttackTime / 6;
		
	}

	void Update () {

		timeSinceLastCycle += Time.deltaTime;
		// Throttle: frames within minDeltaTime of the last cycle add nothing.
		if(timeSinceLastCycle < minDeltaTime){
			return;
		}
		timeSinceLastCycle = 0;

		// Indices are cleared first so that swapping in a shorter vertex array does not leave
		// indices pointing past its end.
		mesh.triangles = new int[0];
		cycleNumber++;
		
		tempFloat = cycleTime;
		cycleTime = new float[cycleNumber];
		tempFloat.CopyTo (cycleTime, 0);
		numberOfCyclesToRender = 0;
		numberOfCyclesToHide = 0;
		
		// Since ages rise toward index 0, the expired cycles are always a leading block, which
		// lets the copies below skip them by count.
		for (int i = 0; i < cycleTime.Length; i++) {
			if(cycleTime[i] < deathTime){
				numberOfCyclesToRender++;
			} else {
				numberOfCyclesToHide++;
			}
			cycleTime [i] += Time.deltaTime;
		}
		
		tempVector3 = allVertices;
		allVertices = new Vector3[cycleNumber*2];
		if(numberOfCyclesToRender > 1){
			tempVector3.CopyTo(allVertices,0);
		}
		
		// The newest pair always takes the last two slots.
		allVertices[allVertices.Length - 2] = target.TransformPoint(0, 0, 0);
		allVertices[allVertices.Length - 1] = target.TransformPoint(0, 0, width);
		vertices = new Vector3[numberOfCyclesToRender*2];
		System.Array.Copy(allVertices, numberOfCyclesToHide*2, vertices, 0, numberOfCyclesToRender*2);
		mesh.vertices = vertices;
		
		// UVs
		uv = new Vector2[numberOfCyclesToRender*2];
		if(numberOfCyclesToRender > 1){
			for (int i = 1; i <= numberOfCyclesToRender; i++) {
				uv[i * 2 - 2] = new Vector2(Mathf.Lerp(0.95f, 0.05f, (float)i / numberOfCyclesToRender), 0.95f);
				uv[i * 2 - 1] = new Vector2(Mathf.Lerp(0.95f, 0.05f, (float)i / numberOfCyclesToRender), 0.05f);
			}
		}
		mesh.uv = uv;
		
		// Triangles
		tempInt = allTriangles;
		allTriangles = new int[cycleNumber*6-6];
		if(cycleNumber > 2){
			tempInt.CopyTo(allTriangles,0);
		}
		if (cycleNumber > 1) {
			// Joins the previous pair to the new one; with cycleNumber 3 this gives indices 2,3,4
			// and 3,4,5.
			allTriangles[allTriangles.Length-6] = cycleNumber*2-4;
			allTriangles[allTriangles.Length-5] = cycleNumber*2-3;
			allTriangles[allTriangles.Length-4] = cycleNumber*2-2;
			
			allTriangles[allTriangles.Length-3] = cycleNumber*2-3;
			allTriangles[allTriangles.Length-2] = cycleNumber*2-2;
			allTriangles[allTriangles.Length-1] = cycleNumber*2 - 1;
		}
		triangles = new int[0];
		if(numberOfCyclesToRender>1){
			triangles = new int[numberOfCyclesToRender * 6 - 6];
			System.Array.Copy(allTriangles, numberOfCyclesToHide*6, triangles, 0, numberOfCyclesToRender*6-6);
			for (int i = 0; i < triangles.Length; i++) {
				// Rebase the indices to match the vertex array, which now starts after the hidden
				// pairs.
				triangles[i] -= numberOfCyclesToHide*2;
			}
		}
		mesh.triangles = triangles;

		// Drop the expired cycles, so the next frame's indices build on the trimmed arrays.
		cycleNumber -= numberOfCyclesToHide;
		
		allVertices = vertices;
		allTriangles = triangles;
		
		tempFloat = cycleTime;
		cycleTime = new float[cycleNumber];
		System.Array.Copy (tempFloat,numberOfCyclesToHide,cycleTime,0,numberOfCyclesToRender);
		
	}
}
