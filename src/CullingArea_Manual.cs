using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CullingAreaGroupSettings
{
	public CullingGroup_Manual script;

	public CullingOptions cullingOptions;
	
	public bool hideFromEditor = false;
}

public class CullingArea_Manual : MonoBehaviour {

	//Remember that this script has to be attached to an active entity (INACTIVE ELEMENTS CANNOT EXECUTE SCRIPTS )
	
	[SerializeField]public List<CullingAreaGroupSettings> groupsList;
	public Color gizmoColor;
	
	void OnDrawGizmosSelected () {
		Gizmos.color = gizmoColor;
		// The cube is centred on the object and sized by its local scale, so scaling the object
		// resizes the drawn area.
		Gizmos.DrawCube(transform.position, transform.localScale);
	}
}
