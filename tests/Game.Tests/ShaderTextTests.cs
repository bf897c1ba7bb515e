// J4: the shader text follows the engine version.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ShaderTextTests : World
	{
		[Fact]
		public void TextFollowsTheUnityVersion()
		{
			// The version is set before each read, and each read yields the text for that version.
			Host.UnityVersion = "4.6.9f1";
			string unity4 = InternalShaders.ReprojectionVectors;
			Host.UnityVersion = "3.5.7f6";
			string unity3 = InternalShaders.ReprojectionVectors;
			Host.UnityVersion = "5.0.0f4";
			string other = InternalShaders.ReprojectionVectors;

			Assert.Contains("Shader \"Hidden/Easyflow/ReprojectionVectors\"", unity4);
			Assert.Contains("Shader \"Hidden/Easyflow/ReprojectionVectors\"", unity3);
			// 3.x and 4.x give different shader text; 5.0.0f4 gives an empty string.
			Assert.NotEqual(unity4, unity3);
			Assert.Equal("", other);
		}
	}
}
