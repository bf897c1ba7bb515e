using UnityEngine;

/// <summary>
/// Copy of the culling options for the automatic culling areas.
/// </summary>
[System.Serializable]
public enum CullingOptions_Auto { _, Show, AlwaysHide };
//Settings for when the camera is not within any culling areas.
[System.Serializable]
public enum CullingCameraOption_OutsideAllAreas_Auto { PrintErrorHideAllGroups, PrintErrorShowAllGroups, HideAllGroups, ShowAllGroups };
