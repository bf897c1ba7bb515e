/*
 * Simulates camera flashes scattered over one or more planes. Awake hides each plane and creates
 * flashCount flash objects per plane, each with its own material copy. Update relaunches a flash
 * whenever its timer expires, at a random spot on its plane facing the camera, then fades its
 * alpha up to 1 and back to 0.
 */
using UnityEngine;

public class CameraFlash : MonoBehaviour {
	[SerializeField]
	private GameObject flashPrefab;
	[SerializeField]
	private float flashSpeed = 4;
	[SerializeField]
	private int flashCount = 3;
	[SerializeField]
	private float flashScale = 1;
	[SerializeField]
	private float minimunSpawnTime = 1;
	[SerializeField]
	private float maximumSpawnTime = 1.5f;
	[SerializeField]
	private GameObject[] flashPlanes;
	[SerializeField]
	private GameObject mainCamera;
	[SerializeField]
	private Material flashMaterial;
	private GameObject[][] cameraFlashes;
	private float[][] _flash_timers;
	private bool[][] isFlash;
	
	// Use this for initialization
	void Awake ()
	{
		// With no planes or zero flashes the arrays stay unbuilt, and Update's loops then run zero
		// times.
		if(flashPlanes.Length > 0 && flashCount > 0)
		{
			cameraFlashes = new GameObject[flashPlanes.Length][];
			_flash_timers = new float[flashPlanes.Length][];
			isFlash = new bool[flashPlanes.Length][];
			for(int i = 0; i < flashPlanes.Length; i++)
			{
				flashPlanes[i].renderer.enabled = false;
				cameraFlashes[i] = new GameObject[flashCount];
				_flash_timers[i] = new float[flashCount];
				isFlash[i] = new bool[flashCount];
				for(int j = 0; j < flashCount; j++)
				{
					cameraFlashes[i][j] = Instantiate(flashPrefab, flashPlanes[i].transform.position, Quaternion.identity) as GameObject;
					cameraFlashes[i][j].transform.localScale *= flashScale;
					// A separate material instance per flash lets each one fade its own alpha
					// without touching the others or the shared flashMaterial.
					cameraFlashes[i][j].renderer.material = Instantiate(flashMaterial) as Material;
					cameraFlashes[i][j].transform.parent = flashPlanes[i].transform;
					// First flashes fire 0.1 to 0.3 seconds after start. Later ones use the
					// minimum and maximum spawn times.
					_flash_timers[i][j] = Time.time + Random.Range(0.1f, 0.3f);
					isFlash[i][j] = false;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		for(int i = 0; i < flashPlanes.Length; i++)
		{
			for(int j = 0; j < flashCount; j++)
			{
				if(Time.time > _flash_timers[i][j])
				{
					_flash_timers[i][j] = Time.time + Random.Range(minimunSpawnTime, maximumSpawnTime);
					isFlash[i][j] = true;
					// Local x and z fall between -5 and 5, times the plane's local scale, which
					// spans a default Unity plane of that scale. The 0.05 in y lifts the flash
					// just above the surface.
					cameraFlashes[i][j].transform.localPosition = new Vector3(Random.Range(-500f ,500f) / 100f * flashPlanes[i].transform.localScale.x, 0.05f, Random.Range(-500f ,500f) / 100f * flashPlanes[i].transform.localScale.z);
					Vector3 dir = mainCamera.transform.position - cameraFlashes[i][j].transform.position;
					dir.Normalize();
					cameraFlashes[i][j].transform.up = dir;
					// Alpha 0 with isFlash set makes the second loop fade in from fully
					// transparent.
					cameraFlashes[i][j].renderer.material.color = new Color(flashMaterial.color.r, flashMaterial.color.g, flashMaterial.color.b, 0); 
				}
			}
		}
		for(int i = 0; i < flashPlanes.Length; i++)
		{
			for(int j = 0; j < flashCount; j++)
			{
				Color flashColor = cameraFlashes[i][j].renderer.material.color;
				if(isFlash[i][j] && flashColor.a < 1)
				{
					// Alpha rises by flashSpeed per second. With 4, the fade in and the fade out
					// each take about 0.25 seconds.
					flashColor += new Color(0,0,0,flashSpeed * Time.deltaTime);
					cameraFlashes[i][j].renderer.material.color = flashColor;
					if(flashColor.a >= 1)
					{
						// Clamps alpha to exactly 1 and clears isFlash, so the next frame starts
						// the fade out.
						cameraFlashes[i][j].renderer.material.color = new Color(flashColor.r, flashColor.g, flashColor.b, 1);
						isFlash[i][j] = false;	
					}
				}
				else if(!isFlash[i][j] && flashColor.a > 0)
				{
					flashColor -= new Color(0,0,0,flashSpeed * Time.deltaTime);
					cameraFlashes[i][j].renderer.material.color = flashColor;
					if(flashColor.a <= 0)
					{
						cameraFlashes[i][j].renderer.material.color = new Color(flashColor.r, flashColor.g, flashColor.b, 0);
					}
				}
			}
		}
	}
}
