using UnityEngine;

/// <summary>
/// One material slot of an MMObject. It steps the offset of its own copy of material on a timer,
/// wrapping or bouncing between startTextureOffset and textureReset.
/// </summary>
[System.Serializable]
public class MaterialAndOffset
{

    [SerializeField]
    Material material;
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
    [SerializeField]
    bool shouldMaterialAnimate = true;
    [SerializeField]
    bool startForward = true;


    Vector2 multiplier;
    Material materialClone;
    float _offset_time;
    public void Start()
    {
        // GetMaterial returns null until this has run.
        materialClone = Object.Instantiate(material) as Material;
        materialClone.mainTextureOffset = startTextureOffset;


        // startForward sets both axes together. Forward starts at startTextureOffset and moves up;
        // otherwise it starts at textureReset and moves down.
        if (startForward)
        {
            multiplier = new Vector2(1, 1);
        }
        else
        {
            materialClone.mainTextureOffset = textureReset;
            multiplier = new Vector2(-1, -1);
        }        
    }
    public Material GetMaterial()
    {
        return materialClone;
    }
    


    public void Update()
    {
        // When off, the copy is still used by the renderers but keeps its starting offset.
        if (shouldMaterialAnimate)
        {
            // _offset_time starts at 0, so the first step happens on the first Update.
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
