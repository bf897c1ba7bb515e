using UnityEngine;

/// <summary>
/// One entry of TextureAnimator. It appends its own copy of material to the renderers' lists and
/// steps that copy's offset on a timer, wrapping or bouncing between startTextureOffset and
/// textureReset.
/// </summary>
[System.Serializable]
public class AnimatedObject {

    //name each object
    [SerializeField]
    string objectName;
    [SerializeField]
    bool shouldAnimate = true;
    [SerializeField]
    GameObject[] animatedObjects;
    [SerializeField]
    Material material;

    [SerializeField]
    bool startForward = true;


    [SerializeField]
    Vector2 startTextureOffset;
    //how much to increase it by each time Unity increments it
    [SerializeField]
    Vector2 textureOffsetStep;
    //where to stop moving the texture
    [SerializeField]
    Vector2 textureReset;
    [SerializeField]
    float timeStep;
    [SerializeField]
    bool shouldReverse;
    Vector2 multiplier;
    Material materialClone;
    float _offset_time;

    public void Start()
    {
        if (shouldAnimate)
        {
            // Working on a copy leaves the material asset unchanged and lets each entry keep its
            // own offset.
            materialClone = Object.Instantiate(material) as Material;
            materialClone.mainTextureOffset = startTextureOffset;

            // The list is read from the first object only, and the copy is added at the end. Every
            // object then gets that same list in place of its own.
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
        
            // With startForward false, the offset still starts at startTextureOffset. The first
            // step takes it below that, so it jumps to textureReset or, with shouldReverse, turns
            // forward.
            if (startForward)
            {
                multiplier = new Vector2(1, 1);
            }
            else
            {
                multiplier = new Vector2(-1, -1);
            }
        }
    }

    //have to use time.time instead of deltatime because deltatime only affects
    //the look of the object on the screen, not what's happening behind the scenes, whereas
    //time.time actually affects when the code gets executed
    public void Update()
    {
        if (shouldAnimate)
        {
            // _offset_time starts at 0, so the first step happens on the first Update. After that,
            // at most one step per frame and timeStep seconds apart.
            if (Time.time > _offset_time)
            {
                _offset_time = Time.time + timeStep;
                materialClone.mainTextureOffset += new Vector2(textureOffsetStep.x * multiplier.x, textureOffsetStep.y * multiplier.y); 
                //going in a positive direction on the texture
                //i.e. it moves to the left, causing the tank to look like it's
                //moving backwards
                if (multiplier.x == 1)
                {
                    //if we're approaching the start of the next texture, reset it
                    //this should be the default, so it's fine
                    if (materialClone.mainTextureOffset.x > textureReset.x)
                    {

                        //last part is checking if it should reverse or not at the end
                        //usually on the backwards textures, i made it forward to start with,
                        //so that they have to hit reverse afterwards to go backwards
                        if (shouldReverse)
                        {
                            // Only the direction flips. The offset is left past the limit and the
                            // next step moves it back.
                            multiplier = new Vector2(-1, multiplier.y);
                        }
                        else
                        {
                            materialClone.mainTextureOffset = new Vector2(startTextureOffset.x, materialClone.mainTextureOffset.y);
                        }
                    }
                }
                //going in a negative direction on the texture
                //i.e. it moves to the right, causing the tank to look like it's
                //moving forward
                else
                {
                    //if we're in the previous texture, reset it to the end
                    if (materialClone.mainTextureOffset.x < startTextureOffset.x)
                    {

                        //last part is checking if it should reverse or not at the end
                        //usually on the forwards textures, i made it backwards to start with
                        //so that they have to hit reverse afterwards to go forwards
                        if (shouldReverse)
                        {
                            multiplier = new Vector2(1, multiplier.y);
                        }
                        else
                        {
                            materialClone.mainTextureOffset = new Vector2(textureReset.x, materialClone.mainTextureOffset.y);
                        }
                    }
                }





                // y is handled independently of x, so the two axes may turn at different times.
                if (multiplier.y == 1)
                {
                    if (materialClone.mainTextureOffset.y > textureReset.y)
                    {

                        //last part is checking if it should reverse or not at the end
                        //usually on the backwards textures, i made it forward to start with,
                        //so that they have to hit reverse afterwards to go backwards
                        if (shouldReverse)
                        {
                            multiplier = new Vector2(multiplier.x, -1);
                        }
                        else
                        {
                            materialClone.mainTextureOffset = new Vector2(materialClone.mainTextureOffset.x, startTextureOffset.y);
                        }
                    }

                }
                //going in a negative direction on the texture
                else
                {
                    //if we're in the previous texture, reset it to the end
                    if (materialClone.mainTextureOffset.y < startTextureOffset.y)
                    {
                        //last part is checking if it should reverse or not at the end
                        //usually on the forwards textures, i made it backwards to start with
                        //so that they have to hit reverse afterwards to go forwards
                        if (shouldReverse)
                        {
                            multiplier = new Vector2(multiplier.x, 1);
                        }
                        else
                        {
                            materialClone.mainTextureOffset = new Vector2(materialClone.mainTextureOffset.x, textureReset.y);
                        }
                    }
                }
            }
        }
    }
}
