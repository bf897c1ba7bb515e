using UnityEngine;

/// <summary>
/// Steps the main texture offset of the referenced material on a timer. It either wraps between
/// startTextureOffset and textureReset or, with shouldReverse, bounces between them. The offset is
/// written to that material itself, so every renderer sharing it scrolls together.
/// </summary>
public class TextureOffsetRepeat : MonoBehaviour {

    [SerializeField]
    Material texture;
    [SerializeField]
    Vector2 multiplier = new Vector2(1,1);

    //where to start the texture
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
    float _offset_time;

    [SerializeField]
    bool shouldReverse;
	// Use this for initialization
	void Start ()
    {
        // A multiplier of -1 on an axis starts that axis at textureReset, the far end, so it moves
        // down toward startTextureOffset. In Update, any value other than exactly 1 takes the
        // negative-direction checks.
        texture.mainTextureOffset = startTextureOffset;
        if(multiplier.x == -1)
        {
            texture.mainTextureOffset = new Vector2(textureReset.x, texture.mainTextureOffset.y);
        }
        if (multiplier.y == -1)
        {
            texture.mainTextureOffset = new Vector2(texture.mainTextureOffset.x, textureReset.y);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        // These log and draw lines every frame and do not touch the offset.
        print(name);
        Debug.DrawLine(transform.position, transform.up * 1000, Color.red);
        Debug.DrawLine(transform.position, transform.right * 1000, Color.blue);
        Debug.DrawLine(transform.position, transform.forward * 1000, Color.green);

        // At most one step per frame, and none sooner than timeStep seconds after the last. The
        // rate is per step, not per second, so with timeStep 0.05 and step 0.1 the offset rises by
        // at most 2 per second.
        if (Time.time > _offset_time)
        {
            _offset_time = Time.time + timeStep;
            texture.mainTextureOffset += new Vector2(textureOffsetStep.x * multiplier.x, textureOffsetStep.y * multiplier.y);
       
        
       
            //going in a positive direction on the texture
            //i.e. it moves to the left, causing the tank to look like it's
            //moving backwards
            if (multiplier.x == 1)
            {
                //if we're approaching the start of the next texture, reset it
                //this should be the default, so it's fine
                if (texture.mainTextureOffset.x > textureReset.x)
                {   
                    //last part is checking if it should reverse or not at the end
                    //usually on the backwards textures, i made it forward to start with,
                    //so that they have to hit reverse afterwards to go backwards
                    if (shouldReverse)
                    {
                        // Only the direction flips here. The offset stays past the limit until the
                        // next step brings it back.
                        multiplier = new Vector2(-1, multiplier.y);
                    }
                    else
                    {
                        texture.mainTextureOffset = new Vector2(startTextureOffset.x, texture.mainTextureOffset.y);
                    }
                }
            }
            //going in a negative direction on the texture
            //i.e. it moves to the right, causing the tank to look like it's
            //moving forward
            else
            {
                //if we're in the previous texture, reset it to the end
                if (texture.mainTextureOffset.x < startTextureOffset.x)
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
                        texture.mainTextureOffset = new Vector2(textureReset.x, texture.mainTextureOffset.y);
                    }
                }
            }





            // The y axis follows the same rules independently, so x and y can turn at different
            // times.
            if (multiplier.y == 1)
            {
                if (texture.mainTextureOffset.y > textureReset.y)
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
                        texture.mainTextureOffset = new Vector2(texture.mainTextureOffset.x, startTextureOffset.y);
                    }
                }

            }
            //going in a negative direction on the texture
            else
            {
                //if we're in the previous texture, reset it to the end
                if (texture.mainTextureOffset.y < startTextureOffset.y)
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
                        texture.mainTextureOffset = new Vector2(texture.mainTextureOffset.x, textureReset.y);
                    }
                }
            }
        }
    }
}
