/*
 * Two serializable enums: per-group culling choice and the outside-all-areas fallback.
 */
using UnityEngine;

[System.Serializable]
public enum CullingOptions { _, Show, AlwaysHide };
[System.Serializable]
public enum CullingCameraOption_OutsideAllAreas { PrintErrorHideAllGroups, PrintErrorShowAllGroups, HideAllGroups, ShowAllGroups };
