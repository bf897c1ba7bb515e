/*
 * Gives a group of objects a set of independently animated material copies. Start prepares each
 * entry and assigns the resulting materials to every object; Update then advances each entry.
 */
using UnityEngine;

[System.Serializable]
public class MMObject {

    //name each object
    [SerializeField]
    string objectName;
    [SerializeField]
    bool shouldAnimate = true;
    [SerializeField]
    GameObject[] animatedObjects;
    [SerializeField]
    MaterialAndOffset[] materials;

    public void Start()
    {
        if(shouldAnimate)
        {
            foreach (MaterialAndOffset materialAndOffset in materials)
            {
                materialAndOffset.Start();
            }

            // Slot i on every renderer takes the copy from materials[i], so the Start calls above
            // must come first for GetMaterial to return a material.
            Material[] allMaterials = new Material[materials.Length];
            for (int i = 0; i < materials.Length; i++)
            {
                allMaterials[i] = materials[i].GetMaterial();
            }
            foreach (GameObject animatedObject in animatedObjects)
            {

                animatedObject.renderer.materials = allMaterials;
            }
        }
    }
    public void Update ()
    {
        if (shouldAnimate)
        {
            foreach (MaterialAndOffset materialAndOffset in materials)
            {
                materialAndOffset.Update();
            }
        }
    }
}
