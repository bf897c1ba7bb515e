using UnityEngine;

/// <summary>
/// Switches the replay view between cameras riding on one player's vehicle and fixed cameras in the
/// scene. Both sets are the children of "VehicleCameras" and "StaticCameras" under this object,
/// collected once in Start and all switched off.
/// </summary>
public class ReplayCameraManager : MonoBehaviour {
    GameObject[] vehicleCameras;
    GameObject[] staticCameras;
    bool replayCamerasOn = false;
    bool useStaticCameras = false;
    int currentVCamera = 0;
    int currentSCamera = 0;
    GameObject mainCamera;
    GameObject vehicleToTrack;
    [SerializeField]
    int trackVehicleNo = 0;

    [SerializeField]
    KeyCode toggleCamerasOnOff, nextCamera, previousCamera, closestStatic, toggleCamera;
	// Use this for initialization
	void Start ()
    {
        replayCamerasOn = false;
        mainCamera = GameObject.Find("Main Camera");
        int vehicleCameraCount = transform.FindChild("VehicleCameras").transform.childCount;
        vehicleCameras = new GameObject[vehicleCameraCount];

        for (int i = 0; i < vehicleCameras.Length; i++ )
        {
            vehicleCameras[i] = transform.FindChild("VehicleCameras").transform.GetChild(i).gameObject;
            vehicleCameras[i].SetActive(false);
        }
       
        int staticCameraCount = transform.FindChild("StaticCameras").transform.childCount;
        staticCameras = new GameObject[staticCameraCount];
        for (int i = 0; i < staticCameras.Length; i++)
        {
            staticCameras[i] = transform.FindChild("StaticCameras").transform.GetChild(i).gameObject;
            // Every static camera is handed the same player number that this manager follows.
            staticCameras[i].SendMessage("RecieveTarget", trackVehicleNo);
            staticCameras[i].SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The vehicle is looked up by name until one is found, e.g. trackVehicleNo 2 gives
        // "Player_2_Vehicle". Once found, the VehicleCameras holder is parented to it and zeroed, so
        // the mounted cameras move with it.
        if(!vehicleToTrack)
        {
            string vehicleName = "Player_" + trackVehicleNo.ToString() + "_Vehicle";
            vehicleToTrack = GameObject.Find(vehicleName);
            if (vehicleToTrack)
            {
                GameObject vehicleCameraHolder = transform.FindChild("VehicleCameras").gameObject;
                vehicleCameraHolder.transform.parent = vehicleToTrack.transform;
                vehicleCameraHolder.transform.localPosition = Vector3.zero;
                vehicleCameraHolder.transform.localRotation = Quaternion.identity;
            }
        }

        // All camera keys are ignored when neither set has any cameras.
        if (vehicleCameras.Length > 0 || staticCameras.Length > 0)
        {
            if(Input.GetKeyDown(toggleCamerasOnOff))
            {
                // Turning on always shows the vehicle camera at currentVCamera; turning off hides
                // the camera in use. The main camera is active exactly while the replay cameras are
                // off.
                replayCamerasOn = !replayCamerasOn;
                //if for some reason there is no main camera in the scene, stops trying to disable it
                //would still throw up an error since it tries to disable the parent which doesn't exist
                if (mainCamera)
                {
                    mainCamera.SetActive(!replayCamerasOn);
                }
                if (useStaticCameras)
                {
                    staticCameras[currentSCamera].SetActive(false);
                }
                vehicleCameras[currentVCamera].SetActive(replayCamerasOn);
                useStaticCameras = false;
            }
            if(replayCamerasOn)
            {
                if (Input.GetKeyDown(closestStatic) && vehicleToTrack)
                {
                    // Finds the static camera nearest the tracked vehicle, once there is one. The
                    // comparison is strict, so on a tie the lower index wins. Starting from
                    // float.MaxValue means the first camera is always taken before any later one.
                    int closest = 0;
                    //an arbitrary large number that will be replaced sooner rather than later
                    float closestDistance = float.MaxValue;
                    //we want to activate whichever is closest, so we find what it is
                    for (int i = 0; i < staticCameras.Length; i++)
                    {
                        //the distance is measured to the transform of the vehicle tank, since i can't remember exactly
                        //where the pivot of the tank is in reference to the gameobject
                        float currDistance = Vector3.Distance(vehicleToTrack.transform.position, 
                            staticCameras[i].transform.position);
                        if(currDistance < closestDistance)
                        {
                            closestDistance = currDistance;
                            closest = i;
                        }
                    }
                    //the camera currently in use is disabled before switching to the closest static camera
                    if (useStaticCameras)
                    {
                        staticCameras[currentSCamera].SetActive(false);
                        
                    }
                    else
                    {
                        vehicleCameras[currentVCamera].SetActive(false);
                    }
                    useStaticCameras = true;
                   
                    //then we set the current camera to the one we found out which is closest
                    //and then activate the camera to make it the one we're using
                    currentSCamera = closest;
                    staticCameras[currentSCamera].SetActive(true);
                }
                // Next and previous cycle only within the set in use and wrap at both ends. With 4
                // cameras, next from 3 goes to 0 and previous from 0 goes to 3.
                if(useStaticCameras)
                {
                    
                    // Because of the else, next wins if both keys go down in the same frame.
                    if(Input.GetKeyDown(nextCamera))
                    {
                        staticCameras[currentSCamera].SetActive(false);
                        currentSCamera++;
                        if(currentSCamera >= staticCameras.Length)
                        {
                            currentSCamera = 0;
                        }
                        staticCameras[currentSCamera].SetActive(true);
                    }
                    else if(Input.GetKeyDown(previousCamera))
                    {
                        staticCameras[currentSCamera].SetActive(false);
                        currentSCamera--;
                        if(currentSCamera < 0)
                        {
                            currentSCamera = staticCameras.Length -1;
                        }
                        staticCameras[currentSCamera].SetActive(true);
                    }
                    // Switching sets keeps each set's own index, so returning to a set shows the
                    // camera last used there.
                    if(Input.GetKeyDown(toggleCamera))
                    {
                        //disables the current static camera, then adjusts between that and the vehicle camera being used
                        staticCameras[currentSCamera].SetActive(false);
                        vehicleCameras[currentVCamera].SetActive(true);
                        useStaticCameras = false;
                    }
                }
                else
                {
                    if (Input.GetKeyDown(nextCamera))
                    {
                        vehicleCameras[currentVCamera].SetActive(false);
                        currentVCamera++;
                        if (currentVCamera >= vehicleCameras.Length)
                        {
                            currentVCamera = 0;
                        }
                        
                        vehicleCameras[currentVCamera].SetActive(true);
                    }
                    else if (Input.GetKeyDown(previousCamera))
                    {

                        vehicleCameras[currentVCamera].SetActive(false);
                        currentVCamera--;
                        if (currentVCamera < 0)
                        {
                            currentVCamera = vehicleCameras.Length - 1;
                        }
                        vehicleCameras[currentVCamera].SetActive(true);
                    }

                    // This shows the static camera at currentSCamera, which is 0 until one has
                    // been chosen.
                    if (Input.GetKeyDown(toggleCamera))
                    {
                        vehicleCameras[currentVCamera].SetActive(false);
                        staticCameras[currentSCamera].SetActive(true);
                        useStaticCameras = true;
                    }
                }
            }
        }
	}
}
