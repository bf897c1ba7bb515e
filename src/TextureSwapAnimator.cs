/// <summary>
/// TextureSwap animator used to animate a series of textures by setting a single texture's
/// material to different textures in an array.
/// One use is animating particles like fire by cycling through an array of smoke textures.
/// 
/// Usage:
///  - Create an array of the textures that you want to cycle through.
///  - Select the textures in the Inspector and set the time between them.
///  - Animation can be looped.
///    If loop is true then the animation starts again from the first texture
///    after it has reached the end.
/// </summary>

using UnityEngine;
using System.Collections;

class TextureSwapAnimator : MonoBehaviour {
  // Create a public array for you to import the textures into
	public Texture2D[] frames;

  // Should the animation loop?
  public bool loop;

  // Set a time for the textures to swap
  public float swapTime = 1f;

  public bool ignoreTimeScale = true;

  // Start callback to begin animation, you could trigger the animation to start
  // with a different event if you wanted to.
  void Start() {
    StartCoroutine(Animate());
	}

  // Animate function that loops through and applies the texture to the texture material
  IEnumerator Animate() {
    // With no frames assigned, the material is left untouched.
    if (frames == null || frames.Length == 0) {
      yield break;
    }
    // Loop is read only after a full pass, so clearing it stops the animation on the last frame.
    do {
      for(var i = 0; i < frames.Length; i++) {
        // Accessing material gives this object its own instance, so other objects sharing the
        // material keep their texture.
        renderer.material.mainTexture = frames[i];
        if(ignoreTimeScale) {
          // Real time keeps the animation running while the game is paused at a time scale of
          // zero.
          float nextFrameTime = Time.realtimeSinceStartup + swapTime;
          while (Time.realtimeSinceStartup < nextFrameTime) {
            yield return null;
          }
        } else {
          // Scaled wait stalls while the time scale is zero.
          yield return new WaitForSeconds(swapTime);          
        }
      }
    } while(loop);
  }
}
