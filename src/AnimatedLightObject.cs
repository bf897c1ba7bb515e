/*
 * Scrolls a copied material's main texture and lightmap offsets at a steady speed per second on a
 * group of objects. Start copies the material, sets both starting offsets and appends the copy to
 * each object's materials; Update then moves each enabled offset along. Start must run first, with
 * shouldAnimate set, because Update writes to the copy that Start makes.
 */
using UnityEngine;

[System.Serializable]
public class AnimatedLightObject  {

    [SerializeField]
    string ObjectName;
    [SerializeField]
    bool shouldAnimate = true;
    [SerializeField]
    GameObject[] animatedObjects;
    [SerializeField]
    Material material;
    [SerializeField]
    bool animateMainTexture;
    [SerializeField]
    bool animateLightmapTexture;

    [SerializeField]
    Vector2 startMainOffset;
    [SerializeField]
    Vector2 mainOffsetSpeed;
    [SerializeField]
    Vector2 startLightOffset;
    [SerializeField]
    Vector2 lightOffsetSpeed;


    Material materialClone;
    Vector2 mainOffset;
    Vector2 lightOffset;

    public void Start ()
    {
       if(shouldAnimate)
       {
           // Changing the copy's offsets leaves the original asset untouched, so other renderers
           // that share it do not scroll.
           materialClone = Object.Instantiate(material) as Material;
           materialClone.SetTextureOffset("_MainTex", startMainOffset);
           mainOffset = startMainOffset;
           materialClone.SetTextureOffset("_LightMap", startLightOffset);
           lightOffset = startLightOffset;
            // The material list is read from the first object alone, so animatedObjects needs at
            // least one entry; every object then gets that list with the copy added as the last
            // slot.
            int numberOfExistingMaterials = animatedObjects[0].renderer.materials.Length;
            Material[] replacementMaterials = new Material[numberOfExistingMaterials + 1];
            for (int x = 0; x < numberOfExistingMaterials; x++)
            {
                replacementMaterials[x] = animatedObjects[0].renderer.materials[x];
            }
            replacementMaterials[numberOfExistingMaterials] = materialClone;
            foreach (GameObject animatedObject in animatedObjects)
            {
                animatedObject.renderer.materials = replacementMaterials;
            }
       }
    }
    public void Update ()
    {
        if(shouldAnimate)
        {
            if(animateMainTexture)
            {
                // Scaling by deltaTime makes the speed a rate per second, so a speed of (0.5, 0)
                // moves the offset 0.5 per second at any frame rate.
                mainOffset += mainOffsetSpeed * Time.deltaTime;
                materialClone.SetTextureOffset("_MainTex", mainOffset);
            }
            if (animateLightmapTexture)
            {
                lightOffset += lightOffsetSpeed * Time.deltaTime;
                materialClone.SetTextureOffset("_LightMap", lightOffset);
            }
        }
    }
}
