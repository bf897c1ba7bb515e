/*
 * Starts and then updates every configured texture animation, in array order, driven by this
 * component.
 */
using UnityEngine;

public class TextureAnimator : MonoBehaviour
{
    [SerializeField]
    AnimatedObject[] animatedObjects;
    void Start()
    {
        foreach (AnimatedObject animatedObject in animatedObjects)
        {
            animatedObject.Start();
        }
    }
    void Update()
    {
        foreach (AnimatedObject animatedObject in animatedObjects)
        {
            animatedObject.Update();
        }
    }
}
